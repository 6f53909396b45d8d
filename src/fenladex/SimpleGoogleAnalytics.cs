/*
 * Sends Measurement Protocol hits (form bodies with v, tid, cid, t and the hit's fields) to
 * CollectUrl through WWW: a session start, screen views and events. The client id is made once and
 * kept in PlayerPrefs. Failed sends are logged as warnings.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace fenladex
{
	public class SimpleGoogleAnalytics : MonoBehaviour
	{
		public string TrackingId = "UA-00000000-1";
		public string CollectUrl = "https://www.google-analytics.com/collect";

		const string ClientIdKey = "ga_client_id";

		public void StartSession()
		{
			Send("event", "sc", "start", "ec", "session", "ea", "start");
		}

		public void TrackScreen(string name)
		{
			Send("screenview", "cd", name);
		}

		public void TrackEvent(string category, string action, string label, long value)
		{
			Send("event", "ec", category, "ea", action, "el", label, "ev", value.ToString());
		}

		void Send(string hitType, params string[] fields)
		{
			string clientId = PlayerPrefs.GetString(ClientIdKey);
			if (string.IsNullOrEmpty(clientId))
			{
				clientId = System.Guid.NewGuid().ToString();
				PlayerPrefs.SetString(ClientIdKey, clientId);
			}

			var body = new StringBuilder("v=1&tid=" + Escape(TrackingId) + "&cid=" + Escape(clientId) + "&t=" + hitType);
			for (int i = 0; i < fields.Length; i += 2)
			{
				body.Append("&" + fields[i] + "=" + Escape(fields[i + 1]));
			}
			StartCoroutine(Post(body.ToString()));
		}

		static string Escape(string value)
		{
			return System.Uri.EscapeDataString(value ?? "");
		}

		IEnumerator Post(string body)
		{
			var headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/x-www-form-urlencoded");
			var www = new WWW(CollectUrl, Encoding.UTF8.GetBytes(body), headers);
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning("SimpleGoogleAnalytics: " + www.error);
			}
		}
	}
}
