/*
 * Shows a hand demonstrating the radial steering control until the player turns the boat toward a
 * target heading. Tutorial starts two coroutines: TutorialDo loops the demonstration, and
 * TutorialCheck polls the boat every frame. Once the heading is reached, TutorialCheck stops the
 * demonstration and resolves the returned promise.
 */
using UnityEngine;

using DG.Tweening;
using Promises;

public class RadialSteeringTutorialHelper : MonoBehaviour, ISteeringTutorialHelper {

	public SteeringVisuals Steering;
	public Transform HandVisuals;
	public GameObject HandUp;
	public GameObject HandDown;

	[Space]
	public float SteerTargetTolerans = 0.95f;

	[Space]
	public float HandStartDuration = 1f;
	public Vector2 HandStartOffset = new Vector2 (-50f, -25f);

	[Space]
	public float PauseDuration = 0.5f;

	[Space]
	public float HandDragDuration = 1f;
	public float BoatSteerDuration = 3f;
	public float HandDragOffsetMagnitute = 150f;

	Coroutine tutorialCoroutine;

	public Promise Tutorial (Vector3 targetHeading) {

		Steering.Hide (true);

		Deferred promise = new Deferred ();

		tutorialCoroutine = StartCoroutine (TutorialDo (targetHeading));
		StartCoroutine (TutorialCheck (targetHeading, promise));

		return promise.Promise ();
	}

	System.Collections.IEnumerator TutorialCheck (Vector3 targetHeading, Deferred promise) {
		var boaty = Dependencies.Get <Player> ().SailBoat;
		targetHeading.Normalize();
		while (true) {
			yield return null;

			// With the default 0.95, this passes once the boat's forward direction is within about
			// 18 degrees of the normalized heading.
			if (Vector3.Dot (boaty.transform.forward, targetHeading) > SteerTargetTolerans) {
				StopCoroutine (tutorialCoroutine);
				promise.Resolve ();
				yield break;
			}
		}
	}

	System.Collections.IEnumerator TutorialDo (Vector3 targetHeading) {

		var boaty = Dependencies.Get <Player> ().SailBoat;

		while (true) {
			HandUp.SetActive (true);
			HandDown.SetActive (false);
			HandVisuals.localPosition = HandStartOffset;

			var tween = HandVisuals.DOLocalMove (Vector3.zero, HandStartDuration).SetEase (Ease.OutCubic);

			yield return tween.WaitForCompletion ();

			// These waits use real time, so they ignore Time.timeScale.
			yield return new WaitForSecondsRealtime (PauseDuration);

			HandUp.SetActive (false);
			HandDown.SetActive (true);

			Steering.Show (Vector2.zero);
			Steering.CurrentBoatRotation = boaty.TargetRotation;

			yield return new WaitForSecondsRealtime (0.5f);

			Vector2 handPos = Vector2.zero;
			Vector2 targetHandPos = new Vector2 (targetHeading.x, targetHeading.z).normalized * HandDragOffsetMagnitute;

			tween = DOTween.To (() => handPos, x => handPos = x, targetHandPos, HandDragDuration).SetEase (Ease.InOutCubic);

			var boatRotation = boaty.TargetRotation;
			// Converts the heading to a yaw where 0 is +z: heading (1,0,0) gives 90 and (0,0,1)
			// gives 0. DeltaAngle then picks the shorter turn.
			var targetBoatRotation = (-Mathf.Atan2 (targetHeading.z, targetHeading.x) * Mathf.Rad2Deg) + 90;
			var deltaAngle = Mathf.DeltaAngle (boatRotation, targetBoatRotation);

			tween = DOTween.To (() => boatRotation, x => boatRotation = x, boatRotation + deltaAngle, BoatSteerDuration).SetEase (Ease.InOutCubic);

			// The loop follows the boat tween; with the default durations, the hand tween ends
			// earlier and leaves handPos at its target for the rest of the loop.
			while (tween.IsPlaying ()) {
				yield return null;

				Steering.CurrentBoatRotation = boatRotation;
				Steering.Steer (handPos);

				HandVisuals.localPosition = handPos;
			}

			// Hides the control, and the cycle restarts from the hand's start offset.
			Steering.Hide (false);
		}
	}


}
