/*
 * Detects swipes on the listed finger IDs from GenericInput callbacks and raises onSwipe with the
 * release velocity in inches per second and its direction. Each finger has its own
 * GenericVelocity, all sharing one sample pool; moves feed samples, and the end adds a final
 * sample and tests the velocity against inchesPerSecond. A finger that has swiped stops sampling
 * until its next begin, and nothing is tracked while onSwipe has no subscribers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BelriNia;

public class SwipeGesture : MonoBehaviour
{
	[Flags]
	public enum Direction
	{
		Left = 1,
		Right = 1 << 1,
		Up = 1 << 2,
		Down = 1 << 3,
		Horizontal = Left | Right,
		Vertical = Up | Down,
		Any = Left | Right | Up | Down
	}

	public Direction direction = Direction.Any;
	public float inchesPerSecond = 5;
	public float overTime = 0.1f;
	public int[] fingerIds;
	public event Action<Vector2, Direction> onSwipe;

	private Dictionary<int, GenericVelocity> fingerVelocities;
	private Dictionary<int, bool> swiped;
	private Pool<GenericVelocity.PositionTime> pool;

	void Awake()
	{
		pool = new Pool<GenericVelocity.PositionTime>(() => new GenericVelocity.PositionTime());

		fingerVelocities = new Dictionary<int, GenericVelocity>();
		swiped = new Dictionary<int, bool>();
		foreach (int finger in fingerIds)
		{
			fingerVelocities.Add(finger, new GenericVelocity(overTime, pool));
		}
	}
	
	void OnEnable()
	{
		foreach (int finger in fingerIds)
		{
			GenericInput.instance.AddListener(finger, OnTouchBegan, OnTouchEnded, OnTouchMoved);
		}
	}
	
	void OnDisable()
	{
		if (App.quiting || !GenericInput.instanceExists)
			return;
		foreach (int finger in fingerIds)
		{
			GenericInput.instance.RemoveListener(finger, OnTouchBegan, OnTouchEnded, OnTouchMoved);
		}
	}

	void OnTouchBegan(GenericTouch touch)
	{
		if (onSwipe == null)
			return;
		// A new touch clears the swiped flag of the finger that began only.
		swiped [touch.fingerId] = false;
	}

	void OnTouchMoved(GenericTouch touch)
	{
		if (onSwipe == null || swiped[touch.fingerId])
			return;

		fingerVelocities[touch.fingerId].UpdateSamples(touch.position);
	}

	void OnTouchEnded(GenericTouch touch)
	{
		// A finger whose begin came while onSwipe had no subscribers has no swiped entry and is
		// ignored.
		if (onSwipe == null || !swiped.ContainsKey(touch.fingerId) || swiped[touch.fingerId])
			return;

		GenericVelocity velocity = fingerVelocities[touch.fingerId];
		velocity.UpdateSamples(touch.position);
		Vector2 inches = GenericInput.ApproximateInches(velocity.vect);
		
		// Axes are tested as an else-if chain, x before y: at 72 dpi, (-400, 600) px/s is about
		// (-5.6, 8.3) in/s, which with a threshold of 5 reports Left; if Left is not allowed, Up
		// is not tried.
		if (inches.x < -inchesPerSecond)
		{
			if ((direction & Direction.Left) == Direction.Left)
			{
				swiped[touch.fingerId] = true;
				onSwipe(inches, Direction.Left);
			}
		}
		else if (inches.x > inchesPerSecond)
		{
			if ((direction & Direction.Right) == Direction.Right)
			{
				swiped[touch.fingerId] = true;
				onSwipe(inches, Direction.Right);
			}
		}
		else if (inches.y > inchesPerSecond)
		{
			if ((direction & Direction.Up) == Direction.Up)
			{
				swiped[touch.fingerId] = true;
				onSwipe(inches, Direction.Up);
			}
		}
		else if (inches.y < -inchesPerSecond)
		{
			if ((direction & Direction.Down) == Direction.Down)
			{
				swiped[touch.fingerId] = true;
				onSwipe(inches, Direction.Down);
			}
		}
	}
}
