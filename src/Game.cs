/*
 * The game in a level (MenuGame is the menu's version). Awake registers it as Game. Start makes
 * the wind visual and spawns the player's boat from the BoatMap at PlayerSpawn: the selected large
 * boat for a Large level, and for the tutorial when it plays its large-boat frames, else the
 * selected small boat. The boat gets Player, SailBoatUserController and PathRecorder, the wind
 * visual is turned to the wind, and IsPlayerReady is set. Update keeps the wind visual at the boat.
 */
using UnityEngine;

public class Game : MonoBehaviour {
	public GameObject WindVisPrefab;
	public Transform PlayerSpawn;

	protected Transform windVis;
	protected WindManager windManager;

	public SailBoat PlayerSailBoat { get; protected set; }
	public bool IsPlayerReady { get; protected set; }

	void Awake () {
		Dependencies.Set<Game>(this);
		// A level starts at normal speed, also after a race that ended with time eased to 0.
		Time.timeScale = 1f;
	}

	void Start () {
		windVis = Instantiate(WindVisPrefab, transform, false).transform;

		var pers = Dependencies.Get<Persistent>();
		var level = Dependencies.Get<LevelManager>().CurrentLevel;
		// The same choice Tutorial.Start makes for its large-boat frames.
		bool large = level.Category == BoatCategory.Large
			|| (level.IsTutorial && pers.LargeBoatUnlocked && !pers.ReplayingTutorial);
		var type = large ? pers.SavedData.SelectedLargeBoat : pers.SavedData.SelectedSmallBoat;

		var go = Instantiate(Dependencies.Get<BoatMap>().Get(type), PlayerSpawn.position, PlayerSpawn.rotation);
		go.AddComponent<Player>();
		go.AddComponent<SailBoatUserController>();
		go.AddComponent<PathRecorder>();
		PlayerSailBoat = go.GetComponent<SailBoat>();

		windManager = Dependencies.Get<WindManager>();
		UpdateWind();
		IsPlayerReady = true;
	}

	protected void UpdateWind () {
		windVis.rotation = Quaternion.LookRotation(windManager.WindDirection);
	}

	void Update () {
		if (PlayerSailBoat != null) {
			windVis.position = PlayerSailBoat.transform.position;
		}
	}
}
