/*
 * Generic base that stores the first instance of T to run Awake in a static field. Any later
 * instance logs an error and leaves the stored one unchanged.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T _instance;

	public static T instance { get { return _instance; } }
	public static bool instanceExists { get { return _instance != null; } }

	protected virtual void Awake ()
	{
		if(instance == null)
			_instance = GetComponent<T>();
		else
			Debug.LogError("Something went wrong.  There should never be more than one instance of "+typeof(T));
	}
}
