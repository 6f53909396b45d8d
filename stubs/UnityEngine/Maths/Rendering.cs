// Stand-in for UnityEngine's rendering objects, with no rendering: Renderer, MeshRenderer, LineRenderer, MeshFilter,
// Mesh, Material, Shader, Sprite and Gizmos only hold what the game sets and reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        Material instance;   // the copy this renderer made on first access of .material

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material sharedMaterial { get => m_Material; set => m_Material = value; }
        /// <summary>This renderer's own copy of its material, made on first access; setting assigns the material as is.</summary>
        public Material material
        {
            get
            {
                if (m_Material != null && !ReferenceEquals(m_Material, instance))
                    m_Material = instance = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                return m_Material;
            }
            set => m_Material = value;
        }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>Stores its points (two at (0,0,0) and (0,0,1) to begin with, as in the engine).</summary>
    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = { Vector3.zero, Vector3.forward };
        [SerializeField] bool m_UseWorldSpace = true;
        [SerializeField] float m_StartWidth = 1f, m_EndWidth = 1f;

        public bool useWorldSpace { get => m_UseWorldSpace; set => m_UseWorldSpace = value; }
        public float startWidth { get => m_StartWidth; set => m_StartWidth = value; }
        public float endWidth { get => m_EndWidth; set => m_EndWidth = value; }
        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, Math.Max(0, value)); }
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) Debug.LogError("LineRenderer.SetPosition index out of bounds!");
            else m_Positions[index] = position;
        }
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Length; i++) m_Positions[i] = positions[i];
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        Mesh instance;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        /// <summary>This filter's own copy of its mesh (made on first access), or a new mesh when it has none.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = instance = new Mesh();
                else if (!ReferenceEquals(m_Mesh, instance)) m_Mesh = instance = m_Mesh.Copy();
                return m_Mesh;
            }
            set => m_Mesh = value;
        }
    }

    public class Mesh : Object
    {
        [SerializeField] Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        [SerializeField] int[] m_Triangles = new int[0];
        [SerializeField] Vector2[] m_Uv = new Vector2[0];
        [SerializeField] Color[] m_Colors = new Color[0];

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])m_Normals.Clone(); set => m_Normals = (Vector3[])value.Clone(); }
        public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = (int[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])m_Uv.Clone(); set => m_Uv = (Vector2[])value.Clone(); }
        public Color[] colors { get => (Color[])m_Colors.Clone(); set => m_Colors = (Color[])value.Clone(); }
        public int vertexCount => m_Vertices.Length;

        public void Clear()
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Triangles = new int[0];
            m_Uv = new Vector2[0]; m_Colors = new Color[0];
        }
        public void RecalculateBounds() { }
        /// <summary>Each vertex normal: the normalized sum of its triangles' face normals (clockwise winding faces the viewer).</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        internal Mesh Copy() => new Mesh
        {
            name = name + " Instance", m_Vertices = m_Vertices, m_Normals = m_Normals, m_Triangles = m_Triangles, m_Uv = m_Uv, m_Colors = m_Colors
        };
        internal Vector3 BoxCenter => m_Vertices.Length == 0 ? Vector3.zero : (Min + Max) / 2f;
        internal float BoxRadius => m_Vertices.Length == 0 ? 0.5f : (Max - Min).magnitude / 2f;
        Vector3 Min { get { var m = m_Vertices[0]; foreach (var v in m_Vertices) m = Vector3.Min(m, v); return m; } }
        Vector3 Max { get { var m = m_Vertices[0]; foreach (var v in m_Vertices) m = Vector3.Max(m, v); return m; } }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        /// <summary>A number for a property name, the same for the same name for the whole run.</summary>
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }
    }

    /// <summary>Holds the properties the game sets (by name or id); unset ones read as zero / clear.</summary>
    public class Material : Object
    {
        [SerializeField] Shader m_Shader;
        Dictionary<int, Vector4> props = new Dictionary<int, Vector4>();
        static readonly int colorId = Shader.PropertyToID("_Color");

        public Material(Shader shader) { m_Shader = shader; color = Color.white; }
        public Material(Material source)
        {
            if (source == null) return;
            m_Shader = source.m_Shader;
            props = new Dictionary<int, Vector4>(source.props);
            mainTextureOffset = source.mainTextureOffset;
            name = source.name;
        }

        public Shader shader { get => m_Shader; set => m_Shader = value; }
        public Color color { get => GetColor(colorId); set => SetColor(colorId, value); }
        public Vector2 mainTextureOffset { get; set; }

        public bool HasProperty(string name) => props.ContainsKey(Shader.PropertyToID(name));
        public void SetVector(int id, Vector4 v) => props[id] = v;
        public Vector4 GetVector(int id) => props.TryGetValue(id, out var v) ? v : Vector4.zero;
        public void SetVector(string name, Vector4 v) => SetVector(Shader.PropertyToID(name), v);
        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
        public void SetFloat(int id, float f) => SetVector(id, new Vector4(f, 0, 0, 0));
        public float GetFloat(int id) => GetVector(id).x;
        public void SetFloat(string name, float f) => SetFloat(Shader.PropertyToID(name), f);
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public void SetColor(int id, Color c) => SetVector(id, c);
        public Color GetColor(int id) => GetVector(id);
        public void SetColor(string name, Color c) => SetColor(Shader.PropertyToID(name), c);
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
    }

    /// <summary>A named image reference (nothing is drawn).</summary>
    public class Sprite : Object { }

    /// <summary>Editor drawing: does nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
