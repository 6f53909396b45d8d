/*
 * Maps keys to objects through a serialized list of key/value entries. Awake builds the lookup
 * (a later entry with the same key wins); Get returns the value, or null for an unknown key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace fenladex
{
	public class ObjectMap<TKey, TValue> : MonoBehaviour where TValue : class
	{
		[System.Serializable]
		public class Entry
		{
			public TKey Key;
			public TValue Value;
		}

		public List<Entry> Entries = new List<Entry>();

		Dictionary<TKey, TValue> lookup;

		protected virtual void Awake()
		{
			lookup = new Dictionary<TKey, TValue>();
			foreach (var entry in Entries)
			{
				lookup[entry.Key] = entry.Value;
			}
		}

		public TValue Get(TKey key)
		{
			TValue value;
			return lookup.TryGetValue(key, out value) ? value : null;
		}
	}
}
