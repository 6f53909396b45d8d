/*
 * Classifies boat types as small or large by their place relative to BoatType.LAST_SMALL in the
 * enum. It picks random boats from the types that have a GameObject in the BoatMap. Those lists
 * are built on the first random pick and then kept for the rest of the run, so the BoatMap must be
 * available by then.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public static class BoatTypeHelper {

	public static bool IsLarge(BoatType type) {
		// This compares enum values, so every large type must be declared after LAST_SMALL.
		return type > BoatType.LAST_SMALL;
	}

	private static List<BoatType> largeBoats;
	private static List<BoatType> smallBoats;

	public static List<BoatType> SortedSmallBoats = new List<BoatType>() {
		BoatType.BasicSailBoat,
		BoatType.BathtubBoat,
		BoatType.ShoeBoat,
		BoatType.HotdogBoat,
		BoatType.BananaBoat,
		BoatType.PaperBoat,
	};

	public static List<BoatType> SortedLargeBoats = new List<BoatType>() {
		BoatType.LargeSailBoat,
		BoatType.GuitarBoat,
		BoatType.SofaBoat,
		BoatType.LargeHotdogBoat,
	};

	private static void Init() {
		// smallBoats doubles as the built flag, because both lists are created together.
		if (smallBoats != null) {
			return;
		}

		BoatMap map = Dependencies.Get<BoatMap>();

		largeBoats = new List<BoatType>();
		smallBoats = new List<BoatType>();

		foreach (BoatType type in System.Enum.GetValues(typeof(BoatType))) {
			GameObject go = map.Get(type);
			if (go != null) {
				if (type <= BoatType.LAST_SMALL) {
					smallBoats.Add(type);
				} else {
					largeBoats.Add(type);
				}
			}
		}

		// These checks only log. The random picks always use the lists derived from the map, never
		// the hand-sorted ones.
		if (SortedSmallBoats.Count != smallBoats.Count) {
			Debug.Log("Large boats does not match " + SortedSmallBoats.Count + " != " + smallBoats.Count);
		}

		if (SortedLargeBoats.Count != largeBoats.Count) {
			Debug.Log("Large boats does not match " + SortedLargeBoats.Count + " != " + largeBoats.Count);
		}
	}

	public static BoatType GetRandomSmallBoat() {
		Init();

		// The integer Random.Range excludes its upper bound, so any index from 0 to Count-1 can be
		// chosen.
		return smallBoats[Random.Range(0, smallBoats.Count)];
	}

	public static BoatType GetRandomLargeBoat() {
		Init();

		return largeBoats[Random.Range(0, largeBoats.Count)];
	}

}
