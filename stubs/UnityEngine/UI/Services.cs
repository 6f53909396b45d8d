// Stand-ins for Unity's services: Analytics (events are logged), RemoteSettings (there is no remote server: Updated is
// raised once, on the frame after the first subscription, with no remote values, so the getters give the defaults
// passed), Advertisements (no ad network: Show logs the placement and answers Finished, or the stand-in-only Answer, on the
// next frame) and the Assertions namespace.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>Logs the event; an event without a name is refused, as Unity does.</summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return;
            var data = string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Analytics.CustomEvent " + customEventName + " {" + data + "}");
        }
    }
}

namespace UnityEngine
{
    public static class RemoteSettings
    {
        static Action updated;
        static bool fetching;
        static RemoteSettings() { Host.Resetting += () => { updated = null; fetching = false; }; }

        /// <summary>The first subscription starts the fetch, which ends on the next frame without remote values.</summary>
        public static event Action Updated
        {
            add
            {
                updated += value;
                if (fetching) return;
                fetching = true;
                Host.Schedule(() => updated?.Invoke());
            }
            remove => updated -= value;
        }

        // No remote value ever arrives, so each key reads as absent.
        public static bool GetBool(string key, bool defaultValue) => defaultValue;
        public static int GetInt(string key, int defaultValue) => defaultValue;
        public static float GetFloat(string key, float defaultValue) => defaultValue;
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Skipped = 1, Finished = 2 }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Stand-in only: what every ad answers (Finished; a test may set another).</summary>
        public static ShowResult Answer = ShowResult.Finished;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement.Show " + placementId);
            var answer = Answer;
            Host.Schedule(() => showOptions?.resultCallback?.Invoke(answer));
        }
    }
}

namespace UnityEngine.Assertions
{
    // A script imports the namespace but calls none of it.
    public static class Assert { }
}
