// Stand-in for UnityEngine: Instantiate as a deep copy of a hierarchy with references remapped into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    internal static class Cloner {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool hasPose, Vector3 pos, Quaternion rot) {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) {
                var copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, typeof(Object), map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<(Component, Component)>();
            var gos = new List<GameObject>();
            var root = Tree(src, map, pairs, gos);
            foreach (var (a, b) in pairs) CopyFields(a, b, null, map);
            root.name = src.name + "(Clone)";
            var t = root.tr;
            if (parent is null || parent.destroyed) {
                t.localPos = hasPose ? pos : src.tr.position;
                t.localRot = hasPose ? rot : src.tr.rotation;
                if (!hasPose) t.localScl = src.tr.lossyScale;
            } else {
                t.parentT = parent;
                parent.children.Add(t);
                if (hasPose) {
                    t.position = pos;
                    t.rotation = rot;
                }
            }
            bool asset = Engine.assetMode || (parent != null && parent.go.isAsset);
            foreach (var go in gos) {
                go.isAsset = asset;
                if (!asset) Engine.Register(go);
            }
            Engine.Refresh(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject Tree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs, List<GameObject> gos) {
            var dst = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = dst;
            gos.Add(dst);
            foreach (var c in src.components) {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = dst;
                dst.components.Add(cc);
                map[c] = cc;
                pairs.Add((c, cc));
                if (c is Behaviour b) ((Behaviour)cc).isEnabled = b.isEnabled;
                if (c is Transform t) {
                    var ct = (Transform)cc;
                    dst.tr = ct;
                    ct.localPos = t.localPos;
                    ct.localRot = t.localRot;
                    ct.localScl = t.localScl;
                }
            }
            foreach (var k in src.tr.children) {
                var kc = Tree(k.go, map, pairs, gos);
                kc.tr.parentT = dst.tr;
                dst.tr.children.Add(kc.tr);
            }
            return dst;
        }

        static bool Bookkeeping(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);

        static void CopyFields(object src, object dst, Type stop, Dictionary<object, object> map) {
            for (var t = src.GetType(); t != null && t != stop && t != typeof(object) && !Bookkeeping(t); t = t.BaseType) {
                bool all = t.Assembly == engine;
                foreach (var f in t.GetFields(Fields)) {
                    if (f.IsLiteral || (!all && !Serialized(f))) continue;
                    f.SetValue(dst, Copy(f.GetValue(src), map));
                }
            }
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && SerializableType(f.FieldType);

        static bool SerializableType(Type t) {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Assembly == engine) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static object New(Type t) {
            try {
                return Activator.CreateInstance(t, true);
            } catch (MissingMethodException) {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        static object Copy(object v, Dictionary<object, object> map) {
            // A null field whose type is a plain [Serializable] class stays null in the clone in
            // this stub, while Unity's serializer fills such a field with a new instance.
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Assembly == engine)) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Object) return v;
            if (v is Delegate d) return Rebind(d, map);
            if (v is Array a) {
                var et = t.GetElementType();
                if (a.Rank != 1 || et.IsPrimitive || (et.IsValueType && et.Assembly == engine) || et == typeof(string)) return a.Clone();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType) {
                var def = t.GetGenericTypeDefinition();
                if (def == typeof(List<>)) {
                    var nl = (IList)Activator.CreateInstance(t);
                    foreach (var x in (IList)v) nl.Add(Copy(x, map));
                    return nl;
                }
                if (def == typeof(Dictionary<,>)) {
                    var nd = (IDictionary)Activator.CreateInstance(t);
                    foreach (DictionaryEntry e in (IDictionary)v) nd[Copy(e.Key, map)] = Copy(e.Value, map);
                    return nd;
                }
                if (def == typeof(HashSet<>)) {
                    var ns = Activator.CreateInstance(t);
                    var add = t.GetMethod("Add");
                    foreach (var x in (IEnumerable)v) add.Invoke(ns, new[] { Copy(x, map) });
                    return ns;
                }
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly) {
                var n = New(t);
                // An instance of a plain [Serializable] class that several fields point to is
                // recorded in map, so every such field of the clone shares one copy; Unity
                // serializes these instances by value, so in Unity each field of the clone gets
                // its own copy.
                if (!t.IsValueType) map[v] = n;
                CopyFields(v, n, typeof(object), map);
                return n;
            }
            return v;
        }

        static Delegate Rebind(Delegate d, Dictionary<object, object> map) {
            Delegate r = null;
            foreach (var x in d.GetInvocationList()) {
                var nx = x;
                if (x.Target is Object o && map.TryGetValue(o, out var c)) nx = Delegate.CreateDelegate(x.GetType(), c, x.Method);
                r = Delegate.Combine(r, nx);
            }
            return r;
        }
    }
}
