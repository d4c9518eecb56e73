// Stand-in for the Unity engine, which is not rebuilt here: audio sources, clips and the mixer as plain state (no sound).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    // isPlaying is true from Play until Stop; there is no clock.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, mute, playOnAwake = true;
        public bool isPlaying { get; private set; }
        public int PlayCount { get; private set; }
        public void Play() { isPlaying = true; PlayCount++; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { PlayCount++; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> values;
        Dictionary<string, float> Values => values ??= new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { Values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => Values.TryGetValue(name, out value);
    }
}
