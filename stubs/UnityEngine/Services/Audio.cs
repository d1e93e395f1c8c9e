// Stand-in for UnityEngine's AudioClip, AudioSource and AudioListener (the engine is not on this
// machine): nothing is heard; sources keep what they play and for how long, in unscaled time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            // A frequency of zero or less gives length 0 here and no argument is checked; Unity's
            // AudioClip.Create throws an ArgumentException when the length, channel count or
            // frequency is not positive.
            clip.length = frequency > 0 ? (float)lengthSamples / frequency : 0;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;

        private bool playing;
        private float startTime;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.unscaledTime - startTime < clip.length); }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Object.Destroy(go, clip.length);
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;

        internal static void ResetState()
        {
            volume = 1;
        }
    }
}
