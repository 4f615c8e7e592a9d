// Stand-in for DOTween: the static entry points DOTween and DOVirtual, and the getter/setter delegates.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core {
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening {
    public static class DOTween {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Tweener.Make(null, getter, setter, endValue, duration, Lerp.Float, (a, b) => a + b);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Tweener.Make(null, getter, setter, endValue, duration,
                (a, b, p) => (int)MathF.Round(a + (b - a) * p), (a, b) => a + b);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Tweener.Make(null, getter, setter, endValue, duration, Lerp.Vector, (a, b) => a + b);

        // Tweens the euler angles of a rotation, each axis the shortest way.
        public static Tweener To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration) =>
            Tweener.Make(null, () => getter().eulerAngles, v => setter(Quaternion.Euler(v.x, v.y, v.z)), endValue, duration,
                (a, b, p) => a + new Vector3(Lerp.Delta(a.x, b.x), Lerp.Delta(a.y, b.y), Lerp.Delta(a.z, b.z)) * p,
                (a, b) => a + b);

        public static Sequence Sequence() => new Sequence();
    }

    public static class DOVirtual {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            new Tweener(null, delay, null, p => { if (p >= 1) callback?.Invoke(); }) {
                ease = Ease.Linear, ignoreTimeScale = ignoreTimeScale
            };
    }

    static class Lerp {
        internal static float Float(float a, float b, float p) => a + (b - a) * p;

        internal static Vector3 Vector(Vector3 a, Vector3 b, float p) => a + (b - a) * p;

        internal static Color Color(Color a, Color b, float p) =>
            new Color(Float(a.r, b.r, p), Float(a.g, b.g, p), Float(a.b, b.b, p), Float(a.a, b.a, p));

        // The signed angle from a to b in degrees, in -180..180.
        internal static float Delta(float a, float b) {
            float d = (b - a) % 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        // Spherical interpolation that keeps going past 1 (for overshooting eases).
        internal static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0) {
                dot = -dot;
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            }
            float wa = 1 - t, wb = t;
            if (dot < 0.9995f) {
                float th = MathF.Acos(dot), s = MathF.Sin(th);
                wa = MathF.Sin((1 - t) * th) / s;
                wb = MathF.Sin(t * th) / s;
            }
            var q = new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
            float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }
    }
}
