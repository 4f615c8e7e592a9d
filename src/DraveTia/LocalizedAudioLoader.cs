using UnityEngine;

namespace DraveTia {

    /// <summary>
    /// Gives the sibling AudioSource the clip for the player's language, keeping its own clip when
    /// none is listed.
    /// </summary>
    public class LocalizedAudioLoader : MonoBehaviour {

        [System.Serializable]
        public class LocalizedClip {
            public string language;
            public AudioClip clip;
        }

        public LocalizedClip[] clips;

        public bool Inited { get; private set; }

        void Awake() {
            if (!Inited) {
                Initialize();
            }
        }

        public void Initialize() {
            string language = BabySystem.GetLanguage();
            foreach (var c in clips) {
                if (c.language == language) {
                    GetComponent<AudioSource>().clip = c.clip;
                    break;
                }
            }
            Inited = true;
        }
    }
}
