/*
 * Guides tank steering by showing the hand on the side to press and moving a focus point in the
 * background material. It polls every frame until the boat faces the target heading, then resolves
 * the promise.
 */
using System.Collections;
using UnityEngine;
using Promises;
using DG.Tweening;

public class TankSteeringTutorialHelper : MonoBehaviour, ISteeringTutorialHelper {

	public Material Background;

	public GameObject LeftHand;
	public GameObject RightHand;

	[Space]
	public float SteerTargetTolerans = 0.95f;

	public Promise Tutorial (Vector3 targetHeading) {
		Deferred promise = new Deferred ();

		StartCoroutine (TutorialCheck (targetHeading, promise));

		return promise.Promise ();
	}

	IEnumerator TutorialCheck (Vector3 targetHeading, Deferred promise) {
		var boaty = Dependencies.Get<Player> ().SailBoat;

		float targetBoatRotation = (-Mathf.Atan2 (targetHeading.z, targetHeading.x) * Mathf.Rad2Deg) + 90;

		int propId = Shader.PropertyToID ("_FocusPointA");
		Vector4 backgroundVec = Background.GetVector (propId);

		while (true) {
			yield return null;

			var boatRotation = boaty.TargetRotation;
			var deltaAngle = Mathf.DeltaAngle (boatRotation, targetBoatRotation);

			// When the error is exactly zero, both hands hide and the focus stays at 0.75.
			LeftHand.SetActive (deltaAngle < 0f);
			RightHand.SetActive (deltaAngle > 0f);

			backgroundVec.x = deltaAngle < 0f ? 0.25f : 0.75f;

			Background.SetVector (propId, backgroundVec);

			// The heading is not normalized here, so the tolerance test assumes a unit-length
			// vector.
			if (Vector3.Dot (boaty.transform.forward, targetHeading) > SteerTargetTolerans) {
				promise.Resolve ();
				yield break;
			}
		}
	}

}
