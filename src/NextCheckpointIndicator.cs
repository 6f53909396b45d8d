/*
 * In race levels, this adds a direction marker once the player is ready and points it at the
 * player's next checkpoint each frame. The marker blinks when the checkpoint lies behind the
 * player and is hidden when the level completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NextCheckpointIndicator : MonoBehaviour, IMeventListener<Mevent> {
    public float BehindFlashSpeed = 5;

    private DirectionIndicators indi;
    private DirectionIndicators.PositionData posData;
    private TrackRacer playerRacer;
    private Image posImage;

    private IEnumerator Start() {
        if (!Dependencies.Get<LevelManager>().CurrentLevel.IsRace) {
            yield break;
        }

        yield return new WaitUntil(() => Dependencies.Get<Game>().IsPlayerReady);

        playerRacer = Dependencies.Get<Player>().GetComponent<TrackRacer>();

        var indi = GetComponent<DirectionIndicators>();
        // No transform is passed, so the marker follows WorldPos, which Update writes.
        posData = indi.AddIndicator(null);

        posImage = posData.DirectionIndicator.GetComponentInChildren<Image>();

        
        MeventDispatcher<Mevent>.Instance.AddListener(this);
    }

    private void OnDestroy() {
        MeventDispatcher<Mevent>.Instance.RemoveListener(this);
    }

    private void Update() {
        if (playerRacer == null) {
            return;
        }

        posData.WorldPos = playerRacer.NextCheckpoint;

        // Blink if behind player
        var toNext = (posData.WorldPos - playerRacer.transform.position).normalized;

        // A negative dot product means the checkpoint is more than 90 degrees from the facing
        // direction.
        bool behind = Vector3.Dot(playerRacer.transform.forward, toNext) < 0;
        if (behind) {
            // Visible while the sine is positive: with speed 5 it is on for about 0.63 s of each
            // 1.26 s cycle.
            posImage.enabled = Mathf.Sin(Time.time * BehindFlashSpeed) > 0;
        } else {
            if (!posImage.enabled) {
                posImage.enabled = true;
            }
        }
    }

    public void OnMevent(Mevent mevent) {
        if (mevent.Type == Mevent.MeventType.LevelComplete) {
            posData.DirectionIndicator.gameObject.SetActive(false);
        }
    }
}
