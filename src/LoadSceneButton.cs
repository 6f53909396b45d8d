/*
 * Makes its Button load a scene when clicked. It checks LoadMenuViaAd first, then
 * ReloadCurrentScene, and only otherwise loads the scene named in SceneName.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using fenladex;

[RequireComponent(typeof(Button))]
public class LoadSceneButton : MonoBehaviour {

    public string SceneName;
    public bool ReloadCurrentScene;
    public bool LoadMenuViaAd;

	void Start () {
        GetComponent<Button>().onClick.AddListener(OnBtn);
	}

    private void OnBtn() {
        if(LoadMenuViaAd) {
            Dependencies.Get<InterstitialHelper>().LoadMenu();
        }
        else if(ReloadCurrentScene) {
            Dependencies.Get<SceneLoader>().ReloadScene();
        }
        else {
            Dependencies.Get<SceneLoader>().LoadScene(SceneName);
        }
    }
}
