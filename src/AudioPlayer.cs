/*
 * Plays sound effects as one-shots on a shared AudioSource. The clip is either passed in or looked
 * up by id in the AudioMap on the same object. All playback is skipped while sound effects are
 * disabled.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(AudioMap))]
public class AudioPlayer : MonoBehaviour {
	[System.Serializable]
	public class SfxData {
		public AudioMap.ID Id;
		public AudioClip Clip;
		public float Volume = 1;
	}

	private AudioSource source;

	private Persistent pers;

	private AudioMap audioMap;

	void Awake() {
		Dependencies.Set(this);
		source = GetComponent<AudioSource>();
		audioMap = GetComponent<AudioMap>();
	}

	void Start () {
		pers = Dependencies.Get<Persistent>();
	}

	public void Play(AudioClip audio, float volume) {
		if(!pers.SavedData.Settings.SfxEnabled)
			return;
		if (audio == null) {
			Debug.LogWarning("Trying to play null sfx");
		}
		source.PlayOneShot(audio, volume);
	}

	public void Play(AudioMap.ID id, float volume = -1) {
		// Any negative volume, including the default of -1, means full volume 1.
		Play(audioMap.Get(id), volume < 0 ? 1 : volume);
	}
}
