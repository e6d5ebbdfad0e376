/*
 * Counts seconds down each frame and, on reaching zero, raises beforeDeath and destroys the game
 * object.
 */
using System;
using UnityEngine;

public class Lifetime : MonoBehaviour
{
	public float seconds;
	private float startSeconds;
	/// <summary>
	/// Falls from 1 to 0, e.g. a 2 s start with 0.5 s elapsed gives 0.75.
	/// </summary>
	public float normalizedTime { get { return seconds / startSeconds; } }
	public event Action beforeDeath;
	
	void Start()
	{
		startSeconds = seconds;
	}

	void Update()
	{
		seconds -= Time.deltaTime;
		if (seconds <= 0)
		{
			seconds = 0;
			if (beforeDeath != null)
				beforeDeath();
			Destroy(gameObject);
		}
	}
}
