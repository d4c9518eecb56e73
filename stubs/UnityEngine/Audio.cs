// Stand-in for the Unity engine, which is not rebuilt here: audio sources and the mixer as plain state (no sound).
using System.Collections.Generic;

namespace UnityEngine
{
    // isPlaying is true from Play until Stop; there is no clock.
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public int PlayCount { get; private set; }
        public void Play() { isPlaying = true; PlayCount++; }
        public void Stop() { isPlaying = false; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
