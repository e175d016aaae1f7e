// Stand-in for Unity's AudioSource and AudioClip: play state only, no sound device.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; placeholder clips last one second.
        public float length = 1f;

        public AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        // On by default in Unity: a source with a clip starts when its object wakes (the scene's music).
        public bool playOnAwake = true;

        bool playing;

        void Awake()
        {
            if (playOnAwake && clip != null) Play();
        }

        // Stays true until Stop (nothing plays out here).
        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            // As in Unity, a disabled source or one on an inactive object does not play.
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = true;
        }

        public void Stop() { playing = false; }
    }
}
