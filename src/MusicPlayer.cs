/*
 * Chooses menu or game music whenever a scene loads, fading through silence on its AudioSource
 * with DOTween. Every frame it starts or stops playback to match the persisted music setting.
 * Scenes whose names begin with "Level_" get game music and all other scenes get menu music. The
 * "Loading" scene is skipped, so the current track carries on under the loading screen. It also
 * exposes a write-only switch for its low-pass filter.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(AudioLowPassFilter))]
public class MusicPlayer : MonoBehaviour, IMeventListener<Mevent> {
	public bool AlwaysUseMenuMusic;

	[Space]
	public AudioClip MenuMusic;
	public AudioClip GameMusic;

	[Space]
	public float MenuVolume = 0.6f;
	public float GameVolume = 0.6f;

	[Space]
	public float FadeTime = 0.5f;

	private AudioSource MusicBase;

	private bool wasMenu;
	private bool firstRun;

	private Persistent pers;

	private AudioLowPassFilter lowPassFilter;
	private float lastVolume;

	void Awake () {
		Dependencies.Set(this);
		MusicBase = GetComponent<AudioSource>();
		lowPassFilter = GetComponent<AudioLowPassFilter>();

		firstRun = true;
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void Start () {
		pers = Dependencies.Get<Persistent>();
		MeventDispatcher<Mevent>.Instance.AddListener(this);
 	}

 	void OnDestroy() {
		MeventDispatcher<Mevent>.Instance.RemoveListener(this);
		SceneManager.sceneLoaded -= OnSceneLoaded;
 	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode loadMode) {
		// Every scene load turns the filter off, including the Loading scene.
		LowPassFilter = false;

		string sceneName = SceneManager.GetActiveScene().name;

		if (sceneName == "Loading") {
			return;
		}

		// For example, "Level_3" selects game music and "MainMenu" selects menu music.
		bool useMenuMusic = sceneName.StartsWith("Level_") == false;

		if (AlwaysUseMenuMusic) {
			useMenuMusic = true;
		}

		// firstRun forces a switch on the first real scene. Without it, a first scene named
		// "Level_1" would match wasMenu's default of false and no clip would be set.
		if (useMenuMusic != wasMenu || firstRun) {
			firstRun = false;

			if (useMenuMusic) {
				// DOKill stops any fade still running, so its OnComplete cannot swap in a
				// different clip afterwards.
				MusicBase.DOKill();
				// The fade goes down to 0 over FadeTime, then sets the clip and fades up; with the
				// defaults that is 0.5 s down and 0.5 s up to 0.6.
				var t = MusicBase.DOFade(0, FadeTime);
				t.OnComplete(() => {
					MusicBase.clip = MenuMusic;
					MusicBase.DOFade(MenuVolume, FadeTime);
				});
			} else {
				MusicBase.DOKill();
				var t = MusicBase.DOFade(0, FadeTime);
				t.OnComplete(() => {
					MusicBase.clip = GameMusic;
					MusicBase.DOFade(GameVolume, FadeTime);
				});
			}

			wasMenu = useMenuMusic;
		}
	}

	void Update () {
		// Playback tracks the setting on every frame, so toggling music takes effect without any
		// other call.
		if (pers.SavedData.Settings.MusicEnabled && !MusicBase.isPlaying) {
			MusicBase.Play();
		} else if (!pers.SavedData.Settings.MusicEnabled && MusicBase.isPlaying) {
			MusicBase.Stop();
		}
	}

	public void OnMevent(Mevent mevent) {
	}

	/// <summary>
	/// Write-only; if no filter was found it does nothing.
	/// </summary>
	public bool LowPassFilter {
		set {
			if (lowPassFilter != null) {
				lowPassFilter.enabled = value;
			}
		}
	}
}
