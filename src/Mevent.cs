/*
 * A game event passed through MeventDispatcher: its type, and for a finished race the time and the
 * player's placement.
 */
public class Mevent {
	public enum MeventType {
		LevelStart,
		LevelComplete,
		NewRecord,
	}

	public MeventType Type { get; private set; }
	public float Time;
	public int PlayerPlacement;

	public Mevent(MeventType type) {
		Type = type;
	}
}
