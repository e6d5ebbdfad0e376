// Stand-in for Unity's UnityEngine.AudioClip (a clip is its sample count, channels and frequency; no sample data).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? samples / (float)frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (channels <= 0) { Debug.LogError("Number of channels in created clip must be greater than 0"); return null; }
            if (frequency <= 0) { Debug.LogError("Frequency in created clip must be greater than 0"); return null; }
            if (lengthSamples <= 0) { Debug.LogError("Length of created clip must be larger than 0"); return null; }
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }
}
