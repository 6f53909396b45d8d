/// <summary>
/// Holds a level's best time and play count; Time starts at float.MaxValue, so any first finish
/// beats it.
/// </summary>
[System.Serializable]
public class LevelResult
{
    public string Id;
    public float Time = float.MaxValue;
    public int TimesPlayed;


    [NonSerializedProperty]
    public int StarCount => 0;


    public LevelResult Clone()
    {
        return new LevelResult
        {
            Id = Id,
            Time = Time,
            TimesPlayed = TimesPlayed,
        };
    }
}
