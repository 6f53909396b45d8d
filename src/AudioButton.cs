/*
 * When its Button is clicked, flips either the music setting or the sound-effect setting in the
 * persisted settings, then saves. The icon swaps between the sprite it started with and
 * OffStateSprite.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AudioButton : MonoBehaviour {
	public enum AudioGroup {
		Music,
		Sfx
	}

	public AudioGroup Type;
	public Image Icon;
	public Sprite OffStateSprite;

	private Sprite onStateSprite;

	private Persistent pers;

	void Start () {
		GetComponent<Button>().onClick.AddListener(Toggle);

		pers = Dependencies.Get<Persistent>();

		// The sprite assigned in the scene counts as the on-state image, so it must be read before
		// UpdateIcon can replace it.
		onStateSprite = Icon.sprite;

		if (Type == AudioGroup.Music) {
			UpdateIcon(pers.SavedData.Settings.MusicEnabled);
		} else {
			UpdateIcon(pers.SavedData.Settings.SfxEnabled);
		}
	}

	private void UpdateIcon(bool newState) {
		if (newState) {
			Icon.sprite = onStateSprite;
		} else {
			Icon.sprite = OffStateSprite;
		}
	}

	private void Toggle() {
		bool newState;
		if (Type == AudioGroup.Music) {
			// The assignment flips the stored flag and yields the new value in one expression.
			newState = pers.SavedData.Settings.MusicEnabled = !pers.SavedData.Settings.MusicEnabled;
		} else {
			newState = pers.SavedData.Settings.SfxEnabled	= !pers.SavedData.Settings.SfxEnabled;
		}

		UpdateIcon(newState);

		pers.Save();
	}
}
