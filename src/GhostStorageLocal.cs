/*
 * Keeps up to three of the fastest ghost paths per level as JSON files in
 * Application.persistentDataPath. GetLocalPaths loads every file named level_<id>.* and stores the
 * list in a static field. SaveLocalPath decides what to replace from that stored list, so it has
 * to follow GetLocalPaths for the same level, as its third parameter's name says.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

public class GhostStorageLocal : MonoBehaviour
{
    private const int maxPaths = 3;
    private const string prefix = "level_";
    private static List<RecordedPath> latestPaths;

    public List<RecordedPath> GetLocalPaths(string levelId)
    {
        var files = Directory.GetFiles(Application.persistentDataPath);
        var storedPaths = new List<RecordedPath>();
        // The trailing dot stops level 1 from matching the files of level 10.
        var levelFilter = prefix + levelId + ".";
        foreach (var file in files)
        {
            var name = file.Substring(file.LastIndexOf(Path.DirectorySeparatorChar) + 1);
            if (!name.StartsWith(levelFilter)) continue;

            var txt = File.ReadAllText(file);
            var obj = JsonMapper.ToObject<RecordedPath>(txt);
            obj.FileName = file;
            storedPaths.Add(obj);
        }

        latestPaths = storedPaths;
        return storedPaths;
    }

    public void SaveLocalPath(RecordedPath newPath, string levelId, bool yesImCallingThisAfterGetPathsForThisLevel)
    {
        float time = Time.realtimeSinceStartup;

        // When the list is full, the slowest stored path is deleted only if the new one is faster.
        // For example, with times 50, 70 and 90, a new 80 deletes the 90 file, while a new 95
        // saves nothing.
        if (latestPaths.Count >= maxPaths)
        {
            float highestTime = 0f;
            RecordedPath worstPath = null;
            for (int i = 0; i < latestPaths.Count; i++)
            {
                var path = latestPaths[i];
                if (path.Time > highestTime)
                {
                    highestTime = path.Time;
                    worstPath = path;
                }
            }
            if (highestTime > newPath.Time && worstPath != null)
            {
                File.Delete(worstPath.FileName);
            }
            else
            {
                Debug.Log("Not saving path, all existing are better");
                return;
            }
        }

        // File names use the Unix time in uppercase hex, so two saves in the same second for one
        // level target the same file.
        var pathName = UnixTimeNow().ToString("X");
        var file = Application.persistentDataPath + Path.DirectorySeparatorChar + prefix + levelId + "."
                   + pathName + ".json";
        var json = JsonMapper.ToJson(newPath);
        File.WriteAllText(file, json);

        Debug.Log("Saved path, time: " + (Time.realtimeSinceStartup - time));
    }

    private static long UnixTimeNow()
    {
        return
            (long)
                (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
    }
}
