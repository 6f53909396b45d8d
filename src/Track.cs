/*
 * Runs the checkpoint race. Awake reads the route from the positions of the child objects and
 * hides those children. Start waits until ghosts are loaded, places one visible checkpoint, starts
 * the stopwatch, collects every TrackRacer and dispatches LevelStart. Each TrackRacer reports
 * reached checkpoints, but only the player's reports move the visible checkpoint. The player's
 * last checkpoint on the last lap calls CompleteRace, which ranks racers by TrackTime and
 * dispatches LevelComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Track : MonoBehaviour
{
	public int Laps = 1;

	public Color LineColor = Color.white;
	public bool DrawDebug = true;

	public List<Vector3> Checkpoints { get; private set; }

	public GameObject CheckpointCollectedEffectPrefab;
	public GameObject CheckpointPrefab;

	[Header("Editor Related")]
	public LayerMask Mask;
	[InspectorButton("RePositionY")]
	public bool RePositionYBtn;

	const int VisibleCheckpointCount = 1;
	List<Checkpoint> visibleCheckpoints;

	StopWatch stopWatch;

	bool raceIsActive;
	GameObject collectFx;

	TrackRacer[] racers;
	public TrackRacer[] TrackRacers { get { return racers; } }

	void Awake ()
	{
		Dependencies.Set(this);

		stopWatch = GetComponent<StopWatch>();
		Checkpoints = new List<Vector3>();
		collectFx = Instantiate(CheckpointCollectedEffectPrefab);
		collectFx.SetActive(false);

		// Child order defines the route. Index 0 is the start, and racers first head for index 1.
		for (int i = 0; i < transform.childCount; ++i) {
			Checkpoints.Add(transform.GetChild(i).position);
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	IEnumerator Start ()
	{
		GhostManager ghostManager = Dependencies.Get<Game>().GetComponent<GhostManager>();
		yield return new WaitUntil(() => ghostManager.HasLoadedGhosts);

		visibleCheckpoints = new List<Checkpoint>();
		// Indices start at 1 to match the first target of a TrackRacer.
		for (int i = 0; i < VisibleCheckpointCount; ++i) {
			var checkp = Instantiate(CheckpointPrefab).GetComponent<Checkpoint>();
			checkp.transform.position = new Vector3(0, -10, 0);
			PositionCheckpoint(checkp, i + 1, 1);
			visibleCheckpoints.Add(checkp);
		}

		stopWatch.Resume();
		raceIsActive = true;

		racers = FindObjectsOfType<TrackRacer>();
		Mevent levelStartMevent = new Mevent(Mevent.MeventType.LevelStart);
		MeventDispatcher<Mevent>.Instance.DispatchMevent(levelStartMevent);
	}

	public StopWatch StopWatch
	{
		get { return stopWatch; }
	}

	void PositionCheckpoint (Checkpoint checkp, int index, int lap)
	{
		// Indices wrap around for later laps. The final flag is set only for the last index on the
		// last lap. With 5 checkpoints and Laps 2, index 4 on lap 2 is final, and index 5 wraps to
		// checkpoint 0.
		Vector3 cur = Checkpoints[index % Checkpoints.Count];
		Vector3 next = Checkpoints[(index + 1) % Checkpoints.Count];

		checkp.ChangePos(cur, next, (index >= Checkpoints.Count - 1 && lap >= Laps));
	}

	public int CheckpointCount
	{
		get { return Checkpoints.Count; }
	}

	/// <summary>
	/// TrackRacer calls this before updating its own Lap, so reaching checkpoint 0 still passes the
	/// old lap. The branch test matches the one in TrackRacer.Update, so both agree on when the
	/// race ends.
	/// </summary>
	public void RacerReachedPoint (int nextCheckpointIndex, TrackRacer racer)
	{
		if (!racer.IsPlayer || !raceIsActive)
			return;

		collectFx.SetActive(true);
		collectFx.transform.position = Checkpoints[nextCheckpointIndex];
		collectFx.GetComponent<CheckpointFx>().Emit();

		if (nextCheckpointIndex < Checkpoints.Count - 1 || racer.Lap < Laps) {
			int index = nextCheckpointIndex + 1;

			// The checkpoint at the front is moved and cycled to the back. With one visible
			// checkpoint, the same object is simply reused.
			var checkp = visibleCheckpoints[0];
			PositionCheckpoint(checkp, index, racer.Lap);
			visibleCheckpoints.RemoveAt(0);
			visibleCheckpoints.Add(checkp);
		} else {
			CompleteRace();
		}
	}

	public void CompleteRace ()
	{
		enabled = false;
		stopWatch.Pause();
		raceIsActive = false;

		// Ascending TrackTime order. Ghosts report their recorded total path time, while the
		// player reports the stopwatch time at which its TrackRacer stopped. The player's
		// zero-based index becomes its placement, and it stays -1 if no player is found.
		System.Array.Sort(racers, (TrackRacer a, TrackRacer b) => {
			return a.TrackTime.CompareTo(b.TrackTime);
		});

		int playerPlacement = -1;
		for (int i = 0; i < racers.Length; i++) {
			if (racers[i].IsPlayer) {
				playerPlacement = i;
				break;
			}
		}

		Mevent levelMevent = new Mevent(Mevent.MeventType.LevelComplete);
		levelMevent.Time = stopWatch.TimeSinceStartFloat;
		levelMevent.PlayerPlacement = playerPlacement;
		MeventDispatcher<Mevent>.Instance.DispatchMevent(levelMevent);
	}

	/// <summary>
	/// Zero-based rank: the number of other racers with strictly greater TrackProgress, so ties
	/// share a rank. Returns -1 until Start has collected the racers.
	/// </summary>
	public int GetRacerPlacement (TrackRacer racer)
	{
		int placement = 0;
		float pos = racer.TrackProgress;
		if (racers == null)
			return -1;

		foreach (var r in racers) {
			if (r == racer)
				continue;

			if (r.TrackProgress > pos) {
				placement += 1;
			}
		}

		return placement;
	}

	void RePositionY ()
	{
	}

	void OnDrawGizmos ()
	{
		if (!DrawDebug)
			return;

		// Draws each segment with a chevron at its midpoint pointing along the travel direction,
		// plus a downward yellow ray at each point. The closing segment is drawn only for
		// multi-lap races.
		int count = transform.childCount;
		for (int i = 0; i < count - 1; i++) {
			var prev = transform.GetChild(i).position;
			var next = transform.GetChild(i + 1).position;

			Debug.DrawLine(prev, next, LineColor);
			Debug.DrawRay(prev, -Vector3.up, Color.yellow);

			var mid = (prev + next) / 2;
			var right = (next - prev).normalized;
			var rightc = Vector3.Cross(right, Vector3.up);
			Debug.DrawRay(mid, -right + rightc, LineColor);
			Debug.DrawRay(mid, -right - rightc, LineColor);
		}

		if (Laps > 1) {
			Debug.DrawLine(transform.GetChild(count - 1).position, transform.GetChild(0).position, LineColor);
		}
	}
}
