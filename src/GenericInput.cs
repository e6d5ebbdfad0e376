/*
 * Turns Unity touches into pooled GenericTouch objects and dispatches began, moved and ended
 * callbacks per finger ID. Each Update copies this frame's touches into currentTouches by finger
 * ID and ends any active touch whose finger vanished without an end phase. It then dispatches by
 * phase, treating a moved or stationary touch with no active record as a new begin. activeTouches
 * holds a finger's touch from its begin until its end, and listeners register for one finger or
 * for all ten IDs.
 */
using BelriNia;
using UnityEngine;
using System;

public class GenericInput : Singleton<GenericInput>
{
	/// <summary>
	/// Callback arrays are indexed by finger ID, as are activeTouches and currentTouches, so IDs
	/// have to stay below MAX_TOUCHES.
	/// </summary>
	private Action<GenericTouch>[] onTouchBegan;
	private Action<GenericTouch>[] onTouchMoved;
	private Action<GenericTouch>[] onTouchEnded;
	private GenericTouch[] activeTouches;
	private GenericTouch[] currentTouches;
	private Pool<GenericTouch> pool;
	private const int MAX_TOUCHES = 10;
	private const float FALLBACK_DPI = 72f;
	private bool mouseBegan;

	protected override void Awake()
	{
		base.Awake();
		onTouchBegan = new Action<GenericTouch>[MAX_TOUCHES];
		onTouchMoved = new Action<GenericTouch>[MAX_TOUCHES];
		onTouchEnded = new Action<GenericTouch>[MAX_TOUCHES];
		activeTouches = new GenericTouch[MAX_TOUCHES];
		currentTouches = new GenericTouch[MAX_TOUCHES];
		pool = new Pool<GenericTouch>(() => new GenericTouch());
	}

	void Update()
	{
		// Clearing first means a finger absent this frame leaves a null slot, which the next loop
		// reads as a missed end.
		Array.Clear(currentTouches, 0, currentTouches.Length);
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch unityTouch = Input.GetTouch(i);
			currentTouches[unityTouch.fingerId] = pool.Take(false);
			currentTouches[unityTouch.fingerId].SetFromTouch(unityTouch);
		}
		for (int i = 0; i < activeTouches.Length; i++)
		{
			GenericTouch activeTouch = activeTouches[i];
			if (activeTouch == null)
				continue;
			
			// Touches that already ended are skipped, so a synthetic end is not raised twice.
			if (activeTouch.phase == TouchPhase.Ended || activeTouch.phase == TouchPhase.Canceled)
				continue;
				
			GenericTouch currentTouch = currentTouches[activeTouch.fingerId];
			if (currentTouch == null) //On a weird disconnect the previously captured phases won't have finished.
			{
				Debug.LogWarning("Touch end missed by Unity");
				activeTouch.phase = TouchPhase.Ended;
				OnTouchEnded(activeTouch);
			}
		}
		foreach (GenericTouch touch in currentTouches)
		{
			if (touch == null)
				continue;
			
			switch (touch.phase)
			{
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					OnTouchEnded(touch);
					break;
				case TouchPhase.Began:
					OnTouchBegan(touch);
					break;
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					if (activeTouches[touch.fingerId] == null)
					{
						Debug.LogWarning("Touch begin missed by Unity");
						touch.phase = TouchPhase.Began;
						OnTouchBegan(touch);
					}
					else
					{
						// The stored active record is kept and refreshed from this frame's copy;
						// moved listeners receive this frame's copy.
						activeTouches [touch.fingerId].SetFromTouch(touch);
						if(onTouchMoved[touch.fingerId] != null)
							onTouchMoved[touch.fingerId](touch);
					}
					break;
			}
		}
	}

	private void OnTouchBegan(GenericTouch touch)
	{
		activeTouches[touch.fingerId] = touch;
		if(onTouchBegan[touch.fingerId] != null)
			onTouchBegan[touch.fingerId](touch);
	}
	
	private void OnTouchEnded(GenericTouch touch)
	{
		// The touch is back in the pool and out of activeTouches before the ended listeners run,
		// so they get an object the pool may hand out again later.
		pool.Release(touch);
		activeTouches[touch.fingerId] = null;
		if(onTouchEnded[touch.fingerId] != null)
			onTouchEnded[touch.fingerId](touch);
	}
	
	public void ClearListeners()
	{
		for (int i = 0; i < onTouchBegan.Length; i++)
		{
			onTouchBegan[i] = null;
			onTouchEnded[i] = null;
			onTouchMoved[i] = null;
		}
	}
	
	/// <summary>
	/// Adds a listener for a touch callback.
	/// </summary>
	/// <param name="fingerId">Finger ID (touch.fingerId, for example)</param>
	/// <param name="onBegan">On touch began callback</param>
	/// <param name="onEnded">On touch ended callback</param>
	/// <param name="onMoved">On touch moved callback</param>
	public void AddListener(int fingerId, Action<GenericTouch> onBegan = null, Action<GenericTouch> onEnded = null,
		Action<GenericTouch> onMoved = null)
	{
		if (fingerId > MAX_TOUCHES || fingerId < 0)
		{
			Debug.LogError("fingerId must be between 0 and 9, inclusive");
		}
		
		// Delegate += with a null callback leaves the slot unchanged, so callback parameters can
		// be left out.
		onTouchBegan[fingerId] += onBegan;
		onTouchEnded[fingerId] += onEnded;
		onTouchMoved[fingerId] += onMoved;
	}
	
	public void AddListener(Action<GenericTouch> onBegan = null, Action<GenericTouch> onEnded = null,
		Action<GenericTouch> onMoved = null)
	{
		// Registers the same callbacks on every finger ID from 0 to 9.
		for (int i = 0; i < MAX_TOUCHES; i++)
		{
			AddListener(i, onBegan, onEnded, onMoved);
		}
	}
	
	/// <summary>
	/// Removes a previously added listener for touch callbacks.
	/// </summary>
	/// <param name="fingerId">Finger ID (touch.fingerId, for example)</param>
	/// <param name="onBegan">On touch began callback</param>
	/// <param name="onEnded">On touch ended callback</param>
	/// <param name="onMoved">On touch moved callback</param>
	public void RemoveListener(int fingerId, Action<GenericTouch> onBegan = null, Action<GenericTouch> onEnded = null,
		Action<GenericTouch> onMoved = null)
	{
		if (fingerId > MAX_TOUCHES || fingerId < 0)
		{
			Debug.LogError("fingerId must be between 0 and 9, inclusive");
		}
		
		// Removal needs the same delegate instances that were added; removing one that was never
		// added leaves the slot as it was.
		onTouchBegan[fingerId] -= onBegan;
		onTouchEnded[fingerId] -= onEnded;
		onTouchMoved[fingerId] -= onMoved;
	}
	
	public void RemoveListener(Action<GenericTouch> onBegan = null, Action<GenericTouch> onEnded = null,
		Action<GenericTouch> onMoved = null)
	{
		for (int i = 0; i < MAX_TOUCHES; i++)
		{
			RemoveListener(i, onBegan, onEnded, onMoved);
		}
	}

	public static float ApproximateInches(float pixels)
	{
		// Screen.dpi is 0 when the device does not report it, so 72 dpi is assumed; e.g. 144
		// pixels gives 2 inches.
		if (Screen.dpi == 0)
			return pixels / FALLBACK_DPI;
		return pixels / Screen.dpi;
	}

	public static Vector2 ApproximateInches(Vector2 pixels)
	{
		if (Screen.dpi == 0)
			return pixels / FALLBACK_DPI;
		return pixels / Screen.dpi;
	}
}
