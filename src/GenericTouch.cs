/*
 * Mutable touch record that GenericInput reuses from a pool: the empty constructor serves the
 * pool's factory, and the SetFromTouch overloads copy finger ID, phase and position from a Unity
 * Touch or from another record.
 */
using UnityEngine;

public class GenericTouch
{
	public int fingerId { get; set; }
	public TouchPhase phase { get; set; }
	public Vector2 position { get; set; }

	public GenericTouch() {}

	public GenericTouch(int fingerId, TouchPhase phase, Vector2 position)
	{
		SetValues(fingerId, phase, position);
	}

	public GenericTouch(Touch fromTouch)
	{
		SetFromTouch(fromTouch);
	}

	public void SetValues(int fingerId, TouchPhase phase, Vector2 position)
	{
		this.fingerId = fingerId;
		this.phase = phase;
		this.position = position;
	}

	public void SetFromTouch(Touch fromTouch)
	{
		this.fingerId = fromTouch.fingerId;
		this.phase = fromTouch.phase;
		this.position = fromTouch.position;
	}

	public void SetFromTouch(GenericTouch fromTouch)
	{
		this.fingerId = fromTouch.fingerId;
		this.phase = fromTouch.phase;
		this.position = fromTouch.position;
	}
}
