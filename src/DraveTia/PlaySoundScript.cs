using UnityEngine;

namespace DraveTia
{
    public class AudioControl : KORPoolable
    {
        AudioSource aud;
        bool played;
        float time;

        public override string Key
        {
            get { return "SoundMasterTemplate"; }
        }

        /// <summary>
        /// Start runs before the first Update, so aud is set before Update reads it. The object
        /// needs an AudioSource.
        /// </summary>
        void Start()
        {
            aud = GetComponent<AudioSource>();
        }
        void Update()
        {
            // Destroys the object once the source is idle with its playhead at 0. A paused source
            // keeps time > 0 and survives.
            if (!aud.isPlaying && aud.time == 0)
            {
                Destroy(gameObject);
            }
        }
    }


    /// <summary>
    /// Script helper for playing sounds at its current position via keys from editor
    /// </summary>
    public class PlaySoundScript : MonoBehaviour
    {
        /// <summary>
        /// Audio Source to play on
        /// </summary>
        public AudioSource audioSource;

        /// <summary>
        /// Sound Container to use to play sound
        /// If not set, SoundMaster Global will be used
        /// </summary>
        public SoundContainer soundContainer;

        void Awake()
        {
            // A container set in the inspector wins; otherwise the global one is taken here.
            if (soundContainer == null)
                soundContainer = SoundMaster.Ins;
        }
        /// <summary>
        /// Play a sound as object
        /// You can provide StopSound
        /// </summary>
        /// <param name="key"></param>
        public void PlaySound(string key)
        {
            // An explicit audioSource wins over this object's own. With neither, nothing plays.
            var player = audioSource == null ? GetComponent<AudioSource>() : audioSource;

            if (player)
            {
                soundContainer.PlaySoundTo(key, player);
            }
        }

        public void PlaySoundInstance(string key)
        {
            soundContainer.PlaySound(key);
        }

        public void PlaySoundRandom(string keys)
        {
            // Keys are comma-separated and empty entries are dropped, so "a,,b" gives two keys.
            // Spaces are kept, so "a, b" gives " b".
            string[] keysSplit = keys.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            PlaySoundRandom(keysSplit);
        }
        /// <summary>
        /// 随机播放一组音效
        /// </summary>
        public void PlaySoundRandom(string[] keys)
        {
            // An input of "" or ",," leaves no keys and plays nothing.
            if (keys.Length <= 0)
                return;

            // Any index from 0 to the key count less one, each as likely.
            string key = keys[Random.Range(0, keys.Length)];
            PlaySound(key);
        }

        public void PlaySoundInstanceRandom(string keys)
        {
            string[] keysSplit = keys.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            PlaySoundInstanceRandom(keysSplit);
        }
        /// <summary>
        /// 随机播放一组音效
        /// </summary>
        public void PlaySoundInstanceRandom(string[] keys)
        {
            if (keys.Length <= 0)
                return;

            string key = keys[Random.Range(0, keys.Length)];
            PlaySoundInstance(key);
        }

        /// <summary>
        /// Play a sound as object
        /// Object sound will stopped automatically but you can still use StopObjectSound to kill it before it stop
        /// </summary>
        /// <param name="key"></param>
        public void PlayObjectSound(string key)
        {
            soundContainer.PlayObjectSound(key);
        }

        /// <summary>
        /// Play a sound as object
        /// Object sound will stopped automatically but you can still use StopObjectSound to kill it before it stop
        /// </summary>
        /// <param name="key"></param>
        public void PlayObjectSound1(string key)
        {
            soundContainer.PlayObjectSoundTo(key, null);
        }

        /// <summary>
        /// Play sound using this object Audio Source Component
        /// </summary>
        /// <param name="mode"></param>
        public void PlaySelf(AudioPlayMode mode)
        {
            this.PlaySelf(mode, 0);
        }

        /// <summary>
        /// Play sound using this object Audio Source Component
        /// </summary>
        /// <param name="delay"></param>
        /// <param name="mode"></param>
        public void PlaySelf(AudioPlayMode mode, float delay)
        {
            var player = audioSource == null ? GetComponent<AudioSource>() : audioSource;

            if (player != null)
			{
				// In any mode but InstanceIgnore the call toggles: a playing source is stopped, an
				// idle one is started. InstanceIgnore only starts an idle source and never stops
				// one.
				if (mode != AudioPlayMode.InstanceIgnore)
				{
					if (player.isPlaying)
					{
						player.Stop();
					}
					else 
					{
						// Delay is in seconds; zero or negative plays at once.
						if (delay > 0)
							player.PlayDelayed(delay);
						else
							player.Play();
					}
				}
				else
				{
					if (!player.isPlaying)
					{
						if (delay > 0)
							player.PlayDelayed(delay);
						else
							player.Play();
					}
				}
            }
        }

        /// <summary>
        /// To be used if you plan to level sound that is intended to be playing throughout the level
        /// e.g It will only play once through the level (awake etc)
        /// </summary>
        /// <param name="key"></param>
        public void StopSound(string key)
        {
            // Stops go through the global SoundMaster.Ins, even when soundContainer is a different
            // container.
            SoundMaster.Ins.StopSound(key);
        }



        public void StopObjectSound(string key)
        {
            SoundMaster.Ins.StopObjectSound(key);
        }

    }
}
