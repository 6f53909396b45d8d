/*
 * Loads and spawns the ghost opponents for a race level. Start freezes time, gets path data either
 * from GhostStorage or from the static cache of the previous load, and shows a loading panel. The
 * panel's button rejects the promise. On failure a message dialog appears and then the main menu
 * loads. On success, SpawnGhosts deduplicates boat types and names, builds one ghost boat per
 * usable path with a floating name label, then restores time and sets HasLoadedGhosts, which other
 * scripts poll before starting.
 */
using System.Collections;
using System.Collections.Generic;
using Promises;
using UnityEngine;
using UnityEngine.UI;

public class GhostManager : MonoBehaviour
{
	public GameObject GhostComponentsPrefab;
	public GameObject BoatNamePrefab;
	public GameObject LoadingPanelPrefab;

	GameObject loading;

	/// <summary>
	/// A one-shot flag, cleared as soon as cached data is used.
	/// </summary>
	public static bool ReuseLastGhostData { get; set; }
	Deferred<GhostStorage.Response> loadingPromise;
	static GhostStorage.Response lastGhostData;

	public bool HasLoadedGhosts { get; private set; }

	void ShowLoadingPanel (bool show)
	{
		if (show && loading == null) {
			loading = Instantiate(
				LoadingPanelPrefab,
				Dependencies.Get<GenericDialogManager>().Canvas.transform,
				false);
			
			// Rejecting with no argument reaches the Fail handler below with a null response,
			// which is why that handler checks resp.
			loading.GetComponentInChildren<Button>().onClick.AddListener(() => {
				loadingPromise.Reject();
			});
		} else if(!show) {
			Destroy(loading);
		}
	}

	void Start ()
	{
		Dependencies.Set(this);
		HasLoadedGhosts = false;

		fenladex.LevelInfo level = Dependencies.Get<LevelManager>().CurrentLevel;

		// Non-race levels still report HasLoadedGhosts = true, so anything waiting on it is not
		// blocked forever.
		if (!level.IsRace) {
			enabled = false;
			HasLoadedGhosts = true;
			return;
		}

		// Scaled time stays at 0 during loading. SpawnGhosts therefore has to wait with
		// WaitForSecondsRealtime, and it restores timeScale when it finishes.
		Time.timeScale = 0f;
		if (ReuseLastGhostData && lastGhostData != null) {
			ReuseLastGhostData = false;
			loadingPromise = new Deferred<GhostStorage.Response>();
			loadingPromise.Resolve(lastGhostData);
		} else {
			loadingPromise = Dependencies.Get<GhostStorage>().GetPaths(level);
		}

		ShowLoadingPanel(true);
		loadingPromise.Fail(resp => {
			ShowLoadingPanel(false);
			string errorMsg = Localization.Get("error_loading_opponents");
			if (resp != null)
				errorMsg = errorMsg + " " + resp.Error;
			var p = Dependencies.Get<GenericDialogManager>().AddMessage(errorMsg);
			p.Done(() => {
				Dependencies.Get<SceneLoader>().LoadScene(SceneLoader.SceneName.MainMenu);
			});
		});

		loadingPromise.Done(resp => {
			Debug.Log(resp.Paths.Count + " paths found for " + level.Id);
			StartCoroutine(SpawnGhosts(resp));
		});
	}

	static string[] RandomUserNames = {
		"Sophia ","Emma ","Olivia ","Ava ","Mia ","Isabella ","Riley ","Aria ","Zoe ","Charlotte ","Lily ",
		"Layla ","Amelia","Emily","Madelyn","Aubrey","Adalyn","Madison","Chloe","Harper","Jackson",
		"Aiden","Lucas","Liam","Noah","Ethan","Mason","Caden","Oliver","Elijah","Grayson","Jacob","Michael",
		"Benjamin","Carter","James","Jayden","Logan","Alexander","Caleb"
	};

