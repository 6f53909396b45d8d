/*
 * Fills the level-complete panel: it plays a sound, wires the buttons, draws an animated results
 * table, shows winner and unlock banners, then awards coins for the player's placement. Waits use
 * real time, which keeps them running if the time scale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using fenladex;
using fenladex.gui;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelCompletePanel : MonoBehaviour {
    public Color LocalUserColor;
    public Button MenuBtn;
    public Button NextLevelBtn;
    public Button NewUnlockBtn;
    public Transform TableContainer;
    public GameObject TableTextPrefab;

    // Use this for initialization
    private IEnumerator Start() {
        Dependencies.Get<AudioPlayer>().Play(AudioMap.ID.LevelComplete);

        var pers = Dependencies.Get<Persistent>();
        // A new unlock is when the large boat counts as unlocked but the saved flag is not yet
        // set. In that case only the unlock button shows, and it loads level index 0.
        bool newUnlock = pers.LargeBoatUnlocked && !pers.SavedData.HasUnlockedLargeBoat;
        if (newUnlock) {
            NextLevelBtn.gameObject.SetActive(false);
            MenuBtn.gameObject.SetActive(false);
            NewUnlockBtn.onClick.AddListener(() => {
                Dependencies.Get<LevelManager>().LoadLevelByIndex(0);
            });
        } else {
            NewUnlockBtn.gameObject.SetActive(false);
            var levelM = Dependencies.Get<LevelManager>();
            int index = levelM.CurrentLevelIndex + 1;
            // The next-level button hides on the last level, and the listener captures the
            // computed index.
            NextLevelBtn.gameObject.SetActive(index < levelM.LevelCount);
            NextLevelBtn.onClick.AddListener(() => { Dependencies.Get<InterstitialHelper>().LoadLevel(index); });
            MenuBtn.onClick.AddListener(() => { Dependencies.Get<InterstitialHelper>().LoadMenu(); });
        }

        var table = new TableHelper();
        float[] columnWidths = { 20, 170, 90 };
        TextAnchor[] columnAlignments = { TextAnchor.MiddleLeft, TextAnchor.MiddleLeft, TextAnchor.MiddleRight };
        var racers = Dependencies.Get<Track>().TrackRacers;
        // Indexed [column, row]: rank, user id and time, so row 0 reads 1., an id and a time such
        // as 42.5s. Rows follow the TrackRacers order, which also sets the shown rank.
        string[,] texts = new string[3, racers.Length];
        // Stays -1 if no racer is the player. Then no row is highlighted and -1 is passed for the
        // coin prize.
        int localUserIndex = -1;
        for (int i = 0; i < racers.Length; i++) {
            texts[0, i] = (i + 1) + ".";
            texts[1, i] = racers[i].UserId;
            texts[2, i] = racers[i].TrackTime.ToString("F1") + "s";
            if (racers[i].IsPlayer) {
                localUserIndex = i;
            }
        }

        yield return null;

        var rows = table.DrawTable(columnWidths, 40f, columnAlignments, texts, TableTextPrefab, TableContainer, new Vector2(-140f, 55f));

        for (int i = 0; i < rows.Count; i++) {
            if (i == localUserIndex) {
                // Find texts
                var rowTexts = rows[i].gameObject.GetComponentsInChildren<Text>();
                foreach (var text in rowTexts) {
                    text.color = LocalUserColor;
                }
            }

            var anim = rows[i].gameObject.AddComponent<SlideInOut>();
            anim.SlideAxis = SlideInOut.Axis.Horizontal;
            anim.From = 600;
            anim.Duration = 0.25f;
            // Rows slide in one after another: row 2 starts after 1 second.
            anim.Delay = i * 0.5f;
            anim.EaseIn = Ease.OutCubic;
            anim.StartAnim(Anim.InOut.In);
        }

        yield return new WaitForSecondsRealtime(1.5f);

        // Row 0 is first place, so the winner banner only appears when the player is in the top
        // row.
        if (localUserIndex == 0) {
            var go = Instantiate(Dependencies.Get<GenericDialogManager>().FancyTextPrefab, transform, false);
            go.GetComponent<TextEffectAnimator>().OverrideText = Localization.Get("winner");

            yield return new WaitForSecondsRealtime(2);
        }

        if (newUnlock) {
            var go = Instantiate(Dependencies.Get<GenericDialogManager>().FancyTextPrefab, transform, false);
            go.GetComponent<TextEffectAnimator>().OverrideText = Localization.Get("new_boatclass_unlocked");

            yield return new WaitForSecondsRealtime(2);
        }

        int coinGain = GameConfig.CoinPrizeForPlacement(localUserIndex);

        pers.AddCoins(coinGain);
    }
}
