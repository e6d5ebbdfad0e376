/*
 * Estimates a 2D velocity from positions sampled over a sliding window of overTime seconds,
 * recycling sample objects through a pool that several instances can share.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GenericVelocity
{
	public class PositionTime
	{
		public Vector2 position { get; set; }
		public float time { get; set; }

		public PositionTime() {}

		public PositionTime(Vector2 position, float time)
		{
			this.Set(position, time);
		}

		public void Set(Vector2 position, float time)
		{
			this.position = position;
			this.time = time;
		}
	}

	private Queue<PositionTime> samples;
	private Vector2 velocity;
	private float overTime;
	private Pool<PositionTime> pool;

	public GenericVelocity(float overTime, Pool<PositionTime> pool = null)
	{
		this.overTime = overTime;
		if (pool == null)
			pool = new Pool<PositionTime>(() => new PositionTime());
		this.pool = pool;
		samples = new Queue<PositionTime>();
	}

	public Vector2 vect { get { return velocity; } }
	public float x { get { return velocity.x; } }
	public float y { get { return velocity.y; } }

	private float deltaTime
	{
		get
		{
			// Measured from the oldest sample to Time.time; 0 when there are no samples.
			if (samples.Count < 1)
				return 0f;
			return (Time.time - samples.Peek().time);
		}
	}

	public void UpdateSamples(Vector2 position)
	{
		// Drops samples older than the window before the new one is added.
		while (deltaTime > overTime)
		{
			pool.Release(samples.Dequeue());
		}

		PositionTime posTime = pool.Take(false);
		posTime.Set(position, Time.time);
		samples.Enqueue(posTime);
		if (deltaTime > 0)
		{
			// Velocity is newest minus oldest position over the elapsed time, e.g. (0,0) at 1.00 s
			// and (10,0) at 1.05 s give (200,0) per second; with a single sample, or no time
			// elapsed, it is zero.
			Vector2 changeVect = position - samples.Peek().position;
			velocity = changeVect / deltaTime;
		}
		else
		{
			velocity = Vector2.zero;
		}
	}
}