	IEnumerator SpawnGhosts (GhostStorage.Response resp)
	{
		lastGhostData = resp;

		var comps = GhostComponentsPrefab.GetComponents<Component>();
		var parent = Dependencies.Get<GenericDialogManager>().Canvas.transform;

		BoatType playerBoat = Dependencies.Get<Player>().SailBoat.Type;
		string playerName = Dependencies.Get<SocialWrapper>().UserName;

		// One dictionary counts both boat-type strings and user ids, seeded with the player's boat
		// and name. A type whose count goes above 2 is rerolled within its size class, with at
		// most 10 tries, and may stay the same. If the player sails type X, the first ghost on X
		// is kept and the second is rerolled. Rerolled types are not counted again.
		Dictionary<string, int> dict = new Dictionary<string, int>();
		dict[playerBoat.ToString()] = 1;
		dict[playerName] = 1;
		foreach (var path in resp.Paths) {
			string boatType = path.BoatType.ToString();
			if (!dict.ContainsKey(boatType))
				dict[boatType] = 1;
			else ++dict[boatType];
			if (dict[boatType] > 2) {
				BoatType curType = path.BoatType;
				BoatType newType = curType;
				int safetyCounter = 0;
				while (newType == curType && safetyCounter++ < 10) {
					if (BoatTypeHelper.IsLarge(curType))
						newType = BoatTypeHelper.GetRandomLargeBoat();
					else
						newType = BoatTypeHelper.GetRandomSmallBoat();
				}
				path.BoatType = newType;
			}
			// Repeated ids, the player's own name and the default username are all swapped for a
			// random name. Random names can themselves repeat.
			if (!dict.ContainsKey(path.UserId) && path.UserId != SocialWrapper.DefaultUsername) {
				dict[path.UserId] = 1;
			} else {
				path.UserId = GetRandomUserName();
			}
		}
		dict.Clear();

		foreach (var path in resp.Paths) {
			List<int> list = null;
			try {
				list = path.GetPath();
			} catch (System.Exception e) {
				Debug.LogWarning("Failed to parse path " + e);
				continue;
			}

			// Paths that fail to parse or hold less than one entry are skipped, so no ghost is
			// built for them.
			if (list == null || list.Count < PathEntry.StepSize)
				continue;

			var prefab = Dependencies.Get<BoatMap>().Get(path.BoatType);
			var go = Instantiate(prefab);

			go.name = "Ghost " + path.UserId + " " + JavaTimeStampToDateTime(path.TimeStamp).ToString();

			// All components of GhostComponentsPrefab except Transform are copied onto the boat.
			// This copy is where the Ghost component comes from. Path is assigned right after,
			// before Unity calls the Ghost's Start.
			foreach (Component comp in comps) {
				if (comp.GetType() == typeof(Transform))
					continue;

				fenladex.ComponentHelper.CopyComponent(comp, go);
			}

			go.GetComponent<Ghost>().Path = path;

			// add name hints
			var bName = Instantiate(BoatNamePrefab, parent, false);
			bName.GetComponent<WorldAlignedGui>().WorldTarget = go.transform;
			bName.GetComponentInChildren<Text>().text = path.UserId;

			// Spawns one ghost per frame.
			yield return null;
		}

		yield return new WaitForSecondsRealtime(0.5f);
		HasLoadedGhosts = true;
		Time.timeScale = 1f;
		ShowLoadingPanel(false);
	}
		
	/// <summary>
	/// Converts milliseconds since the Unix epoch into local time. It is used only to name the
	/// spawned object.
	/// </summary>
	static System.DateTime JavaTimeStampToDateTime( long javaTimeStamp )
	{
		System.DateTime returnValue = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
		returnValue = returnValue.AddMilliseconds( javaTimeStamp ).ToLocalTime();
		return returnValue;
	}

	string GetRandomUserName ()
	{
		return RandomUserNames[Random.Range(0, RandomUserNames.Length)];
	}
}
