/*
 * Drives the main menu. On start it gathers the active buttons, wires each one to a single click
 * handler, and initializes the social, tutorial and ghost state. A click either opens a sub panel
 * as a child of the menu, or hides the buttons and loads a scene after a short delay. Buttons
 * ignore clicks while hidden. Update notices when an opened sub panel has been destroyed and
 * brings the buttons back, and Escape quits only when no sub panel exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using fenladex.gui;

public class Menu : MonoBehaviour {

	[Header("Button refs")]
	public Button LevelSelectBtn;
	public Button FreeRoamBtn;
	public Button TutorialBtn;
	public Button AchievementsBtn;
	public Button SettingsBtn;
	public Button BoatSelectionBtn;
	public Button MoreGamesBtn;
	public Button AboutBtn;
	public Button SocialBtn;

	[Header("Prefabs")]
	public GameObject LevelSelectionPanel;
	public GameObject AboutPanel;
	public GameObject AchievementsPanel;
	public GameObject SettingsPanel;
	public GameObject VehiclesPanel;

	[Header("Other")]
	public List<Anim> HideObjects;
	public Sprite GooglePlayServicesSprite;

	/// <summary>
	/// Holds only the buttons actually shown; inactive or unassigned ones are dropped in Start, so
	/// HideBtns never touches them.
	/// </summary>
	List<Button> menuBtns;
	GameObject subPanel;
	/// <summary>
	/// Set when a panel opens, so Update can tell a closed panel apart from one that was never
	/// opened.
	/// </summary>
	bool subPanelWasOpen;

	bool btnsEnabled;

	void Awake () {
	}

	void Start () {
		btnsEnabled = true;

		Time.timeScale = 1f;

		menuBtns = new List<Button> {LevelSelectBtn, FreeRoamBtn, TutorialBtn, SettingsBtn, BoatSelectionBtn, AchievementsBtn, MoreGamesBtn, AboutBtn, SocialBtn};
		
		SocialBtn.image.sprite = GooglePlayServicesSprite;

		// Walks backward so that RemoveAt does not shift the entries still to be visited.
		for (int i = menuBtns.Count - 1; i >= 0; --i) {

			Button tmp = menuBtns[i];

			if (tmp == null || !tmp.gameObject.activeSelf) {

				menuBtns.RemoveAt(i);

			} else {
				Button btnRef = tmp;
				tmp.onClick.AddListener(() => OnButton (btnRef));
			}
		}

		Dependencies.Get<SocialWrapper> ().Init ();

		Dependencies.Get<Persistent>().ReplayingTutorial = false;

		Dependencies.Get<Persistent>().MaybeTriggerDailyLoginReward();

		GhostManager.ReuseLastGhostData = false;

	}

	/// <summary>
	/// The half-second wait lets the hide animations started by HideBtns run first. With
	/// SceneName.None, index 0 is loaded directly through LevelManager, while any other index goes
	/// through InterstitialHelper; any other scene value loads the boat selection scene.
	/// </summary>
	IEnumerator OpenNewSceneDelayed (SceneLoader.SceneName scene, int levelIndex) {

		yield return new WaitForSeconds (0.5f);

		if (scene == SceneLoader.SceneName.None) {
			if (levelIndex == 0) {
				Dependencies.Get<LevelManager> ().LoadLevelByIndex (levelIndex);
			} else {
				Dependencies.Get<InterstitialHelper> ().LoadLevel (levelIndex);
			}
		} else {
			Dependencies.Get<SceneLoader> ().LoadScene (SceneLoader.SceneName.BoatSelection, true);
		}

	}

	void OnButton (Button btn) {

		// Clicks are ignored while the buttons are hidden, so a scene load or panel cannot be
		// started twice.
		if (!btnsEnabled) {
			return;
		}

		if (btn == LevelSelectBtn) {

			OpenSubPanel (LevelSelectionPanel);

		} else if (btn == FreeRoamBtn) {

			HideBtns (true);
			StartCoroutine (OpenNewSceneDelayed (SceneLoader.SceneName.None, 1));

		} else if (btn == TutorialBtn) {
			Dependencies.Get<Persistent> ().ReplayingTutorial = true;

			HideBtns (true);
			StartCoroutine (OpenNewSceneDelayed (SceneLoader.SceneName.None, 0));

		} else if (btn == SettingsBtn) {

			OpenSubPanel (SettingsPanel);

		} else if (btn == BoatSelectionBtn) {

			HideBtns (true);
			StartCoroutine (OpenNewSceneDelayed (SceneLoader.SceneName.BoatSelection, -1));

		} else if (btn == AboutBtn) {

			OpenSubPanel (AboutPanel);

		} else if (btn == AchievementsBtn) {

			OpenSubPanel (AchievementsPanel);

		} else if (btn == MoreGamesBtn) {

			string url = "http://studiogames.example";
			if (Application.platform == RuntimePlatform.Android) {
				url = "http://play.google.com/store/search?q=pub:Sample Studio";
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				url = "http://appstore.com/samplestudio";
			}

			Application.OpenURL(url);

		} else if (btn == SocialBtn) {
			if(!Social.localUser.authenticated)
			{
				Dependencies.Get<SocialWrapper>().Authenticate();
			}
			else
			{
				Social.ShowAchievementsUI();
            }
		}
	}

	/// <summary>
	/// Only one sub panel exists at a time; an existing one is destroyed before the new prefab is
	/// instantiated under this transform.
	/// </summary>
	GameObject OpenSubPanel (GameObject prefab) {
		if (subPanel != null) {
			Destroy (subPanel);
		}

		subPanel = Instantiate (prefab, transform, false);

		subPanelWasOpen = true;

		HideBtns (true);

		return subPanel;
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape) && subPanel == null) {
			Application.Quit ();
		}

		if (subPanelWasOpen && subPanel == null) {
			subPanelWasOpen = false;
			HideBtns (false);
		}
	}

	void HideBtns (bool hide) {

		btnsEnabled = !hide;

		foreach (Button btn in menuBtns) {
			if (btn == null) {
				continue;
			}

			btn.gameObject.SetActive (true);
			btn.GetComponent <Anim> ().StartAnim (hide ? Anim.InOut.Out : Anim.InOut.In);
		}

		foreach (Anim anim in HideObjects) {
			anim.StartAnim (hide ? Anim.InOut.Out : Anim.InOut.In);
		}

	}
}
