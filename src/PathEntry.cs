/*
 * Packs one ghost sample into five consecutive ints in a flat list and reads it back. The ints
 * hold x, z and sail position scaled by 20, the rotation packed by NetworkHelper, and the delta
 * time in milliseconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathEntry
{
    public float DeltaTime;
    public Vector3 Pos;
    public Quaternion Rotation;
    public float SailPos;
    public const int StepSize = 5;
    private const float Precision = 20f;

    /// <summary>
    /// index must point at the first of the five ints. For example, x = 1.27 is stored as 25 and
    /// reads back as 1.25.
    /// </summary>
    public static PathEntry GetEntry(List<int> data, int index)
    {
        var entry = new PathEntry();
        entry.Pos = ToVec3(data, index);
        entry.Rotation = NetworkHelper.IntToQuat(data[index + 2]);
        entry.SailPos = data[index + 3]/Precision;
        entry.DeltaTime = data[index + 4]/1000f;
        return entry;
    }

    public static void AddEntry(List<int> data, PathEntry entry)
    {
        // Y is not stored, so positions read back through ToVec3 always have y set to zero.
        data.Add(Mathf.RoundToInt(entry.Pos.x*Precision));
        data.Add(Mathf.RoundToInt(entry.Pos.z*Precision));
        data.Add(NetworkHelper.QuatToInt(entry.Rotation));
        data.Add(Mathf.RoundToInt(entry.SailPos*Precision));
        data.Add(Mathf.RoundToInt(entry.DeltaTime*1000f));
    }

    public static Vector3 ToVec3(List<int> data, int i)
    {
        var pos = new Vector3();
        pos.x = data[i]/Precision;
        pos.y = 0;
        pos.z = data[i + 1]/Precision;
        return pos;
    }
}
