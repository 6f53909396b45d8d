#if !(UNITY_4_3 || UNITY_4_3_0 || UNITY_4_3_1 || UNITY_4_3_2 || UNITY_4_3_3)
#endif
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
///  Highlights the given property on an Inspector, with an optional alert
///  if the validation method finds a problem.
/// </summary>

public class HighlightAttribute : PropertyAttribute {

	public HighlightColor	Color;
	public string			ValidateMethod;
	public object			Value;

	public HighlightAttribute(
		HighlightColor	color = HighlightColor.Yellow,
		string			validateMethod = null,
		object			value = null)
	{
		this.Color 	= color;
		this.ValidateMethod = validateMethod;
		this.Value = value;
	}
}
