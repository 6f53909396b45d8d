/*
 * Advances the parent Tutorial once the spinnaker's state matches SpinnakerUp, counting it as up
 * when its SailPos exceeds 0.9. Steering stays suppressed meanwhile, and nothing runs until the
 * player's boat is found.
 */
using System.Collections;
using UnityEngine;

public class SpinnakerTutorial : MonoBehaviour {

	public bool SpinnakerUp;

	SailBoat boaty;
	float time;
	Spinnaker spinnaker;

	IEnumerator Start () {
		yield return new WaitUntil (() => Dependencies.Get <Game> ().IsPlayerReady);
		boaty = Dependencies.Get <Game> ().PlayerSailBoat;

		spinnaker = boaty.GetComponentInChildren <Spinnaker>();
	}

	void Update () {
		if (boaty == null) {
			return;
		}

		Dependencies.Get <SailBoatTouchController> ().SuppressSteering ();

		time += Time.deltaTime;
		if (time > 0.5f) {
			time -= 0.5f;
		}

		bool up = spinnaker.SailPos > 0.9f;

		if (up == SpinnakerUp) {
			GetComponentInParent <Tutorial> ().Next ();
		}
	}
}
