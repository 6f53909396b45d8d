/*
 * Spawns the tutorial beside this object only before any level has been completed; otherwise it
 * resets Time.timeScale to 1 and deactivates itself.
 */
using UnityEngine;

public class TutorialInstantiator : MonoBehaviour {

	public GameObject TutorialPrefab;

	void Start () {

		bool showTutorial = Dependencies.Get <Persistent> ().LevelCompleteCount == 0;

		if (showTutorial) {
			Instantiate (TutorialPrefab, transform.parent, false);
		} else {
			Time.timeScale = 1f;
			gameObject.SetActive (false);
		}
	}

}
