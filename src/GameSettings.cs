/*
 * Player toggles for sound effects, music and UseTankSteer, stored within SavedData.
 */
using UnityEngine;

[System.Serializable]
public class GameSettings
{
    public bool SfxEnabled = true;
    public bool MusicEnabled = true;
    public bool UseTankSteer = true;
}
