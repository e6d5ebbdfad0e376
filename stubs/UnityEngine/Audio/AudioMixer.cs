// Stand-in for Unity's UnityEngine.Audio mixer types (exposed parameters are stored and read back; no mixing).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }

    public class AudioMixerGroup : Object
    {
        // Settable here so the host can build a group for its mixer.
        public AudioMixer audioMixer { get; set; }
    }
}
