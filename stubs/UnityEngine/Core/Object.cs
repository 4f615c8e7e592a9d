// Stand-in for UnityEngine: UnityEngine.Object (null semantics after destroy, Destroy, Instantiate, Find).
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        string objName = "";

        public string name {
            get => this is Component c ? c.gameObject.name : objName;
            set { if (this is Component c) c.gameObject.name = value; else objName = value; }
        }

        public static bool operator ==(Object a, Object b) {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public override bool Equals(object o) => o is Object x ? this == x : o is null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj, float t = 0f) {
            if (obj is null || obj.destroyed) return;
            Engine.pendingDestroys.Add((obj, Time.time + t));
        }

        /// <summary>
        /// The flag is set on any object here, child or root, while Unity applies DontDestroyOnLoad
        /// only to root objects and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Cloner.Clone(original, parent, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            var r = new List<T>();
            if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object)) {
                // Asking for Object yields only active game objects here, not also the components
                // that Unity returns for that type.
                foreach (var go in Engine.objects) if (go.activeInHierarchy) r.Add(go as T);
            } else {
                foreach (var c in Engine.SceneComponents<Component>()) if (c is T t) r.Add(t);
            }
            return r.ToArray();
        }
    }
}
