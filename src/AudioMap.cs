/*
 * Maps each sound id listed below to an AudioClip through fenladex.ObjectMap.
 */
using UnityEngine;

public class AudioMap : fenladex.ObjectMap<AudioMap.ID,AudioClip> {
	public enum ID {
		ButtonClick,
		AchievementCompleted,
		NewBoatUnlock,
		LevelComplete,
		CoinsGained,
		BoatSelectionSwitch,
		CheckpointReached1,
		CheckpointReached2,
		CheckpointReached3,
		WindLoop,
	}

}
