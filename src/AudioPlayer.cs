/*
 * Plays its AudioSource's clip one pass at a time, with the source's own looping off, and watches
 * each frame for the source to stop by itself so it can start another pass or finish. The count of
 * passes left starts out as `loops`, and once Update first counts it down it stays separate from
 * `loops` until ResetLoopCount is called. onLoop fires at the end of every pass; onComplete fires
 * only when a pass ends with no passes left.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour
{
    public event Action onLoop;
    public event Action onComplete;

    // Passes after the first: negative repeats forever, 0 plays the clip once.
    public int loops;

    private AudioSource _audioSource;
    /// <summary>
    /// Negative until SetVolume first runs, which saves the source's volume then; later calls scale
    /// that saved value, so with 0.8 saved, SetVolume(0.5) gives 0.4 and SetVolume(1) gives 0.8
    /// again.
    /// </summary>
    private float baseVolume = -1;
    private int _loopCount;
    private bool loopCountSet;

    public AudioSource audioSource {
        get {
            if (_audioSource == null) {
                _audioSource = GetComponent<AudioSource>();
            }
            return _audioSource;
        }
    }

    public int loopCount {
        // With loops = 2 the clip plays three times: the count goes 2, then 1, then 0, and the
        // third pass ends in onComplete. The count stays at 0 afterwards, so a later Play ends
        // after one pass unless ResetLoopCount is called first.
        get { return loopCountSet ? _loopCount : loops; }
        set {
            _loopCount = value;
            loopCountSet = true;
        }
    }

    public bool isPlaying { get; private set; }

    public void ResetLoopCount() {
        loopCountSet = false;
    }

    public void SetVolume(float volume) {
        if (baseVolume < 0) {
            baseVolume = audioSource.volume;
        }
        audioSource.volume = baseVolume * volume;
    }

    public void Play() {
        isPlaying = true;
        // Turning the source's loop off makes it stop at the clip's end, which is how Update sees
        // that a pass has ended.
        audioSource.loop = false;
        audioSource.Play();
    }

    public void Stop() {
        isPlaying = false;
        audioSource.Stop();
    }

    // A pass has ended when the source stops by itself; loopCount is read after onLoop so a
    // listener can still change it.
    void Update() {
        if (!isPlaying || audioSource.isPlaying) {
            return;
        }

        if (onLoop != null) {
            onLoop();
        }

        // An onLoop listener may have called Stop; in that case nothing else happens, and
        // onComplete does not fire.
        if (!isPlaying) {
            return;
        }

        if (loopCount == 0) {
            isPlaying = false;
            if (onComplete != null) {
                onComplete();
            }
            return;
        }

        if (loopCount > 0) {
            loopCount--;
        }
        audioSource.Play();
    }
}
