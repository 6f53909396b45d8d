/*
 * Registers itself as a service, indexes the LevelMap's levels by Id at Awake, and tracks the
 * current level whenever a scene loads. Scenes whose names start with "Level_" are looked up by
 * their full name, so level Ids must match scene names. Levels are loaded by Id through
 * SceneLoader.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    [SerializeField]
    LevelMap LevelMap = null;

    Dictionary<string, fenladex.LevelInfo> levelInfoMap;


    public const int TutorialIndex = 0;
    public const int FreeRoamIndex = 1;

    public int LargeBoatUnlockLevelIndex { get; private set; }

	void Awake()
	{
		Dependencies.Set<LevelManager>(this);

        levelInfoMap = new Dictionary<string, fenladex.LevelInfo>();
        bool foundLargeUnlock = false;
        int raceLevelCount = 0;
        for(int i = 0; i < LevelInfos.Count; i++)
        {
            var l = LevelInfos[i];
            // The index is the list position; a duplicate Id replaces the earlier entry in the
            // map.
            l.LevelIndex = i;
            levelInfoMap[l.Id] = l;

            // The unlock index counts race levels before the first Large level. For example,
            // non-race, race, race, Large gives 2; with no Large level it stays 0.
            if(l.Category == BoatCategory.Large && !foundLargeUnlock)
            {
                LargeBoatUnlockLevelIndex = raceLevelCount;
                foundLargeUnlock = true;
            }
            if(l.IsRace)
            {
                raceLevelCount++;
            }
        }

        SceneManager.sceneLoaded += ((Scene scene, LoadSceneMode loadMode) =>
        {
            string name = scene.name;
            bool showsLevel = name.StartsWith("Level_");
            if(showsLevel)
            {
                CurrentLevel = GetLevelInfo(name);
                if(CurrentLevel == null)
                {
                    StringBuilder b = new StringBuilder();
                    foreach(var k in LevelInfos) 
                    {
                        b.AppendLine(k.Id);
                    }
                    Debug.LogWarning("CurrentLevel not found! " + name + " , " + LevelCount + " " + b);
                }
            }
            else
            {
                // Any other scene clears CurrentLevel.
                CurrentLevel = null;
            }
        });
	}

    public List<fenladex.LevelInfo> LevelInfos => LevelMap.LevelInfos;

	public int LevelCount => LevelInfos.Count;

	public fenladex.LevelInfo GetLevelInfo(string levelName)
	{
        if(levelInfoMap.TryGetValue(levelName, out var info))
        {
            return info;
        }
        return null;
	}

    public fenladex.LevelInfo GetLevelInfo(int index)
	{
        // Throws for an index outside the list.
        return LevelInfos[index];
	}

    public void LoadLevelByIndex(int index)
	{
		var info = GetLevelInfo(index);
		LoadLevel(info.Id);
    }

    public void LoadLevel(string levelName)
	{
        Dependencies.Get<SceneLoader>(false).LoadScene(levelName, true);
	}

    /// <summary>
    /// Returns -1 when no level is current.
    /// </summary>
    public int CurrentLevelIndex => LevelInfos.IndexOf(CurrentLevel);

    public fenladex.LevelInfo CurrentLevel { get; private set; }


}
