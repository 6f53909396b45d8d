/*
 * The race clock on the Track's object. It starts paused; while running it counts game (scaled)
 * seconds.
 */
using UnityEngine;

public class StopWatch : MonoBehaviour {
	float counted;
	float resumedAt;
	bool running;

	public float TimeSinceStartFloat {
		get { return running ? counted + Time.time - resumedAt : counted; }
	}

	public void Resume () {
		if (!running) {
			resumedAt = Time.time;
			running = true;
		}
	}

	public void Pause () {
		counted = TimeSinceStartFloat;
		running = false;
	}
}
