/*
 * Starts the steering lesson with the tank or radial helper, depending on the saved setting, and
 * advances the parent Tutorial when the helper's promise completes.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Promises;

public class SteeringTutorialInit : MonoBehaviour {

	public GameObject RadialSteeringPrefab;
	public GameObject TankSteeringPrefab;

	public Vector3 TargetHeading = Vector3.right;

	Transform steeringTrans;

	IEnumerator Start () {
		yield return new WaitUntil (() => Dependencies.Get <Game> ().IsPlayerReady);

		bool useTank = Dependencies.Get <Persistent> ().SavedData.Settings.UseTankSteer;
		var go = Instantiate (useTank ? TankSteeringPrefab : RadialSteeringPrefab, transform, false);
		steeringTrans = go.transform;
		var steering = go.GetComponent <ISteeringTutorialHelper> ();

		var prom = steering.Tutorial (TargetHeading);
		prom.Done (() => {
			GetComponentInParent <Tutorial> ().Next ();
		});
	}

	void Update () {
		if (steeringTrans == null) {
			return;
		}

		bool steerVisible = Dependencies.Get <SailBoatTouchController> ().SteerVisible;
		// While the real steering control is visible, the helper is pushed 2000 units aside so the
		// two are not drawn together; sail input is suppressed every frame.
		steeringTrans.localPosition = new Vector3 (steerVisible ? 2000f : 0f, 0f, 0f);
		Dependencies.Get <SailBoatTouchController> ().SuppressSail ();
	}
}
