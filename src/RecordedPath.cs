/*
 * Serializable ghost path record that stores its sample ints in Path as a comma-separated string.
 * SetPath builds that string and keeps the list. GetPath returns the kept list, or parses Path
 * back into ints; for example, "25,-4" gives 25 and -4.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

[Serializable]
public class RecordedPath
{
    [NonSerialized] public string FileName;
    [NonSerialized] private List<int> pathData;

    public BoatType BoatType = BoatType.BasicSailBoat;
    public long TimeStamp;
    public string CountryCode;
    public string LevelId;
    public string Path;
    public int SkillLevel;
    public float Time;
    public string UserId;

    public void SetPath(List<int> path)
    {
        pathData = path;
        var items = new string[path.Count];
        for (int i = 0, n = items.Length; i < n; i++)
        {
            items[i] = Convert.ToString(path[i]);
        }
        Path = string.Join(",", items);
    }

    public List<int> GetPath()
    {
        if (pathData != null) return pathData;
        var items = Path.Split(new[] {','});
        pathData = new List<int>(items.Length);
        for (int i = 0, n = items.Length; i < n; i++)
        {
            pathData.Add(Convert.ToInt32(items[i]));
        }
        return pathData;
    }
}
