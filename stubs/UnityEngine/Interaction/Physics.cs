// Stand-in for UnityEngine physics queries: colliders, RaycastHit and Physics.Raycast (headless, no simulation).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;

        // The world-space axis-aligned box around the collider.
        public abstract Bounds bounds { get; }

        // The distance along the (normalized) ray to the first surface hit, if any.
        internal abstract bool Raycast(Ray ray, out float distance, out Vector3 normal);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        Vector3 ToWorld(Vector3 local) =>
            transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, local);

        /// <summary>
        /// Bounds are computed even when the collider is disabled. Unity reports an empty box for a
        /// disabled collider or an inactive object.
        /// </summary>
        public override Bounds bounds {
            get {
                Vector3 min = ToWorld(center), max = min;
                for (int i = 0; i < 8; i++) {
                    var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                    Vector3 p = ToWorld(center + Vector3.Scale(size, corner));
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        // Slab test in the box's local space; the ray parameter is the same in both spaces.
        internal override bool Raycast(Ray ray, out float distance, out Vector3 normal) {
            distance = 0;
            normal = Vector3.zero;
            Vector3 s = transform.lossyScale;
            if (s.x == 0 || s.y == 0 || s.z == 0) return false;
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = inv * (ray.origin - transform.position), d = inv * ray.direction;
            o = new Vector3(o.x / s.x, o.y / s.y, o.z / s.z) - center;
            d = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0;
            for (int i = 0; i < 3; i++) {
                float half = Math.Abs(size[i]) * 0.5f;
                if (Math.Abs(d[i]) < 1e-12f) {
                    if (o[i] < -half || o[i] > half) return false;
                    continue;
                }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tMin) { tMin = near; axis = i; sign = d[i] > 0 ? -1 : 1; }
                tMax = Math.Min(tMax, far);
                if (tMin > tMax) return false;
            }
            // A ray that starts inside the box does not hit it, as in Unity.
            if (axis < 0 || tMin < 0) return false;
            distance = tMin;
            var n = Vector3.zero;
            n[axis] = sign / s[axis];
            normal = (transform.rotation * n).normalized;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        /// <summary>
        /// This always gives the collider's own Transform. Unity gives the attached Rigidbody's
        /// Transform when the collider has one.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) =>
            Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            var hits = Hits(ray, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        /// <summary>
        /// Results come sorted nearest first by Hits in this stub. Unity leaves the order of
        /// RaycastAll results undefined.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray) =>
            Hits(ray, float.PositiveInfinity, DefaultRaycastLayers).ToArray();

        // Every enabled collider on an active object within reach, nearest first; triggers included.
        internal static List<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask) {
            var hits = new List<RaycastHit>();
            ray = new Ray(ray.origin, ray.direction.normalized);
            foreach (var c in Engine.SceneComponents<Collider>()) {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Raycast(ray, out float dist, out Vector3 normal) && dist <= maxDistance) {
                    hits.Add(new RaycastHit { collider = c, point = ray.origin + ray.direction * dist, normal = normal, distance = dist });
                }
            }
            return hits.OrderBy(h => h.distance).ToList();
        }
    }
}
