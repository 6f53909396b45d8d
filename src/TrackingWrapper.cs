/*
 * Sends each loaded scene's name, and each logged event, both to the fenladex.SimpleGoogleAnalytics
 * component on this object and to Unity Analytics. When RemoteSettings reports an update, it
 * copies the remote values into GameConfig and InterstitialHelper. The Google component is fetched
 * in Awake and its session is started in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class TrackingWrapper : MonoBehaviour {

	/// <summary>
	/// Becomes true once the first remote update has been handled, and is never reset.
	/// </summary>
	public bool HasReceivedRemoteSettings { get; private set; }

	private fenladex.SimpleGoogleAnalytics google;

	void Awake () {
		Dependencies.Set(this);

		google = GetComponent<fenladex.SimpleGoogleAnalytics>();

		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, loadMode) => LogScreen(scene.name);

		RemoteSettings.Updated += HandleRemoteUpdate;
	}

	void Start () {
		google.StartSession();
	}

	private void HandleRemoteUpdate() {
		GameConfig.AllowNamelessPaths = RemoteSettings.GetBool("AllowNamelessPaths", false);
		Debug.Log("HandleRemoteUpdate () AllowNamelessPaths: " + GameConfig.AllowNamelessPaths);

		// The second arguments are the defaults used when a key is absent, for example 3 attempts
		// and 180 seconds.
		InterstitialHelper.MinAttempts = RemoteSettings.GetInt("MinAttemptsBeforeAd", 3);
		InterstitialHelper.AdInterval = RemoteSettings.GetFloat("AdIntervalSeconds", 180);
		InterstitialHelper.MinLevelsCompleteCount = RemoteSettings.GetInt("MinLevelsCompleteCount", 2);

		HasReceivedRemoteSettings = true;
	}

	private void LogScreen(string id) {
		google.TrackScreen(id);
		Analytics.CustomEvent("screen", new Dictionary<string, object>(){
			{ "screenId", id }
		});
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value = 0) {
		google.TrackEvent(eventCategory, eventAction, eventLabel, value);
		Analytics.CustomEvent(eventCategory, new Dictionary<string, object>(){
			{ "eventAction",	eventAction },
			{ "eventLabel",		eventLabel },
			{ "value",			value }
		});
	}
	/// <summary>
	/// Sent with category "achievement", action textKey, label "achieved" and the count as the
	/// value.
	/// </summary>
	public void LogAchievement(string textKey, int timesAchieved) {
		LogEvent("achievement", textKey, "achieved", timesAchieved);
	}
}
