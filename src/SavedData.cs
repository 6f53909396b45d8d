/*
 * Everything kept in the local save: level results keyed by level Id, coins, owned and chosen
 * boats, settings, purchases, achievements and the last daily reward date. Persistent stores it as
 * JSON under a key that includes DataFormatVersion.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class SavedData
{
	// A read-only property: LitJson writes public constants too, and reading one back throws.
	public static int DataFormatVersion => 3;
	public enum SocialStatusType
	{
		Unknown,
		Fail,
		Success,
	}

	public SocialStatusType SocialStatus;

    public Dictionary<string, LevelResult> LevelResults = new Dictionary<string, LevelResult>();
    public int Coins;

	public BoatType SelectedSmallBoat = BoatType.BasicSailBoat;
	public BoatType SelectedLargeBoat = BoatType.LargeSailBoat;
	public List<BoatType> OwnedBoats = new List<BoatType>()
	{
		BoatType.BasicSailBoat,
		BoatType.LargeSailBoat,
	};

    public int TutorialCompleteCount;

    public GameSettings Settings = new GameSettings();
    public List<string> IAPProducts = new List<string>();

    public List<Achievements.AchievementData> AchievementData = new List<Achievements.AchievementData>();

    public bool HasUnlockedLargeBoat;
    public DateTime LastDailyRewardDate;

    /// <summary>
    /// Every call counts a play, but it returns true only for a strictly faster time. For example,
    /// 30 and then 28 returns true, and 28 again returns false.
    /// </summary>
    public bool SaveResult(string levelId, float time)
    {
        if(!LevelResults.ContainsKey(levelId))
        {
            LevelResults[levelId] = new LevelResult();
        }

        LevelResult res = LevelResults[levelId];
        res.Id = levelId;
        res.TimesPlayed++;

        if(time < res.Time)
        {
            res.Time = time;
            return true;
        }
        return false;
    }

    public LevelResult GetResult(string levelId)
    {
	    // Returns null when the level has no result.
	    LevelResults.TryGetValue(levelId, out LevelResult res);
        return res;
    }

    public void AddIAPProduct(ProductId id)
    {
        if(HasProduct(id))
        {
            return;
        }
        IAPProducts.Add(id.ToString());
	}

    public bool HasProduct(ProductId id)
    {
        return IAPProducts.Contains(id.ToString());
    }

    public bool OwnBoat(BoatType boat)
    {
        return OwnedBoats.Contains(boat);
    }

    public void AddBoat(BoatType boat)
    {
        if(OwnBoat(boat))
        {
            return;
        }
        OwnedBoats.Add(boat);
    }

}
