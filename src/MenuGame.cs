/*
 * Runs a decorative boat behind the menu. It registers itself as the Game and spawns a random
 * small boat with its racing and wind flow parts disabled and its sail force reduced. Every three
 * seconds it picks a new heading, which Update steers toward.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuGame : Game {

	public float targetRotation;

	void Awake () {
		Dependencies.Set <Game> (this);
	}

	IEnumerator Start () {

		windVis = Instantiate (WindVisPrefab, transform, false).transform;

		yield return null;

		//Instantiate Boat, get components
		BoatMap boatMap = Dependencies.Get <BoatMap> ();
		GameObject boatFab = boatMap.Get (BoatTypeHelper.GetRandomSmallBoat ());
		GameObject go = Instantiate (boatFab, transform, false);

		go.GetComponent <TrackRacer> ().enabled = false;
		go.GetComponentInChildren <WindFlow> ().gameObject.SetActive (false);
		var sailBoat = go.GetComponent <SailBoat> ();
		sailBoat.SailForceMul *= 0.5f;
		sailBoat.SailPos = 0.5f;
		PlayerSailBoat = sailBoat;
		IsPlayerReady = true;

		targetRotation = 45f;

		sailBoat.transform.position = PlayerSpawn.position;
		sailBoat.transform.rotation = PlayerSpawn.rotation;
		PlayerSpawn.gameObject.SetActive (false);

		windManager = Dependencies.Get <WindManager> ();
		UpdateWind ();

		while (true) {

			yield return new WaitForSeconds (3f);

			float turn = Random.Range (20f, 40f);
			if (Random.value > 0.5) {
				turn = -turn;
			}

			// Example: from 45, a turn of +35 gives 80, and a further +30 gives 110, which is
			// clamped to 90.
			targetRotation += turn;
			targetRotation = Mathf.Clamp (targetRotation, -90f, 90f);

		}
	}

	void Update () {
		if (PlayerSailBoat == null) {
			return;
		}

		float deltaAngle = Mathf.DeltaAngle (PlayerSailBoat.TargetRotation, targetRotation);
		// The rudder saturates at ±0.25 once the error exceeds one degree; an error of 0.4 degrees
		// gives 0.1.
		PlayerSailBoat.RudderPos = Mathf.Clamp (deltaAngle, -1f, 1f) * 0.25f;

		windVis.position = PlayerSailBoat.transform.position;
	}
}
