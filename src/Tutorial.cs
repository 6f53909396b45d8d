/*
 * Steps through a fixed array of frames, showing only the current one with its localized text;
 * frame scripts call Next to advance. Players who have the large boat unlocked and are not
 * replaying start at frame 5, skipping the basic frames. The Next button counts a completion; it
 * loads boat selection the first time the large boat becomes available, and otherwise the main
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Tutorial : MonoBehaviour {
	public Text Text;
	public Button NextBtn;

	[Space]
	public TutorialFrame[] Frames;

	int currentFrame;

	int BasicTutorialFrames = 5;
	
	[System.Serializable]
	public class TutorialFrame {
		public GameObject Frame;
		public string Text;
		public bool IsSteering;
		public bool SkipIfLargeUnlocked;
		public bool ShowBtn;
	}

	void Start () {
		var pers = Dependencies.Get <Persistent> ();
		NextBtn.onClick.AddListener (
														() => {
															// Computed before the flag is set below, so boat
															// selection opens only once.
															bool unlockBigBoatInOptions = pers.LargeBoatUnlocked && !pers.SavedData.HasUnlockedLargeBoat;
															pers.SavedData.TutorialCompleteCount++;
															if (unlockBigBoatInOptions) {
																pers.SavedData.HasUnlockedLargeBoat = true;
																Dependencies.Get <SceneLoader> ().LoadScene (SceneLoader.SceneName.BoatSelection, true);
															} else {
																Dependencies.Get <SceneLoader> ().LoadScene (SceneLoader.SceneName.MainMenu, true);
															}
															pers.Dirty = true;
														} );

		if (pers.LargeBoatUnlocked && !pers.ReplayingTutorial) {
			ActiveFrame (BasicTutorialFrames);
		} else {
			ActiveFrame (0);
		}

	}

	void ActiveFrame (int active) {

		currentFrame = active;

		for (int i = 0; i < Frames.Length; ++i) {
			Frames[i].Frame.SetActive (i == active);
		}

		TutorialFrame activeFrame = Frames[currentFrame];

		bool steerTank = Dependencies.Get <Persistent> ().SavedData.Settings.UseTankSteer;
		string textToSet = activeFrame.Text;
		if (activeFrame.IsSteering && steerTank) {
			// Steering frames use a separate localization key when tank steering is on.
			textToSet += "_tank";
		}
		
		Text.text = Localization.Get (textToSet);
		Text.GetComponent <fenladex.gui.Anim> ().StartAnim (fenladex.gui.Anim.InOut.In);
		NextBtn.gameObject.SetActive (activeFrame.ShowBtn);

		if (activeFrame.ShowBtn) {
			Persistent persistent = Dependencies.Get <Persistent> ();
			// Coins are granted only before the first completion, because the button handler
			// increments this count.
			bool addReward = persistent.SavedData.TutorialCompleteCount == 0;
			if(addReward)
				persistent.AddCoins(GameConfig.CoinPrizeForTutorial);
		}
	}

	public void Next () {

		if (currentFrame == Frames.Length - 1) {
			gameObject.SetActive (false);
		} else {
			TutorialFrame nextFrame = Frames [currentFrame + 1];
			// Advancing one extra skips the flagged frame: from frame 2, a flagged frame 3 is
			// skipped and frame 4 is shown.
			if (nextFrame.SkipIfLargeUnlocked && Dependencies.Get <Persistent> ().LargeBoatUnlocked) {
				++currentFrame;
			}
			ActiveFrame (currentFrame + 1);
		}
	}
}
