/*
 * Shows each new logged error or exception as a dialog message through GenericDialogManager, for
 * as long as this component is alive. Messages that contain "Achievement" are skipped. A condition
 * and stack trace pair that has already been shown is not shown again.
 */
using System;
using System.Collections.Generic;
using Promises;
using UnityEngine;

public class ExceptionInformer : MonoBehaviour
{
    int queued = 0;
    private List<string> history = new List<string>();

    private void Awake()
    {
        Application.logMessageReceived += onLog;
    }

    private void OnDestroy()
    {
        Application.logMessageReceived -= onLog;
    }

    private void onLog(string condition, string stackTrace, LogType type)
    {
        if ((type == LogType.Exception) || (type == LogType.Error))
        {
            if (condition.Contains("Achievement")) return;
            // history keeps every distinct pair for the component's lifetime, so it grows by one
            // entry for each new error.
            if (history.Contains(condition + stackTrace)) return;
            history.Add(condition + stackTrace);

            string trace = condition + "\n" + stackTrace;

            if (trace.Length > 300)
            {
                trace = trace.Substring(0, 300) + "...";
            }
            int pos = 60;
            for (int i = 0; i < 300; i += pos)
            {
                if (i >= trace.Length) break;
                trace = trace.Insert(i, "\n");
            }

            // The dialog gets each part cut to 100 characters plus "..."; for example, a
            // 150-character condition keeps its first 100 characters.
            if (condition.Length > 100)
            {
                condition = condition.Substring(0, 100) + "...";
            }
            if (stackTrace.Length > 100)
            {
                stackTrace = stackTrace.Substring(0, 100) + "...";
            }

            var promise = Dependencies.Get<GenericDialogManager>().AddMessage(condition + "\n" + stackTrace);
            promise.Done(response => { });
        }
    }
}
