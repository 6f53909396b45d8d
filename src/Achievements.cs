/*
 * The achievements SocialWrapper maps to platform ids, and the per-achievement record kept in the
 * save.
 */
public static class Achievements {
	public enum AchievementType {
		FirstSteps,
		GoingPlaces,
		MissionAccomplished,
		FirstPlace,
	}

	// The save keeps a list of these; nothing awards achievements, so it has no fields.
	[System.Serializable]
	public class AchievementData {
	}
}
