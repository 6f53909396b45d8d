/*
 * A checkpoint marker. ChangePos moves it, turns it toward the checkpoint after it, and shows its
 * finish look only for the final one.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {
	public GameObject FinishLook;

	public void ChangePos (Vector3 pos, Vector3 next, bool isFinal) {
		transform.position = pos;
		Vector3 toNext = next - pos;
		toNext.y = 0;
		if (toNext != Vector3.zero) {
			transform.rotation = Quaternion.LookRotation(toNext);
		}
		FinishLook.SetActive(isFinal);
	}
}
