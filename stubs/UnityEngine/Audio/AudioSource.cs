// Stand-in for Unity's UnityEngine.AudioSource and AudioListener (silent: a source's playhead runs in real time and stops at the clip's end).
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_audioClip;
        [SerializeField] AudioMixerGroup m_OutputAudioMixerGroup;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;
        bool playing;
        float playhead;

        public AudioClip clip { get { return m_audioClip; } set { m_audioClip = value; } }
        public AudioMixerGroup outputAudioMixerGroup { get { return m_OutputAudioMixerGroup; } set { m_OutputAudioMixerGroup = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Math.Clamp(value, 0f, 1f); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = Math.Clamp(value, -3f, 3f); } }
        /// <summary>
        /// This is set-only here, unlike Unity, where loop and playOnAwake can also be read.
        /// </summary>
        public bool loop { set { m_Loop = value; } }
        public bool playOnAwake { set { m_PlayOnAwake = value; } }

        public bool isPlaying { get { return playing; } }
        /// <summary>
        /// This is read-only here, unlike Unity, where setting time moves the playhead.
        /// </summary>
        public float time
        {
            get { return playhead; }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("AudioSource.Play: " + name + " is disabled, so nothing plays"); return; }
            if (m_audioClip == null) return;
            playing = true; playhead = 0f;
        }
        public void Stop() { playing = false; playhead = 0f; }

        void OnEnable() { if (m_PlayOnAwake) Play(); }
        void OnDisable() { Stop(); }

        // Audio runs in real time whatever the time scale, at the source's pitch.
        void Update()
        {
            if (!playing) return;
            float len = m_audioClip != null ? m_audioClip.length : 0f;
            playhead += Time.unscaledDeltaTime * m_Pitch;
            if (playhead < len && playhead >= 0f) return;
            if (m_Loop && len > 0f) playhead = (playhead % len + len) % len;
            else Stop();
        }
    }
}
