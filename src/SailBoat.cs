/*
 * A Rigidbody sailing model. Sails feed forces in through AddForceFromSail, and FixedUpdate adds a
 * constant forward push, quadratic drag, rudder steering and sideways grip. The rudder moves a
 * target heading, and two PID controllers drive the body toward it. Update copies the control
 * inputs onto the child sails and the rudder and foam visuals. DisableForces stops every force,
 * including those from sails.
 */
using UnityEngine;

public class SailBoat : MonoBehaviour
{
    [Space]
    public Transform RudderVisual;
    [Space]
    public Transform FoamMesh;
    public GameObject WakePrefab;

    public bool DisableForces { get; set; }

    public BoatType Type;

    public int CoinPrice = 100;

    [Space]

    public float SailForceMul = 10;
    public float DragMul = 0.05f;
    public float SidewaysFrictionMul = 0.1f;

    public Vector3 CenterOfMass = new Vector3(0, -5, 0);

    public float BaseForwardForce = 1;

    public float TargetRotation { get; set; }

    public float RudderVisualMaxAngle = 60;

    public float RotationSpeed = 50;
    public float MinRotationSpeed = 10;
    public float MaxRotationSpeed = 50;

    [Header("PID Controllers")]
    public fenladex.PIDVec3 RotationPid = new fenladex.PIDVec3(30, 0f, 0.02f);
    public fenladex.PIDVec3 RotationVelocityPid = new fenladex.PIDVec3(40, 0, 0.2f);

    public float MaxTorqueForce = 30f;

    Rigidbody body;

    public Rigidbody Body => body;

    Sail[] sails;

    float rudderPos;
    public float RudderPos
    {
        get => rudderPos;
        set => rudderPos = Mathf.Clamp(value, -1, 1);
    }

    float sailPos;
    public float SailPos
    {
        get => sailPos;
        set => sailPos = Mathf.Clamp01(value);
    }

    void Awake()
    {
        sails = GetComponentsInChildren<Sail>();
        body = GetComponent<Rigidbody>();
    }

    void Start()
    {
        // Local-space offset; the default is 5 units below the pivot.
        body.centerOfMass = CenterOfMass;

        // Only a simulated (non-kinematic) boat spawns a wake.
        if(!body.isKinematic)
        {
            var wake = Instantiate(WakePrefab);
            var wakeScr = wake.GetComponent<Wake>();
            wakeScr.BoatBody = body;
        }

        // Starts the steering target at the current heading, so the controllers do not turn the
        // boat when it spawns.
        TargetRotation = transform.eulerAngles.y;
    }

    void Update()
    {
        foreach(var sail in sails)
        {
            sail.TargetSailPos = SailPos;
        }
        RudderVisual.transform.localEulerAngles = new Vector3(0, -RudderPos * RudderVisualMaxAngle, 0);

        var bodyEuler = transform.eulerAngles;

        Vector3 euler = new Vector3();
        euler.z = -bodyEuler.z;
        euler.x = -bodyEuler.x;
        // Counter-rotates the foam by the hull's pitch and roll so it stays roughly level.
        FoamMesh.localEulerAngles = euler;
    }

    public Vector3 rotDebug;
    void ApplySidewaysFriction()
    {
        Vector3 forwardDir = transform.forward;
        Vector3 velocity = body.velocity;
        // The forward axis is scaled to full speed rather than projected. Velocity (3,0,4) with
        // forward (0,0,1) gives (0,0,5) and sideVel (3,0,-1). At a multiplier of 0.1 the velocity
        // becomes (2.7,0,4.1), turned toward the heading.
        forwardDir = forwardDir.normalized * velocity.magnitude;
        Vector3 sideVel = velocity - forwardDir;

        Debug.DrawRay(transform.position, velocity, Color.blue);
        Debug.DrawRay(transform.position, forwardDir, Color.green);
        Debug.DrawRay(transform.position + velocity, -sideVel, Color.red);

        velocity -= sideVel * SidewaysFrictionMul;

        Debug.DrawRay(transform.position, velocity, Color.red);
        body.velocity = velocity;
    }

    void ApplyRotation()
    {
        float dt = Time.fixedDeltaTime;
        float vel = body.velocity.magnitude;
        // The turn rate in degrees per second grows with speed. At speed 0.1 and RotationSpeed 50
        // it is 5, which is raised to MinRotationSpeed 10.
        float rotSpeed = Mathf.Clamp(vel * RotationSpeed, MinRotationSpeed, MaxRotationSpeed);
        TargetRotation += rudderPos * rotSpeed * dt;

        // Uses the signed shortest difference, so crossing 0/360 does not spin the boat the long
        // way round.
        float angleDelta = Mathf.DeltaAngle(body.rotation.eulerAngles.y, TargetRotation);

        Vector3 error = new Vector3(0, angleDelta, 0);
        Vector3 toTargetForce = RotationPid.GetOutput(error, dt);

        // The second controller damps yaw spin by driving angular velocity toward zero.
        Vector3 vError = new Vector3(0, -body.angularVelocity.y, 0);
        Vector3 velocityForce = RotationVelocityPid.GetOutput(vError, dt);

        toTargetForce += velocityForce;

        if(toTargetForce.sqrMagnitude > MaxTorqueForce * MaxTorqueForce)
        {
            toTargetForce = toTargetForce.normalized * MaxTorqueForce;
        }

        // Torque fades with tilt and is zero once the boat is on its side or upside down.
        toTargetForce *= Mathf.Clamp01(transform.up.y);

        rotDebug = toTargetForce;
        body.AddTorque(toTargetForce, ForceMode.Acceleration);
    }

    void FixedUpdate()
    {
        if(DisableForces)
        {
            return;
        }

        body.AddForce(transform.forward * BaseForwardForce, ForceMode.Force);

        Vector3 vel = body.velocity;
        // Quadratic drag applied straight to velocity. At speed 10, DragMul 0.05 and a 0.02 step,
        // it removes 0.1.
        Vector3 drag = vel.normalized * vel.sqrMagnitude;
        body.velocity -= drag * DragMul * Time.fixedDeltaTime;

        ApplyRotation();
        ApplySidewaysFriction();
    }

    public void AddForceFromSail(Vector3 sailCenterPos, Vector3 force)
    {
        if(DisableForces)
        {
            return;
        }
        // The world-space height of the force point shrinks with tilt and reaches zero when the
        // boat is capsized.
        sailCenterPos.y *= Mathf.Clamp01(transform.up.y);
        body.AddForceAtPosition(force * SailForceMul, sailCenterPos, ForceMode.Force);

        Debug.DrawRay(sailCenterPos, force * 3, Color.yellow);
    }

    void OnDrawGizmosSelected()
    {
        if(body == null)
        {
            // In the editor Awake may not have run, so the body is fetched here.
            body = GetComponent<Rigidbody>();
        }

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.TransformPoint(body.centerOfMass), 0.1f);
        Gizmos.DrawSphere(transform.TransformPoint(CenterOfMass), 0.1f);

        Debug.DrawLine(transform.position, transform.TransformPoint(body.centerOfMass));
    }
}
