// Stand-in for Unity's audio: clips with a length, sources that play for that long on game time, the listener volume.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;
        float startTime, oneShotEnd;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }

        // Playing from Play until the clip's end (forever when looping), or while a one-shot lasts.
        public bool isPlaying => playing && clip && (loop || Time.time < startTime + clip.length) || Time.time < oneShotEnd;

        public void Play() => PlayDelayed(0);

        public void PlayDelayed(float delay)
        {
            playing = true;
            startTime = Time.time + delay;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            if (clip) oneShotEnd = Math.Max(oneShotEnd, Time.time + clip.length);
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = 0;
        }
    }
}
