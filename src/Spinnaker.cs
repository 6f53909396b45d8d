/*
 * Drives a downwind sail. Update swings it toward the wind within ±SailMaxAngle and reshapes two
 * joints for hoist height and billow. FixedUpdate pushes the parent SailBoat along the relative
 * wind. SailPos is set from outside and scales both the shape and the force.
 */
using UnityEngine;

public class Spinnaker : MonoBehaviour
{
    [Space]
    public Transform TopJoint;
    public Transform MidJoint;
    public float SailSize = 1;

    public float SailMaxAngle = 45;
    public float SailRotationSpeed = 180;
    [Space, Range(0f, 1f)]
    public float BoatVelocitySubtractMul = 0.9f;

    public Vector3 Force { get; private set; }
    public Vector3 ForcePosOffset = new Vector3(0, 1, 0);

    public float SailPos {get;set;}

    float sailProgress;
    

    Vector3 topJointOrgPos, midJointOrgPos;

    void Awake()
    {
        // Captured once, so Update scales from the rest pose each frame instead of compounding.
        topJointOrgPos = TopJoint.localPosition;
        midJointOrgPos = MidJoint.localPosition;
    }

    WindManager windManager;
    SailBoat sailBoat;

    void Start()
    {
        windManager = Dependencies.Get<WindManager>(false);
        sailBoat = GetComponentInParent<SailBoat>();
    }

    float lastAngle;
    void Update()
    {
        Vector3 windDirection = windManager.WindDirection;
        windDirection = sailBoat.transform.InverseTransformDirection(windDirection);
        // The offset is half a turn from the one Sail uses.
        float angle = Mathf.Atan2(-windDirection.z, windDirection.x) + Mathf.PI / 2f;
        if (angle < -Mathf.PI)
        {
            angle += Mathf.PI * 2;
        }
        if (angle > Mathf.PI)
        {
            angle -= Mathf.PI * 2;
        }


        // Unlike Sail, the cap is fixed and not scaled by SailPos.
        float targetAngle = SailMaxAngle;
        float realAngle = Mathf.Clamp(angle * Mathf.Rad2Deg, -targetAngle, targetAngle);
        realAngle = Mathf.MoveTowards(lastAngle, realAngle, SailRotationSpeed * Time.deltaTime);
        transform.localEulerAngles = new Vector3(0, realAngle, 0);
        lastAngle = realAngle;

        float sailPos = SailPos;

        Vector3 localPos;
        float time = Time.time;
        

        float forwardSign = Vector3.Dot(windManager.WindDirection, transform.forward);
        // Billow blends from a flutter toward forwardSign, fully once the wind runs along the
        // sail's forward axis. The result is scaled by SailPos and kept within [0.1, 1].
        float midJointSin = Mathf.Lerp(0.5f + Mathf.Sin(time * 15) * 0.25f, forwardSign, Mathf.Clamp01(forwardSign));
        localPos = midJointOrgPos;
        localPos.y *= sailPos;
        midJointSin *= sailPos;
        midJointSin = Mathf.Clamp(midJointSin, 0.1f, 1);
        MidJoint.localPosition = localPos + new Vector3(0, (forwardSign - 1) * 0.25f, midJointSin);

        midJointSin = Mathf.Lerp(Mathf.Sin(time * 10) * 0.5f, forwardSign, Mathf.Abs(forwardSign));
        midJointSin *= sailPos;
        MidJoint.localScale = new Vector3(Mathf.Clamp(midJointSin, 0.15f, 1), 1, 1);

        float topJointScale = Mathf.Lerp(Mathf.Sin(time * 12) * 0.5f, forwardSign, Mathf.Abs(forwardSign));
        TopJoint.localScale = new Vector3(Mathf.Clamp(topJointScale, 0.15f, 1), 1, 1);

        localPos = topJointOrgPos;
        localPos.y *= sailPos;
        TopJoint.localPosition = localPos;
    }

    void FixedUpdate()
    {
        Vector3 relVelocity = windManager.WindDirection * windManager.WindSpeed - sailBoat.Body.velocity * BoatVelocitySubtractMul;
        Vector3 forwardDir = transform.forward;
        Vector3 toRel = -relVelocity;

        // A following wind boosts the push. A dot of 1 gives 0.9 and a crosswind of 0 gives a
        // magnitude of 0.1. A headwind of -1 is clamped to -0.5, giving 0.5.
        float speedSub = Vector3.Dot(sailBoat.transform.forward, windManager.WindDirection) - 0.1f;
        speedSub = Mathf.Clamp(speedSub, -0.5f, 1);

        toRel *= Mathf.Abs(speedSub);
        toRel *= SailPos;

        // Force is published even when the sail is too low to push.
        Force = toRel;

        if(SailPos < 0.1f)
        {
            return;
        }
        Vector3 forcePos = transform.TransformPoint(ForcePosOffset);

        // The applied force is the relative wind scaled by these factors and by SailSize.
        sailBoat.AddForceFromSail(forcePos, -toRel * SailSize);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.TransformPoint(ForcePosOffset), 0.1f);
    }
}
