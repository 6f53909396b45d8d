using UnityEngine;

/// <summary>
/// Holds the settings for visualising the scene hierarchy in edit mode.
/// </summary>
[ExecuteInEditMode]
public class HierarchyVisualizer : MonoBehaviour 
{
	/// <summary>
	/// Whether drawing is enabled.
	/// </summary>
	/// <value>
	/// <c>true</c> if enable drawing; Otherwise, <c>false</c>.
	/// </value>
	public bool EnableDrawing = true;

	/// <summary>
	/// The color a.
	/// </summary>
	public Color ColorA = Color.blue;
	/// <summary>
	/// The color b.
	/// </summary>
	public Color ColorB = Color.red;
}
