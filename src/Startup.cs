/*
 * Sets up DOTween once, with tweens running on unscaled time. It caps the frame rate at 60. At
 * start, and again whenever the app regains focus or resumes, it recomputes which screen
 * orientations may autorotate, so landscape follows the result of
 * AndroidRotationLockUtil.AllowAutorotation. It keeps its (global) object across scene loads and,
 * once started, leaves the boot scene for MainMenu through SceneLoader.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;


public class Startup : MonoBehaviour {

	void Awake () {
		DontDestroyOnLoad(gameObject);
		DOTween.Init();
		// Tweens ignore Time.timeScale, so fades keep running while game time is slowed or
		// stopped.
		DOTween.defaultTimeScaleIndependent = true;
	}

	void Start () {
		Application.targetFrameRate = 60;

		Debug.Log("Startup");

		CheckRotationLock();

		Dependencies.Get<SceneLoader>().LoadScene(SceneLoader.SceneName.MainMenu);
	}

	private void OnApplicationFocus(bool hasFocus)
	{
		if (hasFocus){
			CheckRotationLock();
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus){
			CheckRotationLock();
		}
	}

	private void CheckRotationLock() {
		bool allowLandscapeRotation = AndroidRotationLockUtil.AllowAutorotation();

		// Both portrait orientations are always allowed.
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = true;

		// Only allow landscape autorotation if the user hasn't locked rotation
		Screen.autorotateToLandscapeLeft = allowLandscapeRotation;
		Screen.autorotateToLandscapeRight = allowLandscapeRotation;
	}
}
