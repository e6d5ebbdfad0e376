/*
 * Plays a named sound through the SoundEffects singleton at usePosition, or at this object's
 * position when usePosition is unset. It plays on Start when playOnStart is set, and whenever a
 * ValueChangeWatcher on the same object raises onChange.
 */
using UnityEngine;

public class SoundEffectPlayer : MonoBehaviour {
	[SerializeField]
	private string soundEffect;
	[SerializeField]
	private bool playOnStart;
	[SerializeField]
	private Transform usePosition;
	[SerializeField]
	private bool useTimeScale = true;

	private ValueChangeWatcher valueChangeWatcher;

	private void Awake()
	{
		if( valueChangeWatcher == null )
			valueChangeWatcher = GetComponent<ValueChangeWatcher>();
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable means only an enabled player reacts to
	/// changes.
	/// </summary>
	private void OnEnable()
	{
		if( valueChangeWatcher != null )
			valueChangeWatcher.onChange += Play;
	}

	private void OnDisable()
	{
		if( valueChangeWatcher != null )
			valueChangeWatcher.onChange -= Play;
	}

	private void Start()
	{
		if( playOnStart )
			Play();
	}

	public void Play()
	{
		SoundEffects.instance.PlaySound( soundEffect, (usePosition == null ? transform.position : usePosition.position), null, useTimeScale );
	}
}
