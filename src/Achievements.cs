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

	[System.Serializable]
	public class AchievementData {
		public AchievementType Type;
		public int TimesAchieved;
	}
}
