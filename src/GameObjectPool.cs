/*
 * Keeps reusable instances of randomly chosen prefabs. Awake builds the pool with NewGameObject as
 * its factory, Start creates preCache inactive children and releases them into it, and Take and
 * Release switch the active state around the pool.
 */
using BelriNia;
using UnityEngine;

public class GameObjectPool : MonoBehaviour
{
	public GameObject[] prefabs;
	public int preCache;

	private Pool<GameObject> pool;

	public int count { get { return pool.count; } }

	protected virtual GameObject NewGameObject()
	{
		return Instantiate<GameObject>(prefabs[UnityEngine.Random.Range(0, prefabs.Length)]);
	}

	void Awake()
	{
		pool = new Pool<GameObject>(NewGameObject);
	}

	void Start()
	{
		// Pre-cached objects are parented under this pool; objects the pool's factory makes later
		// are not.
		for (int i = 0; i < preCache; i++)
		{
			GameObject go = NewGameObject();
			go.transform.parent = transform;
			Release(go);
		}
	}

	public virtual GameObject Take(bool random = true, bool activate = true)
	{
		GameObject go = pool.Take(random);

		if (activate)
			go.SetActive(true);
		return go;
	}

	public virtual void Release(GameObject go, bool deactivate = true)
	{
		if (deactivate)
			go.SetActive(false);

		pool.Release(go);
	}
}
