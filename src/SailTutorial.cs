/*
 * Teaches sail trim. Once the player's boat is ready, it loops a touch icon from the sail's
 * current slider position to SailTarget. Meanwhile, Update keeps steering input suppressed and
 * advances the parent Tutorial when the sail lands within SailTolerance of the target.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class SailTutorial : MonoBehaviour {

	public float SailTarget = 1f;
	public float SailTolerance = 0.1f;

	[Space]
	public GameObject SailTouchIconPrefab;

	SailBoat boaty;
	float targetMin;
	float targetMax;
	ImageStepAnim touchIcon;
	RectTransform rectTrans;

	IEnumerator Start () {
		yield return new WaitUntil (() => Dependencies.Get <Game> ().IsPlayerReady);
		boaty = Dependencies.Get <Game> ().PlayerSailBoat;
		touchIcon = Instantiate (SailTouchIconPrefab, transform, false).GetComponent<ImageStepAnim> ();

		rectTrans = GetComponent<RectTransform> ();

		targetMin = SailTarget - SailTolerance;
		targetMax = SailTarget + SailTolerance;

		float margs = Dependencies.Get <SailBoatTouchController> ().SailSliderMargs;

		while (true) {
			Vector3 from = default (Vector3); 
			// Maps a sail value in 0..1 across the rect width minus the slider margins; with a
			// width of 1000 and margins of 200, 0.2 gives -240 and 1 gives 400.
			from.x = (boaty.SailPos - 0.5f) * (rectTrans.rect.size.x - margs);
			from.y = -rectTrans.rect.size.y * 0.4f;

			Vector3 handTarget = default (Vector3);
			handTarget.x = (SailTarget - 0.5f) * (rectTrans.rect.size.x - margs);
			handTarget.y = -rectTrans.rect.size.y * 0.4f;

			touchIcon.transform.localPosition = from;

			touchIcon.SetFrame (1);
			yield return new WaitForSeconds (0.25f);
			touchIcon.SetFrame (0);

			var tween = touchIcon.transform.DOLocalMove (handTarget, 1.5f).SetEase (Ease.InOutCubic);

			yield return tween.WaitForCompletion ();

			touchIcon.SetFrame (1);
			yield return new WaitForSeconds (0.5f);
		}
	}

	void Update () {

		if (boaty == null) {
			return;
		}

		Dependencies.Get <SailBoatTouchController> ().SuppressSteering ();

		// The bounds are exclusive; the defaults accept values strictly between 0.9 and 1.1.
		if (boaty.SailPos > targetMin && boaty.SailPos < targetMax) {
			GetComponentInParent <Tutorial> ().Next ();
		}
	}
}
