/*
 * AudioSource extension methods that tween volume. Each builds a FloatValueUpdater that writes
 * audio.volume and wraps it in a Tween. The variants take the missing end from the current volume,
 * and the fades also stop or start playback.
 */
using System;
using UnityEngine;

namespace BelriNia {
	public static class XAudioTween {

		public static Tween volumeFromTo(this AudioSource audio, float fromVolume, float toVolume, float duration, Ease ease = null, Action onComplete = null, bool autoStep = true) {
			
			Action<float> setVolume = (newValue) => {
				audio.volume = newValue;
			};
			
			FloatValueUpdater floatUpdater = new FloatValueUpdater(fromVolume, toVolume, setVolume);
			
			return new Tween(floatUpdater, duration, ease, onComplete, autoStep);
			
		}
		
		public static Tween volumeFrom(this AudioSource audio, float fromVolume, float duration, Ease ease = null, Action onComplete = null, bool autoStep = true) {
			// The current volume, read at call time, becomes the end point.
			return volumeFromTo(audio, fromVolume, audio.volume, duration, ease, onComplete, autoStep);
		}
		
		public static Tween volumeTo(this AudioSource audio, float toVolume, float duration, Ease ease = null, Action onComplete = null, bool autoStep = true) {
			return volumeFromTo(audio, audio.volume, toVolume, duration, ease, onComplete, autoStep);
		}

		public static Tween fadeOut(this AudioSource audio, float duration, Ease ease = null, Action onComplete = null, bool autoStep = true) {
			Tween tween = volumeFromTo(audio, audio.volume, 0, duration, ease, onComplete, autoStep);
			// This handler is registered after the caller's onComplete, which Init has already
			// added.
			tween.OnComplete += () => {
				audio.Stop();
			};
			
			return tween;
		}
		
		public static Tween fadeIn(this AudioSource audio, float duration, Ease ease = null, Action onComplete = null, bool autoStep = true) {
			
			// The volume set before the call is the level faded up to. Volume is zeroed before
			// Play so playback starts silent.
			float toVolume = audio.volume;
			audio.volume = 0;
			audio.Play();
			
			return volumeFromTo(audio, 0, toVolume, duration, ease, onComplete, autoStep);
		}
		

	}// class
}
