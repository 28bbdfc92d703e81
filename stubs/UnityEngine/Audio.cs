// Stand-in for Unity's audio (no sound): clips, sources and the listener volume.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }

        /// <summary>
        /// Always 0 here, because nothing sets it; Unity gives the clip's length in seconds.
        /// </summary>
        public float length { get; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }

        public void Play() { }
        public void PlayDelayed(float delay) { }
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() { }
    }
}
