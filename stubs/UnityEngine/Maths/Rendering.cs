// Stand-in for UnityEngine's rendering objects, with no rendering: Renderer, MeshRenderer, LineRenderer, MeshFilter,
// Material, Shader, Sprite and Gizmos only hold what the game sets and reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        Material instance;   // the copy this renderer made on first access of .material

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

        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, Math.Max(0, value)); }
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) Debug.LogError("LineRenderer.SetPosition index out of bounds!");
            else m_Positions[index] = position;
        }
    }

    /// <summary>No geometry is read: a mesh filter holds nothing.</summary>
    public class MeshFilter : Component { }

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

    /// <summary>Holds the properties the game sets (by name or id); unset ones read as zero.</summary>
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

        public Color color
        {
            get { var v = GetVector(colorId); return new Color(v.x, v.y, v.z, v.w); }
            set => SetVector(colorId, new Vector4(value.r, value.g, value.b, value.a));
        }
        public Vector2 mainTextureOffset { get; set; }

        public void SetVector(int id, Vector4 v) => props[id] = v;
        public Vector4 GetVector(int id) => props.TryGetValue(id, out var v) ? v : default;
        public void SetFloat(string name, float f) => SetVector(Shader.PropertyToID(name), new Vector4(f, 0, 0, 0));
        public float GetFloat(string name) => GetVector(Shader.PropertyToID(name)).x;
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
