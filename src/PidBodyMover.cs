/*
 * Steers a rigidbody toward a target horizontal velocity and yaw angle on every physics step,
 * using three PID controllers. The velocity correction is applied as acceleration, with its
 * vertical part removed and its length capped. The yaw error and the negated yaw spin rate feed
 * two further controllers. Their outputs are summed, capped and applied as angular acceleration,
 * so the second controller damps turning. Callers only set TargetVelocity and TargetRotation.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PidBodyMover : MonoBehaviour {

	/// <summary>
	/// The cached rigidbody target.
	/// </summary>
	private Rigidbody body;

	[Space]
	/// <summary>
	/// Speed multiplier for moving to the target velocity.
	/// </summary>
	public float MoveSpeed = 10;
	/// <summary>
	/// Limits the velocity of the rigidbody when moving towards the velocity.
	/// </summary>
	public float MaxVelocityForce = 15;
	
	/// <summary>
	/// Limits the torque applied to the rigibody when turning towards a target angle.
	/// </summary>
	public float MaxTorqueForce = 90;

	[Header("PID Controllers")]
	/// <summary>
	/// The PID strength of velocity correction.
	/// </summary>
	public fenladex.PIDVec3 VelocityPid = new fenladex.PIDVec3(10, 0, .1f);
	/// <summary>
	/// The PID strength of rotation correction.
	/// </summary>
	public fenladex.PIDVec3 RotationPid = new fenladex.PIDVec3(30, 0, .02f);
	/// <summary>
	/// The PID amount of rotation velocity correction.
	/// </summary>
	public fenladex.PIDVec3 RotationVelocityPid = new fenladex.PIDVec3(40, 0, 0.2f);



	/// <summary>
	/// Gets or sets the target rotation.
	/// </summary>
	/// <value>The target rotation.</value>
	public float TargetRotation {get; set;}
	/// <summary>
	/// Gets or sets the target velocity.
	/// </summary>
	/// <value>The target velocity.</value>
	public Vector3 TargetVelocity {get; set;}
	
	void Start () {
		body = GetComponent<Rigidbody>();
	}
	

	void FixedUpdate()
	{
		float deltaTime = Time.fixedDeltaTime;

		//Calculate movement correction based on the target velocity
		Vector3 desiredVelocity = TargetVelocity * MoveSpeed;
		// The error includes vertical velocity, but the output's y part is zeroed next, so this
		// never drives vertical motion.
		Vector3 velocityError = desiredVelocity - body.velocity;
		
		Vector3 velocity = VelocityPid.GetOutput(velocityError, deltaTime);
		velocity.y = 0;
		// Compares squared lengths to avoid a square root; with a cap of 15, an output of length
		// 20 is scaled down to 15 in the same direction.
		if (velocity.sqrMagnitude > MaxVelocityForce * MaxVelocityForce)
			velocity = velocity.normalized * MaxVelocityForce;

		//Apply correction to the rigidbody
		body.AddForce(velocity, ForceMode.Acceleration);

		//Calculate rotation towards target using PID
		float delta = Mathf.DeltaAngle(body.rotation.eulerAngles.y, TargetRotation);
		// DeltaAngle gives the shortest signed difference in degrees, between -180 and 180; from
		// 350 to 10 it is 20.
		Vector3 rotError = new Vector3(0f, delta, 0f);
		Vector3 rotation = RotationPid.GetOutput(rotError, deltaTime);

		//Calculate rotation damper using PID
		Vector3 rotVelocityError = new Vector3(0, -body.angularVelocity.y, 0);
		Vector3 rotationDamper = RotationVelocityPid.GetOutput(rotVelocityError, deltaTime);

		rotation += rotationDamper;
		if (rotation.sqrMagnitude > MaxTorqueForce * MaxTorqueForce)
			rotation = rotation.normalized * MaxTorqueForce;
		
		body.AddTorque(rotation, ForceMode.Acceleration);
	}

}
