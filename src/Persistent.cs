/*
 * Owns SavedData for the session. Awake loads it from PlayerPrefs JSON, and level-complete events
 * update best times. The save is written after each completion, every 5 seconds while Dirty, and
 * on pause or quit. It also grants coins, including the daily login reward, and shows a popup for
 * each grant.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class Persistent : MonoBehaviour, IMeventListener<Mevent>
{
	public SavedData SavedData { get; private set; }

    void Awake()
    {
        Dependencies.Set<Persistent>(this);
		SavedData = new SavedData();
		// A fresh save starts stamped with today, so a first launch grants no daily reward.
		SavedData.LastDailyRewardDate = System.DateTime.Now;

		string json = PlayerPrefs.GetString("json" + SavedData.DataFormatVersion);
		if (!string.IsNullOrEmpty(json))
		{
			Debug.Log(json, this);
			SavedData data = JsonMapper.ToObject<SavedData>(json);

			if (data != null) 
			{
				foreach (var level in data.LevelResults)
				{
					// Each result's Id is reset to its dictionary key.
					level.Value.Id = level.Key;
				}

				SavedData = data;
			}
		}
    }

    IEnumerator Start()
    {
        MeventDispatcher<Mevent>.Instance.AddListener(this);

        // The loop ends when the object is destroyed.
        while(gameObject)
        {
            if(Dirty)
            {
                Save();
            }
            yield return new WaitForSeconds(5);
        }
    }

    public void MaybeTriggerDailyLoginReward()
    {
		System.DateTime t = System.DateTime.Now;
        // Compares only the day of the year; the stamp is refreshed on every call, whether or not
        // a reward is given.
        if (t.DayOfYear != SavedData.LastDailyRewardDate.DayOfYear)
        {
            AddCoins(GameConfig.CoinPrizeForDailyLogin, Localization.Get("daily_coin_reward"));
        }
        SavedData.LastDailyRewardDate = t;
	}

    public void AddCoins(int coins, string customMessage = null)
    {
        SavedData.Coins += coins;
        Dependencies.Get<GenericDialogManager>(false).AddCoinPopup(coins, SavedData.Coins, customMessage);
    }

    /// <summary>
    /// Other code sets this to request a save at the next 5-second check.
    /// </summary>
    public bool Dirty { private get; set; }

    void OnDestroy()
    {
        MeventDispatcher<Mevent>.Instance.RemoveListener(this);
    }

    public void Save()
    {
        Debug.Log("Saving Persistent");
        PlayerPrefs.SetString("json" + SavedData.DataFormatVersion, JsonMapper.ToJson(SavedData));

        PlayerPrefs.Save();

        Dirty = false;
    }

    public void ClearSavedData()
    {
        // Deletes every PlayerPrefs key, not only the save.
        PlayerPrefs.DeleteAll();
        SavedData = new SavedData();
        Save();
    }

    public void OnMevent(Mevent mevent)
    {
        if(mevent.Type == Mevent.MeventType.LevelComplete)
        {
            string levelId = Dependencies.Get<LevelManager>(false).CurrentLevel.Id;
            float time = mevent.Time;

            // With no saved result, bestTime stays -1, so a first finish raises no NewRecord.
            float bestTime = -1;
            var savedRes = SavedData.GetResult(levelId);
            if(savedRes != null)
            {
                bestTime = savedRes.Time;
            }

            if(bestTime > time)
            {
				// Raised before SaveResult, so the comparison uses the previous best.
				Mevent m = new Mevent(Mevent.MeventType.NewRecord);
                m.Time = mevent.Time;
				MeventDispatcher<Mevent>.Instance.DispatchMevent(m, true);
            }

			bool newRes = SavedData.SaveResult(levelId, time);
            Debug.Log("New level result : " + newRes);
            Save();
        }
    }

    public int LevelCompleteCount => SavedData.LevelResults.Count;

    public bool LargeBoatUnlocked
    {
        get
        {
            // Counts every level with a result, race or not, against LevelManager's unlock index.
            return LevelCompleteCount >= Dependencies.Get<LevelManager>(false).LargeBoatUnlockLevelIndex;
        }
    }

    public bool ReplayingTutorial { get; set; }

    void OnApplicationQuit()
    {
        Save();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Save();
        }
    }
}
