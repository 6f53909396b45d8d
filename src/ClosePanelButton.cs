/*
 * A panel's close button: a click destroys Panel, which Menu and Hud notice to bring their own
 * buttons back.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ClosePanelButton : MonoBehaviour {
	public GameObject Panel;

	void Start () {
		GetComponent<Button>().onClick.AddListener(() => Destroy(Panel));
	}
}
