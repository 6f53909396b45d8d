/*
 * An asset holding the ordered level list; the list order sets each level's index.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelMap : ScriptableObject
{
    [SerializeField]
    List<fenladex.LevelInfo> levelInfos = new List<fenladex.LevelInfo>();

    public List<fenladex.LevelInfo> LevelInfos => levelInfos;
}
