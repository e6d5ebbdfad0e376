// Stand-in for Unity's UnityEngine.AudioSource and AudioListener (silent: a source's playhead runs in real time and stops at the clip's end).
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_audioClip;
        [SerializeField] AudioMixerGroup m_OutputAudioMixerGroup;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_SpatialBlend;
        [SerializeField] int m_Priority = 128;
        [SerializeField] float m_DopplerLevel = 1f;
        [SerializeField] float m_MinDistance = 1f;
        [SerializeField] float m_MaxDistance = 500f;
        [SerializeField] AudioRolloffMode m_RolloffMode;
        bool playing, paused;
        float playhead, delay;

        public AudioClip clip { get { return m_audioClip; } set { m_audioClip = value; } }
        public AudioMixerGroup outputAudioMixerGroup { get { return m_OutputAudioMixerGroup; } set { m_OutputAudioMixerGroup = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Math.Clamp(value, 0f, 1f); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = Math.Clamp(value, -3f, 3f); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = Math.Clamp(value, 0f, 1f); } }
        public int priority { get { return m_Priority; } set { m_Priority = Math.Clamp(value, 0, 256); } }
        public float dopplerLevel { get { return m_DopplerLevel; } set { m_DopplerLevel = Math.Clamp(value, 0f, 5f); } }
        public float minDistance { get { return m_MinDistance; } set { m_MinDistance = Math.Max(value, 0f); } }
        public float maxDistance { get { return m_MaxDistance; } set { m_MaxDistance = Math.Max(value, 0f); } }
        public AudioRolloffMode rolloffMode { get { return m_RolloffMode; } set { m_RolloffMode = value; } }
        public bool ignoreListenerPause { get; set; }

        public bool isPlaying { get { return playing && !paused; } }
        public float time
        {
            get { return playhead; }
            set { playhead = Math.Clamp(value, 0f, m_audioClip != null ? m_audioClip.length : 0f); }
        }
        public int timeSamples
        {
            get { return m_audioClip != null ? (int)(playhead * m_audioClip.frequency) : 0; }
            set { if (m_audioClip != null) time = value / (float)m_audioClip.frequency; }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (m_audioClip == null) return;
            playing = true; paused = false; playhead = 0f; delay = 0f;
        }
        public void PlayDelayed(float delay) { Play(); if (playing) this.delay = Math.Max(delay, 0f); }
        public void Stop() { playing = false; paused = false; playhead = 0f; delay = 0f; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }

        // Output is silent and a one-shot leaves clip, time and isPlaying alone, so it has nothing to hold.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) Debug.LogError("PlayOneShot was called with a null AudioClip.");
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1f;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }

        void OnEnable() { if (m_PlayOnAwake) Play(); }
        void OnDisable() { Stop(); }

        // Audio runs in real time whatever the time scale, at the source's pitch.
        void Update()
        {
            if (!playing || paused || AudioListener.pause && !ignoreListenerPause) return;
            float dt = Time.unscaledDeltaTime;
            if (delay > 0f) { delay -= dt; if (delay > 0f) return; dt = -delay; delay = 0f; }
            float len = m_audioClip != null ? m_audioClip.length : 0f;
            playhead += dt * m_Pitch;
            if (playhead < len && playhead >= 0f) return;
            if (m_Loop && len > 0f) playhead = (playhead % len + len) % len;
            else Stop();
        }
    }
}
