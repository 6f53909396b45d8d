/*
 * Rotates this object about its X axis between Angles.x and Angles.y, following the parent
 * SailBoat's rudder position.
 */
using UnityEngine;

public class RudderIkHelper : MonoBehaviour {

	SailBoat sailboat;

	public Vector2 Angles = new Vector2(-90, -25);
	
	void Start () {
		sailboat = GetComponentInParent<SailBoat>();
	}
	
	// Update is called once per frame
	void Update () {
		// Mathf.Lerp clamps t to 0..1. A RudderPos of 0 gives t = 0.2, so the angle is -90 +
		// 0.2*65 = -77.
		float angle = Mathf.Lerp(Angles.x, Angles.y, -sailboat.RudderPos + 0.2f);
		transform.localEulerAngles = new Vector3(angle,0,0);
	}
}
