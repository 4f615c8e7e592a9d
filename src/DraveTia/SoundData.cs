using UnityEngine;

namespace DraveTia {

    /// <summary>
    /// Multiple plays a new instance every time; InstanceRestart restarts a playing one;
    /// InstanceIgnore leaves a playing one alone.
    /// </summary>
    public enum AudioPlayMode {
        Multiple,
        InstanceRestart,
        InstanceIgnore
    }

    /// <summary>
    /// A keyed clip of a SoundContainer.
    /// </summary>
    [System.Serializable]
    public class SoundData {
        public string key;
        public AudioClip audio;
        public float delay;
        public AudioPlayMode mode;
    }

    /// <summary>
    /// A keyed child object whose AudioSource plays the sound.
    /// </summary>
    public class ObjectSoundData {
        public float delay;
        public string key;
        public AudioPlayMode mode;
        public GameObject target;
    }
}
