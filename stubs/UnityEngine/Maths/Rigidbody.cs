// Stand-in for UnityEngine's Rigidbody, ForceMode and RigidbodyConstraints: a body that integrates its own
// forces each fixed step (semi-implicit Euler, no collisions) and moves its transform.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints { FreezePositionY = 4, FreezeRotationX = 16, FreezeRotationZ = 64 }

    public class Rigidbody : Component
    {
        // Unity's defaults; the inertia is a unit cube's (mass/6 about each axis): no collider geometry is read.
        const float AngularDrag = 0.05f, MaxAngularVelocity = 7f;
        [SerializeField] float m_Mass = 1f;
        [SerializeField] bool m_UseGravity = true, m_IsKinematic;
        [SerializeField] RigidbodyConstraints m_Constraints;
        [SerializeField] Vector3 m_CenterOfMass;

        Vector3 linAcc, angAcc;                      // accumulated until the next step
        Vector3? movePos; Quaternion? moveRot;       // MovePosition / MoveRotation targets for the next step

        public Vector3 velocity { get; set; }
        /// <summary>World angular velocity in radians per second (left-handed: +Y turns to the right).</summary>
        public Vector3 angularVelocity { get; set; }

        public float mass { get => m_Mass; set => m_Mass = Math.Max(value, 1e-7f); }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }
        public Vector3 centerOfMass { get => m_CenterOfMass; set => m_CenterOfMass = value; }

        public Vector3 position => transform.position;
        public Quaternion rotation => transform.rotation;
        public void MovePosition(Vector3 p) { movePos = p; }
        public void MoveRotation(Quaternion r) { moveRot = r; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
            => linAcc += mode == ForceMode.Acceleration ? force : force / m_Mass;

        /// <summary>A world torque; Force goes through the inertia tensor, Acceleration does not.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
            => angAcc += mode == ForceMode.Acceleration ? torque : InverseInertia(torque);

        /// <summary>The force at a world point: the force itself plus the torque (point - world centre of mass) x force.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 point, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(point - (position + rotation * m_CenterOfMass), force), mode);
        }

        // World torque -> world angular acceleration: R * I^-1 * R^-1 * torque, R the body's rotation (principal axes).
        Vector3 InverseInertia(Vector3 torque)
        {
            Quaternion r = rotation;
            return r * ((Quaternion.Inverse(r) * torque) / (1f / 6f * m_Mass));
        }

        internal void Step(float dt)
        {
            Transform t = transform;
            if (movePos.HasValue) t.position = movePos.Value;
            if (moveRot.HasValue) t.rotation = moveRot.Value;
            movePos = null; moveRot = null;
            if (m_IsKinematic) { linAcc = angAcc = Vector3.zero; return; }

            Vector3 v = velocity + linAcc * dt;
            if (m_UseGravity) v += Physics.gravity * dt;
            Vector3 w = angularVelocity + angAcc * dt;
            w *= Mathf.Clamp01(1f - dt * AngularDrag);
            if (w.sqrMagnitude > MaxAngularVelocity * MaxAngularVelocity) w = w.normalized * MaxAngularVelocity;
            linAcc = angAcc = Vector3.zero;

            var c = m_Constraints;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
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
