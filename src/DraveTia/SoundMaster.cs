using UnityEngine;

namespace DraveTia {

    /// <summary>
    /// The scene's global sound container. It starts before other scripts, because its object
    /// sounds only exist once SoundContainer's Start has run.
    /// </summary>
    [DefaultExecutionOrder(-100)]
    public class SoundMaster : SoundContainer {

        public static SoundMaster Ins { get; private set; }

        void Awake() {
            Ins = this;
        }

        void OnDestroy() {
            if (Ins == this) {
                Ins = null;
            }
        }
    }
}
