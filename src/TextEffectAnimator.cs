/*
 * The fancy text that pops up over the screen. OverrideText, set right after Instantiate, replaces
 * its Text's text. It pops in with a scale tween, holds for a moment and destroys its object, all
 * on unscaled time.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TextEffectAnimator : MonoBehaviour {
	const float PopDuration = 0.4f;
	const float HoldDuration = 1.2f;

	public string OverrideText { get; set; }

	IEnumerator Start () {
		if (OverrideText != null) {
			GetComponentInChildren<Text>().text = OverrideText;
		}

		transform.localScale = Vector3.zero;
		yield return transform.DOScale(1f, PopDuration).SetEase(Ease.OutBack).WaitForCompletion();
		yield return new WaitForSecondsRealtime(HoldDuration);

		Destroy(gameObject);
	}
}
