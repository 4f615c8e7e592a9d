/*
 * Gives the same public play methods as PlaySoundScript, but every body is empty, so event hooks
 * bound to these names still resolve and calling them does nothing.
 */
namespace DraveTia
{
    /// <summary>
    /// Fake Version of PlaySoundScript for those without this library
    /// </summary>
    public class PlaySoundScriptFake : UnityEngine.MonoBehaviour
    {
        public void PlaySound(string key)
        {

        }

        public void PlaySoundInstance(string key)
        {

        }

        /// <summary>
        /// Takes a comma-separated key list like the real script but neither splits it nor plays
        /// anything.
        /// </summary>
        public void PlaySoundRandom(string keys)
        {

        }

        /// <summary>
        /// 随机播放一组音效
        /// </summary>
        public void PlaySoundRandom(string[] keys)
        {

        }

        public void PlaySoundInstanceRandom(string keys)
        {

        }
        /// <summary>
        /// 随机播放一组音效
        /// </summary>
        public void PlaySoundInstanceRandom(string[] keys)
        {

        }

        public void PlayObjectSound(string key)
        {

        }

        public void PlaySelf(AudioPlayMode mode)
        {

        }

        public void PlaySelf(AudioPlayMode mode, float delay)
        {

        }
    }
}
