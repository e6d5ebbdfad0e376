/*
 * Plays a list of AudioPlayer parts one after another: Play starts the part at currentIndex, and
 * each part's onComplete advances to the next until the last one finishes. GetAudioPlayers builds
 * the list lazily and subscribes to every part once. Volume is kept in one field and pushed to
 * every part, either directly or through a Tween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BelriNia;

public class SimpleMusicStepper : MonoBehaviour
{
    // Played in order; when empty, the AudioPlayers below this object in hierarchy order.
    [SerializeField]
    private List<AudioPlayer> audioPlayers = new List<AudioPlayer>();

    private bool initialized;
    private bool playing;
    private int _currentIndex;
    private float volume = 1;
    private Tween volumeTween;

    /// <summary>
    /// While playing, changing the index stops the old part and starts the new one; while stopped
    /// it only records the index, which Play later clamps.
    /// </summary>
    public int currentIndex {
        get { return _currentIndex; }
        set {
            if (playing) {
                GetAudioPlayer(_currentIndex).Stop();
            }
            _currentIndex = value;
            if (playing) {
                GetAudioPlayer(_currentIndex).Play();
            }
        }
    }

    public AudioPlayer currentAudio {
        get { return playing ? GetAudioPlayer(_currentIndex) : null; }
    }

    public List<AudioPlayer> GetAudioPlayers() {
        // The initialized flag means the list is filled and the handlers are attached only once.
        if (!initialized) {
            initialized = true;
            if (audioPlayers.Count == 0) {
                audioPlayers.AddRange(GetComponentsInChildren<AudioPlayer>(true));
            }
            foreach (AudioPlayer audioPlayer in audioPlayers) {
                AudioPlayer part = audioPlayer;
                // Each handler is bound to its own part, so OnPartComplete knows which part
                // finished.
                part.onComplete += () => OnPartComplete(part);
            }
        }
        return audioPlayers;
    }

    public AudioPlayer GetAudioPlayer(int index) {
        return GetAudioPlayers()[index];
    }

    // Starts the part at currentIndex; does nothing while already playing.
    public void Play() {
        if (playing || GetAudioPlayers().Count == 0) {
            return;
        }
        playing = true;
        // Clamping keeps a stale index valid: 9 with three parts becomes 2, and -1 becomes 0.
        _currentIndex = Mathf.Clamp(_currentIndex, 0, audioPlayers.Count - 1);
        // Reapplies the stored volume so the part starts at the current level.
        SetVolume(volume);
        GetAudioPlayer(_currentIndex).Play();
    }

    // Stops and rewinds to the first part with every part's loop count restored.
    public void Stop() {
        if (playing) {
            GetAudioPlayer(_currentIndex).Stop();
        }
        playing = false;
        _currentIndex = 0;
        Reset();
    }

    public void Reset() {
        foreach (AudioPlayer audioPlayer in GetAudioPlayers()) {
            audioPlayer.ResetLoopCount();
        }
    }

    public Tween VolumeTo(float volume, float duration, Action onComplete = null) {
        if (volumeTween != null) {
            volumeTween.Stop(false);
        }
        // A zero or negative duration applies the volume at once.
        if (duration <= 0) {
            SetVolume(volume);
        }
        // The tween runs from the stored volume to the target and passes each value to SetVolume.
        volumeTween = new Tween(new FloatValueUpdater(this.volume, volume, SetVolume), duration, null, onComplete);
        return volumeTween;
    }

    private void SetVolume(float volume) {
        // Unity's overloaded null check is true once this component is destroyed, so a tween still
        // running then does nothing.
        if (this == null) {
            return;
        }
        this.volume = volume;
        foreach (AudioPlayer audioPlayer in GetAudioPlayers()) {
            if (audioPlayer != null) {
                audioPlayer.SetVolume(volume);
            }
        }
    }

    // A part that has played its last pass hands over to the next; after the last part the music ends.
    private void OnPartComplete(AudioPlayer part) {
        // Completions from any part other than the current one, or after Stop, are ignored.
        if (!playing || part != GetAudioPlayer(_currentIndex)) {
            return;
        }
        if (_currentIndex + 1 < audioPlayers.Count) {
            _currentIndex++;
            part = GetAudioPlayer(_currentIndex);
            part.Play();
        }
        else {
            // After the last part, playing becomes false but currentIndex stays on that part until
            // Stop resets it.
            playing = false;
        }
    }
}
