/*
 * Plays one mapped sound effect through AudioPlayer when the object starts, after an optional
 * delay in seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayAudio : MonoBehaviour {
	public AudioMap.ID Id;
	public float Delay;
	public bool PlayOnStart = true;

	/// <summary>
	/// Start runs as a coroutine so that it can wait out Delay.
	/// </summary>
	private System.Collections.IEnumerator Start () {
		if (PlayOnStart) {
			if (Delay > 0) {
				yield return new WaitForSeconds(Delay);
			}
			Dependencies.Get<AudioPlayer>().Play(Id);
		}
	}
}
