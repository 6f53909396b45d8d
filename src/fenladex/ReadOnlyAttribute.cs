/*
 * Marks a field as shown but not editable in the Inspector (no drawer in this build).
 */
using UnityEngine;

namespace fenladex
{
	public class ReadOnlyAttribute : PropertyAttribute
	{
	}
}
