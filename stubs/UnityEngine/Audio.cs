// Stand-in for Unity's AudioSource and AudioClip: no sound, only whether and how long a clip plays (engine not rebuilt here)
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
        public float length { get; internal set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;
        double start;

        public AudioClip clip { get; set; } = new AudioClip { name = "clip" };
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public AudioClip lastOneShot { get; private set; }

        float Length => clip != null ? clip.length / Math.Max(Math.Abs(pitch), 1e-3f) : 0f;

        // Plays for the clip's length of real time (forever when looping).
        public bool isPlaying => playing && (loop || Runtime.realtime < start + Length - 1e-6);
        public float time
        {
            get => isPlaying ? (float)((Runtime.realtime - start) * Math.Abs(pitch) % Math.Max(clip != null ? clip.length : 1f, 1e-3f)) : 0f;
            set => start = Runtime.realtime - value / Math.Max(Math.Abs(pitch), 1e-3f);
        }
        public void Play()
        {
            if (clip == null) return;
            playing = true;
            start = Runtime.realtime;
        }
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
        public void PlayOneShot(AudioClip clip, float volumeScale) => lastOneShot = clip;
    }
}
