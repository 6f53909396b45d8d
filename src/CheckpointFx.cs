/*
 * The effect shown where a checkpoint was reached. Emit plays the checkpoint sounds 1, 2 and 3 in
 * turn.
 */
using UnityEngine;

public class CheckpointFx : MonoBehaviour {
	static readonly AudioMap.ID[] sounds = {
		AudioMap.ID.CheckpointReached1,
		AudioMap.ID.CheckpointReached2,
		AudioMap.ID.CheckpointReached3,
	};

	int next;

	public void Emit () {
		Dependencies.Get<AudioPlayer>().Play(sounds[next]);
		next = (next + 1) % sounds.Length;
	}
}
