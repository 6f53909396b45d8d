// Stand-in for UnityEngine's Rigidbody, ForceMode and RigidbodyConstraints: a body that integrates its own
// forces each fixed step (semi-implicit Euler, no collisions) and moves its transform.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_Drag, m_AngularDrag = 0.05f;
        [SerializeField] bool m_UseGravity = true, m_IsKinematic;
        [SerializeField] RigidbodyConstraints m_Constraints;
        // Per unit mass while not set explicitly (a unit cube: m/6 on each axis).
        [SerializeField] Vector3 m_Inertia = Vector3.one / 6f;
        [SerializeField] bool m_InertiaSet;
        [SerializeField] Vector3 m_CenterOfMass;

        Vector3 linAcc, linDv, angAcc, angDv;        // accumulated until the next step
        Vector3? movePos; Quaternion? moveRot;       // MovePosition / MoveRotation targets for the next step

        public Vector3 velocity { get; set; }
        /// <summary>World angular velocity in radians per second (left-handed: +Y turns to the right).</summary>
        public Vector3 angularVelocity { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;

        public float mass { get => m_Mass; set => m_Mass = Math.Max(value, 1e-7f); }
        public float drag { get => m_Drag; set => m_Drag = Math.Max(0f, value); }
        public float angularDrag { get => m_AngularDrag; set => m_AngularDrag = Math.Max(0f, value); }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }
        public Vector3 centerOfMass { get => m_CenterOfMass; set => m_CenterOfMass = value; }
        public Vector3 worldCenterOfMass => position + rotation * m_CenterOfMass;
        public Vector3 inertiaTensor
        {
            get => m_InertiaSet ? m_Inertia : m_Inertia * m_Mass;
            set { m_Inertia = value; m_InertiaSet = true; }
        }

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void MovePosition(Vector3 p) { movePos = p; }
        public void MoveRotation(Quaternion r) { moveRot = r; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: linAcc += force / m_Mass; break;
                case ForceMode.Acceleration: linAcc += force; break;
                case ForceMode.Impulse: linDv += force / m_Mass; break;
                default: linDv += force; break;
            }
        }

        /// <summary>A world torque; Force and Impulse go through the inertia tensor, Acceleration and VelocityChange do not.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: angAcc += InverseInertia(torque); break;
                case ForceMode.Acceleration: angAcc += torque; break;
                case ForceMode.Impulse: angDv += InverseInertia(torque); break;
                default: angDv += torque; break;
            }
        }

        /// <summary>The force at a world point: the force itself plus the torque (point - world centre of mass) x force.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 point, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(point - worldCenterOfMass, force), mode);
        }

        // World torque -> world angular acceleration: R * I^-1 * R^-1 * torque, R the body's rotation (principal axes).
        Vector3 InverseInertia(Vector3 torque)
        {
            Quaternion r = rotation;
            Vector3 l = Quaternion.Inverse(r) * torque, i = inertiaTensor;
            return r * new Vector3(i.x > 0 ? l.x / i.x : 0f, i.y > 0 ? l.y / i.y : 0f, i.z > 0 ? l.z / i.z : 0f);
        }

        internal void Step(float dt)
        {
            Transform t = transform;
            if (movePos.HasValue) t.position = movePos.Value;
            if (moveRot.HasValue) t.rotation = moveRot.Value;
            movePos = null; moveRot = null;
            if (m_IsKinematic) { linAcc = linDv = angAcc = angDv = Vector3.zero; return; }

            Vector3 v = velocity + linAcc * dt + linDv;
            if (m_UseGravity) v += Physics.gravity * dt;
            v *= Mathf.Clamp01(1f - dt * m_Drag);
            Vector3 w = angularVelocity + angAcc * dt + angDv;
            w *= Mathf.Clamp01(1f - dt * m_AngularDrag);
            if (w.sqrMagnitude > maxAngularVelocity * maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            linAcc = linDv = angAcc = angDv = Vector3.zero;

            var c = m_Constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            velocity = v;
            angularVelocity = w;

            // The centre of mass moves with the velocity; the body turns about it.
            Quaternion rot = t.rotation;
            Vector3 com = t.position + rot * m_CenterOfMass + v * dt;
            float speed = w.magnitude;
            if (speed > 0f) rot = Quaternion.Normalize(Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * rot);
            t.rotation = rot;
            t.position = com - rot * m_CenterOfMass;
        }
    }

    /// <summary>What a collision reports to OnCollisionEnter (no collisions happen in this stand-in).</summary>
    public class Collision { }
}
