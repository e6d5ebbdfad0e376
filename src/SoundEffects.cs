/*
 * Singleton registry of named sounds. PlaySound takes a pooled AudioSource, randomises the clip,
 * volume and pitch, and plays it via XAudio. The returned delay's callback gives the source back
 * to the pool. Sounds flagged singleInstance are tracked by name, so a new play or StopSound stops
 * the previous one.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;
using System.Collections.Generic;
using BelriNia;

public class SoundEffects : Singleton<SoundEffects> {
	public SoundEffect[] sounds;
	public AudioSourcePool audioSourcePool;

	private Dictionary<string, SoundEffect> soundsMap;
	private Dictionary<string, Delay> playingSounds;

	protected override void Awake ()
	{
		base.Awake();

		soundsMap = new Dictionary<string, SoundEffect>(sounds.Length);
		playingSounds = new Dictionary<string, Delay>(sounds.Length);

		// A duplicate name makes Dictionary.Add throw, so each sound's name must be unique.
		foreach( var sound in sounds )
			soundsMap.Add( sound.name, sound );
	}

	public SoundEffect GetSoundEffect( string sound )
	{
		return soundsMap.ContainsKey(sound) ? soundsMap[sound] : null;
	}

	public void PlaySound( string sound, Vector3 position, Transform parent = null, bool useTimeScale = true )
	{
		if( sound != null && soundsMap.ContainsKey(sound) )
			PlaySound( soundsMap[sound], position, parent, useTimeScale );
	}

	public void PlaySound( SoundEffect sound, Vector3 position, Transform parent = null, bool useTimeScale = true )
	{
		if( sound == null )
			return;

		if( sound.singleInstance )
			StopSound( sound.name );

		var source = audioSourcePool.Take();
		source.transform.position = position;

		if( parent != null )
			source.transform.parent = parent;

		source.clip = sound.clips[ UnityEngine.Random.Range(0, sound.clips.Length) ];
		source.volume = UnityEngine.Random.Range( sound.minVolume, sound.maxVolume );
		// Scaling by Time.timeScale means a pitch of 1 at timeScale 0.5 plays at 0.5. Pass
		// useTimeScale false to skip this.
		source.pitch = UnityEngine.Random.Range( sound.minPitch, sound.maxPitch ) * (useTimeScale ? Time.timeScale : 1f);

		// The source's own mixer group is saved so that the release callback can restore it before
		// the pool reuses the source.
		var originalMixerGroup = source.outputAudioMixerGroup;

		if( sound.mixerGroup != null )
			source.outputAudioMixerGroup = sound.mixerGroup;

		var delay = XAudio.Play( source, () => {
			if( source != null ) {
				source.transform.parent = audioSourcePool.transform;

				source.outputAudioMixerGroup = originalMixerGroup;

				audioSourcePool.Release( source );
			}

			if( sound.singleInstance )
				playingSounds.Remove( sound.name );
		});

		// Marked persistent so the stepper's scene-awake cleanup keeps this delay, which must
		// still release the source.
		delay.dontRemoveOnLoad = true;

		if( sound.singleInstance )
			playingSounds.Add( sound.name, delay );
	}

	public void StopSound( string sound )
	{
		if( !soundsMap.ContainsKey(sound) )
			return;

		// Only singleInstance sounds are recorded in playingSounds, so no other sound can be
		// looked up to stop.
		if( !soundsMap[sound].singleInstance )
			throw new Exception( "Can't manually stop a non-singleInstance sound" );

		if( playingSounds.ContainsKey(sound) )
			playingSounds[sound].Stop();
	}

	[Serializable]
	public class SoundEffect {
		public string name;
		public AudioMixerGroup mixerGroup;
		public AudioClip[] clips;

		public float volume = 0.9f;
		public float pitch = 1f;

		public float volumeRandomness = 0.1f;
		public float pitchRandomness = 0.1f;

		public bool singleInstance;

		/// <summary>
		/// For example, volume 0.9 with randomness 0.1 gives a range of 0.8 to 1.0.
		/// </summary>
		public float minVolume { get { return volume - volumeRandomness; } }
		public float maxVolume { get { return volume + volumeRandomness; } }

		public float minPitch { get { return pitch - pitchRandomness; } }
		public float maxPitch { get { return pitch + pitchRandomness; } }
	}
}
