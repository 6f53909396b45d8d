/*
 * Looks up the game's texts by key in the strings resource (key=value lines, English; "\n" in a
 * value is a line break) and fills {0}, {1}.. with the given args. A missing key logs a warning
 * and comes back as the key itself.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Localization {
	static Dictionary<string, string> texts;

	public static string Get(string key, params object[] args) {
		if (texts == null) {
			Load();
		}

		string text;
		if (!texts.TryGetValue(key, out text)) {
			Debug.LogWarning("Localization: missing key " + key);
			return key;
		}
		return args.Length > 0 ? string.Format(text, args) : text;
	}

	static void Load() {
		texts = new Dictionary<string, string>();
		var asset = Resources.Load<TextAsset>("strings");
		if (asset == null) {
			Debug.LogWarning("Localization: strings resource not found");
			return;
		}

		foreach (var line in asset.text.Split('\n')) {
			int split = line.IndexOf('=');
			if (split <= 0 || line.StartsWith("#")) {
				continue;
			}
			texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
		}
	}
}
