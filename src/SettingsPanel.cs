/*
 * Hides the purchase reload button, and marks saved data dirty whenever the ghosts toggle changes,
 * whatever its new value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour {

	public Toggle GhostsToggle;
	public Button ReloadPurchasesBtn;

	void Start () {
		GhostsToggle.onValueChanged.AddListener (OnToggle);
		ReloadPurchasesBtn.gameObject.SetActive (false);
	}

	void OnToggle (bool value) {
		Dependencies.Get <Persistent> ().Dirty = true;
	}

}
