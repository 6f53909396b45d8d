/*
 * Forces the object's up axis to Up after each frame's updates.
 */
using UnityEngine;

public class SetTransformUp : MonoBehaviour 
{
	public Vector3 Up = new Vector3(0, 1, 0);

	void LateUpdate()
	{
		transform.up = Up;
	}
}
