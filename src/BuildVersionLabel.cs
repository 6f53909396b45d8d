/*
 * Sets the attached UI Text to the app version, followed by a dot and a build number read from a
 * bundled text resource. With ShowExtraInfo on, it also adds a build date and time taken from the
 * assembly version.
 */
using System;
using System.Reflection;
using fenladex;
using UnityEngine;

[RequireComponent(typeof (UnityEngine.UI.Text))]
public class BuildVersionLabel : MonoBehaviour
{
    [ReadOnly] public string Version = "0.1";
    public string Format = "{0}";
    public bool ShowExtraInfo;

    // Use this for initialization
    private void Start()
    {
        Version = Application.version;

        var versionText = Resources.Load<TextAsset>("buildVersion");
        // The buildVersion resource must hold only an integer, because Convert.ToInt32 throws on
        // any other text.
        int buildNumber = Convert.ToInt32(versionText.ToString());

        if (ShowExtraInfo)
        {
            var buildDate = GetBuildTime();
            buildDate = buildDate.ToUniversalTime();
            var date = string.Format("{0}-{1}-{2}", buildDate.Year, buildDate.Month, buildDate.Day);
            GetComponent<UnityEngine.UI.Text>().text = string.Format(Format, Version + "." + buildNumber + " " + date + " " + buildDate.ToShortTimeString());
        }
        else
        {
            GetComponent<UnityEngine.UI.Text>().text = string.Format(Format, Version + "." + buildNumber);
        }
    }

    public static DateTime GetBuildTime()
    {
        var version = Assembly.GetExecutingAssembly().GetName().Version;
        var date = new DateTime(2000, 1, 1, 0, 0, 0);
        // Build is read as days and Revision as two-second units after the fixed base date above;
        // for example, Build 10 and Revision 900 give ten days and 1800 seconds.
        var diff = new TimeSpan(version.Build, 0, 0, version.Revision*2);
        return date.Add(diff);
    }
}
