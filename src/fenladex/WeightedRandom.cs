/*
 * Picks items at random, each with a chance proportional to its weight, using UnityEngine.Random.
 */
using System.Collections.Generic;
using UnityEngine;

namespace fenladex
{
	public class WeightedRandom<T>
	{
		List<KeyValuePair<T, float>> items;
		float totalWeight;

		public WeightedRandom(List<KeyValuePair<T, float>> items)
		{
			this.items = items;
			foreach (var item in items)
			{
				totalWeight += item.Value;
			}
		}

		public T GetRandom()
		{
			float pick = Random.Range(0f, totalWeight);
			foreach (var item in items)
			{
				pick -= item.Value;
				if (pick < 0f)
				{
					return item.Key;
				}
			}
			// Only reached when the pick lands exactly on the total.
			return items[items.Count - 1].Key;
		}
	}
}
