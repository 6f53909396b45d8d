/*
 * Holds the global wind as a normalized direction plus a speed, both set from inspector values in
 * Awake and registered for lookup. RandomizeWind picks a horizontal direction. The gizmo shows the
 * initial direction.
 */
using UnityEngine;

public class WindManager : MonoBehaviour
{
	public Vector3 InititalWindDirection;
	public float InitialWindSpeed = 5;

	public float WindSpeed { get; private set; }
	public Vector3 WindDirection { get; private set; }

	void Awake ()
	{
		Dependencies.Set(this);

		WindSpeed = InitialWindSpeed;
		UpdateWind(InititalWindDirection);
	}

	void Start ()
	{
	}

	void UpdateWind (Vector3 newWind)
	{
		WindDirection = newWind.normalized;
	}

	void RandomizeWind ()
	{
		var wind = Random.insideUnitSphere;
		wind.y = 0;
		UpdateWind(wind);
	}

	void OnDrawGizmos ()
	{
		var w = InititalWindDirection.normalized * 5;
		w.y += 1;
		Gizmos.color = Color.blue;
		Gizmos.DrawRay(transform.position, w);
		Gizmos.DrawSphere(transform.position + w, 1);
	}
}
