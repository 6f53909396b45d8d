/*
 * Once the player is ready, this refreshes a text label twice a second with the saved best time
 * for the current level, the track stopwatch and the player's place. It clears the label when the
 * track reference stops comparing non-null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugText : MonoBehaviour {
    public Text TimeText;
    private IEnumerator Start() {
        yield return new WaitUntil(() => Dependencies.Get<Game>().IsPlayerReady);

        var body = Dependencies.Get<Player>().SailBoat.Body;
        var racer = Dependencies.Get<Player>().GetComponent<TrackRacer>();
        var saved = Dependencies.Get<Persistent>().SavedData;
        string id = Dependencies.Get<LevelManager>().CurrentLevel.Id;

        // -1 is printed as the best time when no result is saved for this level.
        float priorTime = -1;
        var prior = saved.GetResult(id);
        if (prior != null) {
            priorTime = prior.Time;
        }

        var track = Dependencies.Get<Track>();

        while (track != null) {
            var placement = track.GetRacerPlacement(racer);

            TimeText.text = $"Best: {priorTime:F1}\n" +
                            $"Time: {track.StopWatch.TimeSinceStartFloat:F1}\n" +
                            $" #{placement + 1}";

            yield return new WaitForSeconds(0.5f);
        }

        TimeText.text = string.Empty;
    }
}
