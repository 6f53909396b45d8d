/*
 * Wraps the platform social API. Init runs once: it activates Play Games as the Social platform
 * and builds a lookup from lowercased achievement type names to platform ids. It then signs in,
 * unless an earlier sign-in was stored as failed. The sign-in result is saved, logged as an event
 * and, on failure, shown as a localized message. Achievement progress is mapped through the lookup
 * and reported only while the user is signed in; exceptions are logged rather than thrown.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Collections.Generic;

public class SocialWrapper : MonoBehaviour {
	private Dictionary<string, string> playAchiIds;

	/// <summary>
	/// Returns DefaultUsername when the user is not signed in, or when reading the user throws.
	/// </summary>
	public string UserName {
		get {
			try {
				if (Social.localUser.authenticated) {
					return Social.localUser.userName;
				}
			}
			catch (Exception e) {
				Debug.LogWarning (e);
			}

			return DefaultUsername;
		}
	}

	public const string DefaultUsername = "-";

	private bool hasInited = false;

	private void Awake() {
		Dependencies.Set(this);
	}

	public void Init() {
		if (hasInited) {
			return;
		}
		hasInited = true;

		var pers = Dependencies.Get<Persistent>().SavedData;

		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance(config);
		// recommended for debugging:
		PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();

		this.playAchiIds = new Dictionary<string, string>(){
			{Achievements.AchievementType.FirstSteps.ToString().ToLower(),			"ACHIEVEMENT_ID_FIRST_STEPS"},
			{Achievements.AchievementType.GoingPlaces.ToString().ToLower(),			"ACHIEVEMENT_ID_GOING_PLACES"},
			{Achievements.AchievementType.MissionAccomplished.ToString().ToLower(),	"ACHIEVEMENT_ID_MISSION_ACCOMPLISHED"},
			{Achievements.AchievementType.FirstPlace.ToString().ToLower(),			"ACHIEVEMENT_ID_FIRST_PLACE"},
		};

		// After a stored Fail, Init no longer signs in by itself, but a later call to Authenticate
		// can still try.
		if (pers.SocialStatus != SavedData.SocialStatusType.Fail) {
			Authenticate();
		}
	}

	public void Authenticate() {
		if (Social.localUser.authenticated == false) {
			Social.localUser.Authenticate(onAuth);
		}
	}

	private void onAuth(bool success) {
		Debug.Log("Social Auth: " + success + ", " + Social.localUser.userName);

		var savedData = Dependencies.Get<Persistent>().SavedData;

		var prevstatus = savedData.SocialStatus;
		if (success == true) {
			savedData.SocialStatus = SavedData.SocialStatusType.Success;
		} else {
			savedData.SocialStatus = SavedData.SocialStatusType.Fail;
		}

		// Saves only when the status changed, so repeated successes cause no extra write.
		if (savedData.SocialStatus != prevstatus) {
			Dependencies.Get<Persistent>().Save();
		}

		Dependencies.Get<TrackingWrapper>().LogEvent("silly", "social_auth", savedData.SocialStatus.ToString(), 1);

		if (!success) {
			// Chooses the service name shown in the failure message: Android gets one name, every
			// other platform gets the other.
			string platformName = Application.platform == RuntimePlatform.Android ? "Play Services" : "Game Center";
			Dependencies.Get<GenericDialogManager>().AddMessage(Localization.Get("failed_social_login", platformName));
		}
	}

	/// <summary>
	/// Reports full progress, which becomes 100 percent.
	/// </summary>
	public void AchievementCompleted(string achievementId) {
		AchievementProgress(achievementId, 1);
	}

	/// <param name="progressPercent">From 0 to 1</param>
	public void AchievementProgress(string achievementId, float progressPercent) {
		// Init must have run first, because playAchiIds is created there.
		string mappedId;
		// Lookup ignores case because the key is lowercased on both sides. An unknown id is
		// reported unchanged after the warning.
		if (playAchiIds.TryGetValue(achievementId.ToLower(), out mappedId)) {
			achievementId = mappedId;
		}
		else {
			Debug.LogWarning("AchievementProgress, did not find achievement " + achievementId);
		}

		try {
			if (Social.localUser.authenticated) {
				// Social expects a percentage from 0 to 100, so 1 becomes 100 and 0.5 becomes 50.
				double perc = progressPercent * 100d;
				Social.ReportProgress(achievementId, perc, success => {
					if (!success) {
						Debug.Log("Achievement reporting failed, success: " + success + "   id:" + achievementId);
					}
				});
			}
		} catch (Exception) {
			Debug.LogWarning("Exception from Social.ReportProgress, " + achievementId);
		}
	}
}
