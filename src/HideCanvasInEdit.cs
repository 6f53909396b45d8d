/*
 * Turns the assigned Child back on whenever this component is enabled, including in edit mode.
 */
using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// Hidden canvasses are against the rules, but are useful in editmode
/// </summary>
[ExecuteInEditMode]
public class HideCanvasInEdit : MonoBehaviour 
{
	public GameObject Child;

	void OnEnable()
	{
		Child.SetActive(true);
	}
}
