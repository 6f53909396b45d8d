/*
 * A boat's wake: follows BoatBody along the water surface each frame and destroys itself once the
 * body is gone.
 */
using UnityEngine;

public class Wake : MonoBehaviour {
	public Rigidbody BoatBody { get; set; }

	void Update () {
		if (BoatBody == null) {
			Destroy(gameObject);
			return;
		}
		Vector3 pos = BoatBody.position;
		pos.y = 0;
		transform.position = pos;
		transform.rotation = Quaternion.Euler(0, BoatBody.rotation.eulerAngles.y, 0);
	}
}
