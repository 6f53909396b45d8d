/*
 * Registers itself as a shared service and creates UI popups on the tagged canvas. Message dialogs
 * are queued so only the head of the queue is on screen. Its button resolves the caller's promise
 * with the message, destroys the dialog and opens the next one. The spinner and loading screen
 * helpers keep their own instances.
 */
using System.Collections.Generic;
using fenladex;
using DG.Tweening;
using Promises;
using UnityEngine;
using UnityEngine.UI;

public class GenericDialogManager : MonoBehaviour {
    public GameObject DialogPrefab;
    public GameObject LoadingScreenPrefab;
    public GameObject LoadingSpinnerPrefab;
    public GameObject CoinsGainedPopupPrefab;

    [Space]
    public GameObject FancyTextPrefab;

    private GameObject canvas;
    private GameObject loadingSpinner;
    private List<Dialog> queue = new List<Dialog>();

    public GameObject Canvas {
        get {
            // Looked up again whenever the cached object compares null, such as after it has been
            // destroyed.
            if (canvas == null)
                canvas = GameObject.FindGameObjectWithTag(Tags.Canvas);

            return canvas;
        }
    }

    private void Awake() {
        Dependencies.Set(this);
    }

    public Promise<string> AddMessage(string message) {
        var deferred = new Deferred<string>();

        var dialog = new Dialog {
            Message = message,
            Deferred = deferred
        };
        queue.Add(dialog);

        // A dialog stays at the head of the queue while shown, so it is only opened here when
        // nothing else is waiting or shown.
        if (queue.Count == 1) {
            OpenDialog(dialog);
        }

        return deferred.Promise();
    }

    void OpenDialog(Dialog dialog) {
        var go = Instantiate(DialogPrefab, Canvas.transform, false);

        go.transform.Find("Message").GetComponent<Text>().text = dialog.Message;

        go.GetComponentInChildren<Button>()
            .onClick.AddListener(() => { OnButton(dialog); });
        dialog.GameObj = go;
    }

    public void AddCoinPopup(int added, int newWallet, string customMessage) {
        var go = Instantiate(CoinsGainedPopupPrefab, Canvas.transform, false);

        var c = go.GetComponent<CoinsGainedPopup>();
        c.Coins = added;
        c.CustomMessage = customMessage;
    }

    public LoadingScreen OpenLoadingScreen() {
        var go = Instantiate(LoadingScreenPrefab);
        return go.GetComponent<LoadingScreen>();
    }

    public void ShowLoadingSpinner(bool show) {
        // Repeated calls with the same value do nothing, so at most one spinner exists.
        if (show && loadingSpinner == null) {
            loadingSpinner = Instantiate(LoadingSpinnerPrefab, Canvas.transform, false);
        } else if (!show && loadingSpinner != null) {
            Destroy(loadingSpinner);
            loadingSpinner = null;
        }
    }

    void OnButton(Dialog dialog) {
        dialog.Deferred.Resolve(dialog.Message);
        Destroy(dialog.GameObj);
        if (queue.Contains(dialog)) {
            queue.Remove(dialog);
        }

        // queue[0] is the oldest waiting dialog once the closed one has been removed.
        if (queue.Count > 0) {
            OpenDialog(queue[0]);
        }
    }

    class Dialog {
        public GameObject GameObj;
        public Deferred<string> Deferred;
        public string Message;
    }
}
