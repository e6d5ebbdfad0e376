/*
 * Turns a clock into numbered beats at `bpm` and calls each listener whenever the beat number
 * changes, passing its place within a bar of beatsPerBar beats. The clock is the current music
 * part of the SimpleMusicStepper on the object tagged "music", which Start finds.
 */
using System;
using UnityEngine;

public class BeatList : MonoBehaviour
{
    public float bpm = 120f;
    public int beatsPerBar = 8;

    private event Action<SimpleBeat> onBeat;
    private SimpleMusicStepper music;
    private float time;
    /// <summary>
    /// Starts at -1 so the first Update reports beat 0.
    /// </summary>
    private int beatCount = -1;

    public void AddBeatListener(Action<SimpleBeat> listener)
    {
        onBeat += listener;
    }

    public void RemoveBeatListener(Action<SimpleBeat> listener)
    {
        onBeat -= listener;
    }

    void Start()
    {
        GameObject musicObject = GameObject.FindGameObjectWithTag("music");
        if (musicObject != null) {
            music = musicObject.GetComponent<SimpleMusicStepper>();
        }
    }

    // Beats follow the playing music part's clock, restarting with each part and pass; with no
    // music playing they keep counting on game time.
    void Update()
    {
        AudioPlayer audio = music != null ? music.currentAudio : null;
        if (audio != null && audio.audioSource.isPlaying) {
            time = audio.audioSource.time;
        }
        else {
            time += Time.deltaTime;
        }

        // At 120 bpm, 1.3 s gives 2.6, which floors to beat 2, sent as 2 % 8 = 2. When a part
        // restarts, the clock drops back, the beat number changes, and the beat count begins again
        // from 0.
        int count = Mathf.FloorToInt(time * bpm / 60f);
        if (count != beatCount) {
            beatCount = count;
            if (onBeat != null) {
                onBeat(new SimpleBeat(count % beatsPerBar));
            }
        }
    }
}
