/*
 * On click, sets GhostManager to reuse the previous ghost data and then reloads the current scene
 * through SceneLoader.
 */
using UnityEngine;
using UnityEngine.Events;

public class RestartRaceBtn : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            GhostManager.ReuseLastGhostData = true;
            Dependencies.Get<SceneLoader>().ReloadScene();
        });
    }
}
