/*
 * Turns the wind into a push on the parent SailBoat and animates the sail to match. Each frame
 * Update swings the sail toward the wind, within an angle cap set by the boat's sail position.
 * FixedUpdate then applies the wind component that crosses the sail through
 * SailBoat.AddForceFromSail.
 */
using UnityEngine;

public class Sail : MonoBehaviour
{
    [Space]
    public Transform SailJoint;
    public float SailSize = 1;

    public float SailMaxAngle = 70;
    public float SailRotationSpeed = 180;
    [Range(0f, 1f)]
    public float BoatVelocitySubtractMul = 0.9f;

    public Vector3 Force { get; private set; }
    public Vector3 ForcePosOffset = new Vector3(0, 1, 0);

    public Vector3 RopeOffset = new Vector3(0, 0.5f, 1f);

    WindManager windManager;
    SailBoat sailBoat;

    float targetSailPos;
    public float TargetSailPos
    {
        get => targetSailPos;
        // The floor above zero keeps TargetAngle nonzero, so CurrentSailPos never divides by zero.
        set => targetSailPos = Mathf.Clamp(value, 0.0001f, 1f);
    }
    public float CurrentSailPos => Mathf.Clamp01(Mathf.Abs(lastAngle) / TargetAngle);
    float TargetAngle => TargetSailPos * SailMaxAngle;

    float lastAngle;

    void Start()
    {
        windManager = Dependencies.Get<WindManager>(false);
        sailBoat = GetComponentInParent<SailBoat>();
    }

    void Update()
    {
        Vector3 windDirection = windManager.WindDirection;
        windDirection = sailBoat.transform.InverseTransformDirection(windDirection);
        // The local wind angle is shifted a quarter turn and wrapped into [-π, π]; wind along the
        // boat's +x axis gives -90°.
        float angle = Mathf.Atan2(-windDirection.z, windDirection.x) - Mathf.PI / 2f;
        if(angle < -Mathf.PI)
        {
            angle += Mathf.PI * 2;
        }
        if(angle > Mathf.PI)
        {
            angle -= Mathf.PI * 2;
        }


        float targetAngle = TargetAngle;
        // Clamps to ±TargetAngle, then turns at most SailRotationSpeed degrees per second. For
        // example, TargetSailPos 0.5 with SailMaxAngle 70 allows ±35°.
        float realAngle = Mathf.Clamp(angle * Mathf.Rad2Deg, -targetAngle, targetAngle);
        realAngle = Mathf.MoveTowards(lastAngle, realAngle, SailRotationSpeed * Time.deltaTime);
        transform.localEulerAngles = new Vector3(0, realAngle, 0);
        lastAngle = realAngle;

        float forwardSign = Vector3.Dot(windManager.WindDirection, transform.right);

        Vector3 localPos = SailJoint.localPosition;
        // The lerp factor saturates at |forwardSign| 0.5; below that the sail flutters.
        localPos.z = Mathf.Lerp(Mathf.Sin(Time.time * 15) * 0.2f, forwardSign * -0.5f, Mathf.Abs(forwardSign) * 2f);
        SailJoint.localPosition = localPos;
    }

    void FixedUpdate()
    {
        Vector3 relVelocity = windManager.WindDirection * windManager.WindSpeed - sailBoat.Body.velocity * BoatVelocitySubtractMul;
        Vector3 bouncePlane = transform.right;
        // Reflecting across the sail's right axis and halving the difference leaves minus the
        // wind's component along that axis. Relative wind (2,0,0) with right (1,0,0) gives
        // (-2,0,0), so the boat receives (2,0,0) times SailSize.
        Vector3 toRel = Vector3.Reflect(relVelocity, bouncePlane);
        toRel = (toRel - relVelocity) * 0.5f;
        Force = toRel;

        Vector3 forcePos = transform.TransformPoint(ForcePosOffset);

        Debug.DrawRay(forcePos, -relVelocity, Color.red);
        Debug.DrawRay(forcePos, toRel, Color.blue);

        sailBoat.AddForceFromSail(forcePos, -toRel * SailSize);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.TransformPoint(ForcePosOffset), 0.1f);
        Gizmos.DrawSphere(transform.TransformPoint(RopeOffset), 0.1f);
    }
}
