/*
 * Loads levels and the menu, showing an interstitial ad before a load once enough loads have been
 * tried since the last ad (MinAttempts), enough time has passed (AdInterval seconds) and the
 * player has completed enough levels (MinLevelsCompleteCount). TrackingWrapper overwrites these
 * from remote settings. ShowRewarded shows a rewarded ad and resolves with its result.
 */
using System;
using Promises;
using UnityEngine;
using UnityEngine.Advertisements;

public class InterstitialHelper : MonoBehaviour {
	public static int MinAttempts = 3;
	public static float AdInterval = 180;
	public static int MinLevelsCompleteCount = 2;

	int attempts;
	float lastAdTime;

	void Awake () {
		Dependencies.Set(this);
	}

	public void LoadLevel (int index) {
		Load(() => Dependencies.Get<LevelManager>().LoadLevelByIndex(index));
	}

	public void LoadLevel (string id) {
		Load(() => Dependencies.Get<LevelManager>().LoadLevel(id));
	}

	public void LoadMenu () {
		Load(() => Dependencies.Get<SceneLoader>().LoadScene(SceneLoader.SceneName.MainMenu));
	}

	public Promise<ShowResult> ShowRewarded () {
		var def = new Deferred<ShowResult>();
		Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = result => def.Resolve(result) });
		return def.Promise();
	}

	void Load (Action load) {
		attempts++;
		bool showAd = attempts >= MinAttempts
			&& Time.realtimeSinceStartup - lastAdTime >= AdInterval
			&& Dependencies.Get<Persistent>().LevelCompleteCount >= MinLevelsCompleteCount;
		if (!showAd) {
			load();
			return;
		}

		attempts = 0;
		lastAdTime = Time.realtimeSinceStartup;
		Advertisement.Show("video", new ShowOptions { resultCallback = result => load() });
	}
}
