/*
 * Combines keyboard axes and touch input into rudder and sail settings for the SailBoat on this
 * object, once per frame. Start fetches the touch controller and the saved settings, and shows the
 * spinnaker button only if the boat has a Spinnaker child.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class SailBoatUserController : MonoBehaviour
{
    public float SailPos;
    public float RudderPos;


    const string sailAxis = "Vertical";
    const string steerAxis = "Horizontal";

    SailBoat sailBoat;
    SailBoatTouchController touch;
    Spinnaker spinnaker;
    GameSettings settings;

    public float RudderStrengthMul = 0.02f;


    void Start ()
    {
        settings = Dependencies.Get<Persistent>().SavedData.Settings;

        sailBoat = GetComponent<SailBoat>();

        touch = Dependencies.Get<SailBoatTouchController>();

        spinnaker = sailBoat.GetComponentInChildren<Spinnaker>();
        touch.ShowSpinnakerBtn = spinnaker != null;
    }
	

	void Update ()
    {
        // Steering.

        var steer = Input.GetAxis(steerAxis);

        // The tank direction of -1, 0 or 1 is added on top of the keyboard axis.
        if (settings.UseTankSteer)
        {
            steer += touch.TankSteerDirection;
        }

        if (touch.SteerActive)
        {
            // The dial's steering scales with the angle left to turn. For example, a boat target
            // of 10° and a dial target of 100° give a delta of 90, which adds 1.8 to steer.
            var delta = Mathf.DeltaAngle(sailBoat.TargetRotation, touch.TargetRotation);
            steer += delta * RudderStrengthMul;
        }


        // Sent back so the dial can draw the boat's current heading.
        touch.CurrentBoatRotation = sailBoat.TargetRotation;


        // Sail physics.

        SailPos = touch.SailPos;
        sailBoat.SailPos = SailPos;

        // The rudder moves toward full lock at 5 units per second for each unit of steer, and is
        // clamped to between -1 and 1.
        RudderPos = Mathf.Clamp(RudderPos + steer * 5f * Time.deltaTime, -1f, 1f);
        sailBoat.RudderPos = RudderPos;

        // The decay is applied after the value has been sent to the boat, so it takes effect from
        // the next frame. It is applied per frame, not scaled by time.
        if (Mathf.Abs(steer) < 0.5f)
        {
            RudderPos *= 0.9f;
        }

        if (spinnaker != null)
        {
            var targetPos = touch.SpinnakerActive ? 1f : 0f;
            // Eases the spinnaker toward fully up (1) or down (0), closing the gap at 2 ×
            // deltaTime of its size each frame.
            spinnaker.SailPos += (targetPos - spinnaker.SailPos) * Time.deltaTime * 2;
        }
    }
}
