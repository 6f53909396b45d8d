/*
 * Per-level settings listed in LevelMap. LevelIndex is a property, so it is not saved;
 * LevelManager fills it in at startup.
 */
using System;

namespace fenladex
{
	[System.Serializable]
	public class LevelInfo
	{
		public string Id;

		public bool IsTutorial;
		public BoatCategory Category;
		public int Version = 1;
		public bool IsRace = true;

		public int LevelIndex { get; set; }

		public float GoldTime = 25;
		public float SilverTime = 50;
		public float BronzeTime = 75;
	}
}
