using UnityEngine;

namespace DraveTia {

    /// <summary>
    /// An object that a pool would keep under Key.
    /// </summary>
    public abstract class KORPoolable : MonoBehaviour {
        public virtual string Key => GetType().Name;
    }
}
