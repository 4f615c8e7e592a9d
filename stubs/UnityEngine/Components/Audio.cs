// Stand-in for UnityEngine: AudioSource play state timed by unscaled time, and AudioClip (headless).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        AudioClip() { }

        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        /// <summary>
        /// Nothing here reads this flag, so a source plays only after Play or PlayDelayed, unlike
        /// Unity, which starts the clip when the source awakes.
        /// </summary>
        public bool playOnAwake = true;
        bool playing;
        float startedAt, delay;

        float Elapsed => Time.unscaledTime - startedAt;

        // Playing from Play/PlayDelayed until Stop or, unless looping, until delay + clip length.
        public bool isPlaying => playing && clip != null && (loop || Elapsed < delay + clip.length);

        public float time {
            get {
                if (!isPlaying) return 0;
                float t = Mathf.Max(0, Elapsed - delay);
                return loop && clip.length > 0 ? t % clip.length : t;
            }
        }

        public void Play() => PlayDelayed(0);

        public void PlayDelayed(float delay)
        {
            playing = clip != null;
            startedAt = Time.unscaledTime;
            this.delay = delay;
        }

        public void Stop() => playing = false;
    }
}
