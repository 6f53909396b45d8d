// Stand-in for UnityEngine's Camera: a perspective projection from its transform onto the screen's aspect (no rendering).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        /// <summary>x, y in 0..1 across the view (0,0 bottom left), z the distance in front of the camera (negative behind, x and y then mirrored).</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 p = Quaternion.Inverse(t.rotation) * (position - t.position);
            float z = Math.Abs(p.z) < 1e-6f ? (p.z < 0 ? -1e-6f : 1e-6f) : p.z;
            float h = (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad / 2f);
            return new Vector3(0.5f + p.x / (z * h * aspect) / 2f, 0.5f + p.y / (z * h) / 2f, p.z);
        }
    }
}
