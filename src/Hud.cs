/*
 * Runs the in-game HUD: the pause and level-complete panels, the zoom button and the race status
 * text. Opening a panel eases time to zero and hides the Hideables animations. Update notices when
 * the panel object is gone, then eases time back, shows the HUD and turns off the music low-pass
 * filter. It listens for game events from Start until OnDestroy.
 */
using System.Collections;
using fenladex;
using fenladex.gui;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Hud : MonoBehaviour, IMeventListener<Mevent> {
    public GameObject LevelCompletePanelPrefab;
    public GameObject PausePanelPrefab;

    [Space]
    public Button PauseBtn;

    public DownButton ZoomBtn;
    public Text TrackStatusText;

    public Anim[] Hideables;

    private GameObject canvas;
    private ChaseCamera chaseCam;

    private Tweener timeTween;

    private GameObject subPanel;
    private bool subPanelWasOpen;

    private bool zoomWasDown;

    public GameObject Canvas {
        get {
            if (canvas == null)
                canvas = GameObject.FindGameObjectWithTag(Tags.Canvas);

            return canvas;
        }
    }

    private IEnumerator Start() {
        var pers = Dependencies.Get<Persistent>();

        MeventDispatcher<Mevent>.Instance.AddListener(this);

        // Pausing is offered only after the tutorial has been completed at least once.
        PauseBtn.gameObject.SetActive(pers.SavedData.TutorialCompleteCount > 0);

        // Add the events
        PauseBtn.onClick.AddListener(() => {
            Dependencies.Get<MusicPlayer>().LowPassFilter = true;
            EaseTimeScale(0f);
            // Set before opening so Update can restore time once the pause panel is destroyed.
            subPanelWasOpen = true;

            // Open sub panel
            subPanel = Instantiate(
                PausePanelPrefab,
                transform.parent, /* attach to canvas */
                false);

            // Hide HUD
            Hide(true);
        });

        chaseCam = Camera.main.GetComponent<ChaseCamera>();

        TrackStatusText.text = string.Empty;

        yield return new WaitUntil(() => Dependencies.Get<Game>().IsPlayerReady);

        // In race levels the status text is refreshed every 0.25 s of scaled time while the track
        // reference compares non-null, so updates stop while the time scale is zero.
        if (Dependencies.Get<LevelManager>().CurrentLevel.IsRace) {
            var racer = Dependencies.Get<Player>().GetComponent<TrackRacer>();
            var saved = pers.SavedData;
            string id = Dependencies.Get<LevelManager>().CurrentLevel.Id;

            float priorTime = -1;
            var prior = saved.GetResult(id);
            if (prior != null) {
                priorTime = prior.Time;
            }

            var track = Dependencies.Get<Track>();

            while (track != null) {
                var placement = track.GetRacerPlacement(racer);

                // A prior time of -1 means no saved result, so the best line is left out.
                // Placement is printed one-based, so 0 becomes #1.
                if (priorTime > 0) {
                    TrackStatusText.text = $"Best: {priorTime:F1}\nTime: {track.StopWatch.TimeSinceStartFloat:F1}\n #{placement + 1}";
                } else {
                    TrackStatusText.text = $"Time: {track.StopWatch.TimeSinceStartFloat:F1}\n #{placement + 1}";
                }

                yield return new WaitForSeconds(0.25f);
            }
        }
    }

    private void Hide(bool hide) {
        foreach (var anim in Hideables) {
            anim.StartAnim(hide ? Anim.InOut.Out : Anim.InOut.In);
        }
    }

    private void OnDestroy() {
        MeventDispatcher<Mevent>.Instance.RemoveListener(this);

        if (timeTween != null)
            timeTween.Kill();
    }

    private void Update() {
        // Reactive HUD
        if (subPanel == null && subPanelWasOpen) {
            EaseTimeScale(1);
            subPanelWasOpen = false;
            Hide(false);
            Dependencies.Get<MusicPlayer>().LowPassFilter = false;
        }

        // Zoom button
        bool zoomIsDown = ZoomBtn.IsDown;
        // Zoom changes only on the press and release edges, not on every frame the button is held.
        if (zoomIsDown && !zoomWasDown) {
            chaseCam.ChangeZoomMode(true, 0.5f);
        } else if (!zoomIsDown && zoomWasDown) {
            chaseCam.ChangeZoomMode(false, 0.5f);
        }

        zoomWasDown = zoomIsDown;
    }

    // Time management
    private void EaseTimeScale(float to) {
        // A running tween is killed first so a pause and a resume cannot drive the time scale
        // against each other.
        if (timeTween != null) {
            timeTween.Kill();
        }

        // Lerp back time
        timeTween = DOTween.To(() => Time.timeScale, x => Time.timeScale = x, to, 0.75f)
            .SetEase(Ease.OutExpo);
    }

    public void OnMevent(Mevent mevent) {
        if (mevent.Type == Mevent.MeventType.LevelStart) {
            var go = Instantiate(Dependencies.Get<GenericDialogManager>().FancyTextPrefab, transform, false);
            go.GetComponentInChildren<TextEffectAnimator>().OverrideText = Localization.Get("race_start");
        }
        else if (mevent.Type == Mevent.MeventType.LevelComplete) {
            // Level completion follows the same path as pause, so the HUD returns if the
            // completion panel is destroyed.
            subPanelWasOpen = true;

            subPanel = Instantiate(
                LevelCompletePanelPrefab,
                Canvas.transform, /* attach to canvas */
                false);

            Hide(true);

            EaseTimeScale(0f);
        }
    }
}
