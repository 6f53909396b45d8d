/*
 * Loads scenes by name in a coroutine, behind an animated loading screen, and refuses to start a
 * second load while one is running. The screen animates in, the scene loads, garbage is collected,
 * and then the screen animates out and is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class SceneLoader : MonoBehaviour {

	public enum SceneName {
		MainMenu,
		BoatSelection,
		None,
	}

	private LoadingScreen loadingScreen;

	/// <summary>
	/// Set for the whole run of LoadSceneDo, which makes overlapping calls back out with a message.
	/// </summary>
	private bool isLoading;

	void Awake() {
		Dependencies.Set(this);
	}

	public void ReloadScene() {
		string sceneId = SceneManager.GetActiveScene().name;
		LoadScene(sceneId);
	}

	public void LoadScene(SceneName sceneId, bool showLoadingBg = true) {
		// Enum names are used as scene names, so MainMenu loads the scene named "MainMenu".
		LoadScene(sceneId.ToString(), showLoadingBg);
	}

	public void LoadScene(string sceneId, bool showLoadingBg = true) {
		StartCoroutine(LoadSceneDo(sceneId, showLoadingBg));
	}

	private void ShowLoadingScreen() {
		loadingScreen = Dependencies.Get<GenericDialogManager>().OpenLoadingScreen();
	}

	public void HideLoadingScreen() {
		if (loadingScreen != null) {
			Destroy(loadingScreen.gameObject);
		}
	}

	private System.Collections.IEnumerator LoadSceneDo(string sceneId, bool showLoadingBg) {
		if (isLoading) {
			Dependencies.Get<GenericDialogManager>().AddMessage("LoadScene is already in progress");
			yield break;
		}
		isLoading = true;

		// A loading screen that already exists is reused instead of opening another.
		if (loadingScreen == null) {
			ShowLoadingScreen();
		}

		if (!showLoadingBg) {
			loadingScreen.EnableBackground = false;
		}

		var prom = loadingScreen.AnimIn();
		// The promise is polled every frame until the in-animation has finished.
		yield return new WaitUntil(() => prom.IsResolved);

		yield return null;
		yield return null;

		// SceneManager.LoadScene finishes on the next frame, which the following yields wait for
		// before the out-animation starts.
		SceneManager.LoadScene(sceneId);

		System.GC.Collect();

		yield return null;
		yield return null;

		prom = loadingScreen.AnimOut();
		yield return new WaitUntil(() => prom.IsResolved);

		Destroy(loadingScreen.gameObject);

		isLoading = false;
	}
}
