/*
 * Drives a wind sound's pitch and volume from the speed of the parent SailBoat's body. Each frame
 * it eases both values toward their targets using unscaled time. It stops the sound while sound
 * effects are disabled.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class WindAudio : MonoBehaviour {

	private AudioSource audioSource;

	private SailBoat boat;

	public float LerpSpeed = 4;

	[Header("Pitch")]
	public float MaxPitch = 2.5f;
	public float PitchAdd = 0.2f;
	public float PitchMul = 0.1f;

	[Header("Volume")]
	public float MaxVolume= 1f;
	public float VolumeAdd = 0.1f;
	public float VolumeMul = 0.14f;

	private SavedData sdata;

	void Start () {
		audioSource = GetComponent<AudioSource>();
		audioSource.volume = 0;

		boat = GetComponentInParent<SailBoat>();

		sdata = Dependencies.Get<Persistent>().SavedData;
	}

	void Update () {
		if (!sdata.Settings.SfxEnabled) {
			audioSource.Stop();
			return;
		}

		if (!audioSource.isPlaying) {
			// Restarting at low pitch and zero volume lets the sound ease in instead of jumping.
			audioSource.pitch = 0.1f;
			audioSource.volume = 0;
			audioSource.Play();
		}

		float v = boat.Body.velocity.magnitude;

		// With the defaults, a speed of 10 gives a pitch of 10*0.1+0.2 = 1.2 and a volume of
		// 10*0.14+0.1 = 1.5, which is clamped to 1.
		float targetPitch = Mathf.Abs(v * PitchMul) + PitchAdd;
		targetPitch = Mathf.Clamp(targetPitch, 0.15f, MaxPitch);

		float targetVolume = Mathf.Abs(v * VolumeMul) + VolumeAdd;
		targetVolume = Mathf.Clamp(targetVolume, 0, MaxVolume);

		// A timeScale of 0 drives the target volume to 0. Because the lerp uses unscaled time, the
		// fade-out still happens while time is stopped.
		targetVolume *= Time.timeScale;

		audioSource.pitch = Mathf.Lerp(audioSource.pitch, targetPitch, Time.unscaledDeltaTime * LerpSpeed);
		audioSource.volume = Mathf.Lerp(audioSource.volume, targetVolume, Time.unscaledDeltaTime * LerpSpeed);
	}
}
