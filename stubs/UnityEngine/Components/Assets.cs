// Stand-in for UnityEngine: ScriptableObject, Sprite, AnimationCurve and Keyframe (headless).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        // Constructs, then calls Awake and OnEnable if the class declares them.
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            foreach (var message in new[] { "Awake", "OnEnable" }) {
                for (var t = type; t != typeof(ScriptableObject); t = t.BaseType) {
                    var m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (m == null) continue;
                    // An exception from Awake or OnEnable propagates out of CreateInstance here,
                    // while Unity logs it and still returns the object.
                    m.Invoke(so, BindingFlags.DoNotWrapExceptions, null, null, null);
                    break;
                }
            }
            return so;
        }
    }

    public class Sprite : Object
    {
        Sprite() { }

        // host: a sprite with a name and no texture.
        public static Sprite Create(string name) => new Sprite { name = name };
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) : this(time, value, 0, 0) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] keyList;

        public AnimationCurve() : this(new Keyframe[0]) { }

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        public Keyframe[] keys {
            get => (Keyframe[])keyList.Clone();
            set {
                keyList = (Keyframe[])value.Clone();
                Array.Sort(keyList, (a, b) => a.time.CompareTo(b.time));
            }
        }

        // Inserts a key with auto tangents (slope to its neighbours) and smooths the neighbours; -1 if the time is taken.
        public int AddKey(float time, float value)
        {
            var list = new List<Keyframe>(keyList);
            int i = 0;
            while (i < list.Count && list[i].time < time) i++;
            if (i < list.Count && list[i].time == time) return -1;
            list.Insert(i, new Keyframe(time, value));
            keyList = list.ToArray();
            for (int j = i - 1; j <= i + 1; j++) Smooth(j);
            return i;
        }

        void Smooth(int i)
        {
            if (i < 0 || i >= keyList.Length) return;
            int a = Math.Max(i - 1, 0), b = Math.Min(i + 1, keyList.Length - 1);
            float slope = a == b ? 0 : (keyList[b].value - keyList[a].value) / (keyList[b].time - keyList[a].time);
            keyList[i].inTangent = keyList[i].outTangent = slope;
        }

        // Cubic Hermite between keys, clamped at the ends.
        public float Evaluate(float time)
        {
            int n = keyList.Length;
            if (n == 0) return 0;
            if (time <= keyList[0].time) return keyList[0].value;
            if (time >= keyList[n - 1].time) return keyList[n - 1].value;
            int i = 1;
            while (keyList[i].time < time) i++;
            Keyframe k0 = keyList[i - 1], k1 = keyList[i];
            float dt = k1.time - k0.time, s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * k0.value + (s3 - 2 * s2 + s) * dt * k0.outTangent
                + (-2 * s3 + 3 * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }
    }
}
