/*
 * Tracks one racer's progress through the Track's checkpoints. Update tells the Track when the
 * racer comes within CheckpointTriggerDist of its next checkpoint, advances the index with
 * wraparound, raises Lap when checkpoint 0 is passed, and stops on the final one. It also computes
 * TrackProgress, a fraction used for live ranking. The player is turned to face its first target
 * at start.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackRacer : MonoBehaviour
{
	[fenladex.ReadOnly]
	public float TrackProgress;

	Track track;
	List<Vector3> checkpoints;

	float thisTrackTime;

	public float CheckpointTriggerDist = 3;

	int nextCheckpointIndex = 1;
	public int Lap { get; private set; }
	public bool IsPlayer { get; private set; }

	void Start ()
	{
		track = Dependencies.Get<Track>();

		if (track == null) {
			Debug.LogWarning("No Track found");
			enabled = false;
			return;
		}

		nextCheckpointIndex = 1;
		Lap = 1;
		checkpoints = track.Checkpoints;
		IsPlayer = (GetComponent<Player>() != null);

		if (IsPlayer) {
			Vector3 startPos = NextCheckpoint - transform.position;
			startPos.y = 0;
			transform.forward = startPos;
		}
	}

	public float TrackTime
	{
		get {
			if (IsPlayer)
				return thisTrackTime;
			else
				return GetComponent<Ghost>().Path.Time;
		}
	}

	public string UserId
	{
		get {
			if (IsPlayer)  {
				string str = Dependencies.Get<SocialWrapper>().UserName;
				if (str == SocialWrapper.DefaultUsername)
					return Localization.Get("fallback_self_name");
				else
					return str;
			}
			return GetComponent<Ghost>().Path.UserId;
		}
	}

	public Vector3 NextCheckpoint
	{
		get { return checkpoints[nextCheckpointIndex]; }
	}

	float DistToNextCheckpoint
	{
		get { return (transform.position - NextCheckpoint).magnitude; }
	}

	void Update ()
	{
		if (DistToNextCheckpoint < CheckpointTriggerDist) {
			track.RacerReachedPoint(nextCheckpointIndex, this);

			// Once the last checkpoint on the last lap is reached, disabling stops later Updates,
			// which freezes thisTrackTime, the value the player's TrackTime returns.
			if (nextCheckpointIndex < checkpoints.Count - 1 || Lap < track.Laps) {
				if (nextCheckpointIndex == 0)
					Lap++;

				nextCheckpointIndex = (nextCheckpointIndex + 1) % checkpoints.Count;
			} else 
				enabled = false; // reached end
		}

		thisTrackTime = track.StopWatch.TimeSinceStartFloat;

		int prev = nextCheckpointIndex - 1;
		if (prev < 0)
			prev = checkpoints.Count - 1;

		float sectionDist = (checkpoints[prev] - checkpoints[nextCheckpointIndex]).magnitude;
		// Whole sections passed plus the fraction of the current one, divided by total sections.
		// With 4 checkpoints, Laps 2, Lap 1 and the racer halfway from 1 to 2, that gives (1 + 4 +
		// 0.5) / 8 = 0.6875.
		float estPos = prev + (Lap * checkpoints.Count);
		estPos += 1 - (DistToNextCheckpoint / sectionDist);
		TrackProgress = estPos / (checkpoints.Count * track.Laps);
	}
}
