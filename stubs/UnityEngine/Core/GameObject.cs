// Stand-in for UnityEngine: GameObject (components, activation, tags, SendMessage, Find).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool active = true, isAsset, dontDestroy, destroying;
        internal int seq;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) {
            this.name = name;
            isAsset = Engine.assetMode;
            tr = new Transform();
            tr.go = this;
            components.Add(tr);
            if (!isAsset) Engine.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name) {
            foreach (var t in components) AddComponent(t);
        }

        // For the cloner: no transform, not registered.
        internal GameObject(string name, bool raw) { this.name = name; }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string can be set as the tag here, because no list of defined tags exists; Unity
        /// rejects a tag that is not defined in its tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, while Unity accepts only layers 0 to 31 and logs an
        /// error for others.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => active;

        public bool activeInHierarchy {
            get {
                for (var t = tr; t != null; t = t.parentT) if (!t.go.active) return false;
                return true;
            }
        }


        public void SetActive(bool value) {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>() {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type) {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() {
            var r = new List<T>();
            foreach (var c in components) if (c is T t) r.Add(t);
            return r.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) {
            var r = new List<T>();
            Collect(r, includeInactive, true, true);
            return r.Count > 0 ? r[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var r = new List<T>();
            Collect(r, includeInactive, false, true);
            return r.ToArray();
        }

        // The object searched is always included; below it, inactive children are skipped unless asked for.
        bool Collect<T>(List<T> r, bool includeInactive, bool first, bool self = false) {
            if (!includeInactive && !self && !activeSelf) return false;
            foreach (var c in components) {
                if (c is T t) {
                    r.Add(t);
                    if (first) return true;
                }
            }
            foreach (var k in tr.children) if (k.go.Collect(r, includeInactive, first) && first) return true;
            return false;
        }

        public T GetComponentInParent<T>() {
            for (var t = tr; t != null; t = t.parentT) {
                if (!t.go.activeInHierarchy) continue;
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) {
            if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
            foreach (var rc in type.GetCustomAttributes<RequireComponent>(true)) {
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 }) {
                    if (req != null && GetComponent(req) == null) AddComponent(req);
                }
            }
            Component c;
            try {
                c = (Component)Activator.CreateInstance(type, true);
            } catch (Exception e) {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return null;
            }
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb && !isAsset) {
                Engine.RegisterBehaviour(mb);
                Engine.UpdateState(mb, activeInHierarchy);
            }
            return c;
        }

        Transform ReplaceTransform(Type type) {
            if (type.IsInstanceOfType(tr)) return tr;
            var old = tr;
            var n = (Transform)Activator.CreateInstance(type, true);
            n.go = this;
            n.localPos = old.localPos;
            n.localRot = old.localRot;
            n.localScl = old.localScl;
            n.parentT = old.parentT;
            if (n.parentT != null) n.parentT.children[n.parentT.children.IndexOf(old)] = n;
            n.children.AddRange(old.children);
            foreach (var k in n.children) k.parentT = n;
            old.children.Clear();
            old.destroyed = true;
            components[components.IndexOf(old)] = n;
            tr = n;
            return n;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            bool found = false;
            if (activeInHierarchy && !isAsset) {
                foreach (var c in components.ToArray()) {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    var mi = Messages.FindNamed(mb.GetType(), methodName);
                    if (mi == null) continue;
                    found = true;
                    Messages.Call(mb, mi, mi.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        public static GameObject Find(string name) {
            string[] parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            int first = rooted ? 1 : 0;
            string rest = string.Join("/", parts, first + 1, parts.Length - first - 1);
            foreach (var go in Engine.objects) {
                if (go.name != parts[first] || (rooted && go.tr.parentT != null) || !go.activeInHierarchy) continue;
                var t = rest.Length == 0 ? go.tr : go.tr.Find(rest);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) {
            var r = new List<GameObject>();
            // Any tag string is searched without a check, while Unity throws for a tag that is not
            // defined.
            foreach (var t in Engine.SceneComponents<Transform>()) if (t.go.tag == tag) r.Add(t.go);
            return r.ToArray();
        }
    }
}
