// Stand-in for UnityEngine: renderers, materials, meshes and mesh filters as plain state (headless).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name yields a new shader, where Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        internal Renderer owner;

        /// <summary>
        /// The shader is dropped, so no property gets a default from it: GetColor falls back to
        /// white for _Color and clear otherwise, and GetFloat falls back to 0.
        /// </summary>
        public Material(Shader shader) { }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Color color {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : name == "_Color" ? Color.white : Color.clear;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var f) ? f : 0;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        Material[] mats = new Material[0];

        public Material sharedMaterial {
            get => mats.Length > 0 ? mats[0] : null;
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }

        // The first access gives this renderer its own copy, which is then its material.
        public Material material {
            get {
                if (mats.Length == 0) sharedMaterial = new Material((Shader)null) { name = "Default-Material" };
                return Own(0);
            }
            set => sharedMaterial = value;
        }

        public Material[] materials {
            get {
                for (int i = 0; i < mats.Length; i++) Own(i);
                return (Material[])mats.Clone();
            }
        }

        Material Own(int i)
        {
            var m = mats[i];
            if (m != null && !ReferenceEquals(m.owner, this))
                mats[i] = m = new Material(m) { name = m.name + " (Instance)", owner = this };
            return m;
        }

        protected virtual Mesh BoundsMesh => GetComponent<MeshFilter>()?.sharedMesh;

        // World AABB of the mesh bounds (or a unit box) through the transform.
        public Bounds bounds {
            get {
                var mesh = BoundsMesh;
                var local = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                Vector3 c = local.center, e = local.extents, s = transform.lossyScale;
                Vector3 min = Vector3.zero, max = Vector3.zero;
                for (int i = 0; i < 8; i++) {
                    var p = new Vector3(c.x + ((i & 1) == 0 ? -e.x : e.x), c.y + ((i & 2) == 0 ? -e.y : e.y), c.z + ((i & 4) == 0 ? -e.z : e.z));
                    var w = transform.position + transform.rotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
                    min = i == 0 ? w : new Vector3(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y), Mathf.Min(min.z, w.z));
                    max = i == 0 ? w : new Vector3(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y), Mathf.Max(max.z, w.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        List<float> weights = new List<float>();

        protected override Mesh BoundsMesh => sharedMesh;

        public float GetBlendShapeWeight(int index) => index < weights.Count ? weights[index] : 0;

        /// <summary>
        /// Any non-negative index is accepted and the list grows to reach it, with no check against
        /// the mesh's blend shape count as Unity makes.
        /// </summary>
        public void SetBlendShapeWeight(int index, float value)
        {
            while (weights.Count <= index) weights.Add(0);
            weights[index] = value;
        }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        internal MeshFilter owner;

        /// <summary>
        /// These plain fields share the array both ways, so editing it in place changes the mesh,
        /// whereas Unity's properties copy on get and set.
        /// </summary>
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Bounds bounds;

        // Assigning vertices recalculates the bounds, as in Unity.
        public Vector3[] vertices {
            get => (Vector3[])verts.Clone();
            set {
                verts = (Vector3[])value.Clone();
                if (verts.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
                Vector3 min = verts[0], max = verts[0];
                foreach (var v in verts) {
                    min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                    max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
                }
                bounds = new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // The first access gives this filter its own copy, which is then its mesh.
        public Mesh mesh {
            get {
                if (sharedMesh == null) sharedMesh = new Mesh { owner = this };
                if (!ReferenceEquals(sharedMesh.owner, this)) {
                    var m = sharedMesh;
                    sharedMesh = new Mesh { name = m.name + " Instance", owner = this,
                        vertices = m.vertices, triangles = (int[])m.triangles.Clone(), uv = (Vector2[])m.uv.Clone() };
                    sharedMesh.bounds = m.bounds;
                }
                return sharedMesh;
            }
            set {
                sharedMesh = value;
                if (value != null) value.owner = this;
            }
        }
    }
}
