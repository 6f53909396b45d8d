using UnityEngine;

/// <summary>
/// Draws debug wind lines across a square of side 2 * ViewRadius centred on the player. Lines that
/// hit the sail collider stop there and draw the sail's force.
/// </summary>
public class WindVis : MonoBehaviour
{
	Player player;
	Sail sail;
	WindManager windManager;

	public float ViewRadius = 20;
	public int LineCount = 20;

	Collider sailCollider;

	void Start ()
	{
		player = Dependencies.Get<Player>();
		windManager = Dependencies.Get<WindManager>();

		sail = player.GetComponentInChildren<Sail>();
		sailCollider = sail.GetComponent<Collider>();
	}

	void Update ()
	{
		// The player position is snapped to multiples of the line spacing, so the lines keep fixed
		// world positions instead of sliding with the boat. ViewRadius 20 and LineCount 20 give a
		// spacing of 2.
		var scan = ViewRadius * 2 / LineCount;

		var dir = windManager.WindDirection;

		var pos = player.transform.position;
		pos /= scan;
		pos.x = Mathf.Round(pos.x);
		pos.z = Mathf.Round(pos.z);
		pos *= scan;
		pos.y = 2;

		var startPos = pos - dir * ViewRadius;
		var side = Vector3.Cross(dir, Vector3.up);
		startPos -= side * ViewRadius;
		var sideway = side * scan;


		Ray ray = new Ray();
		ray.direction = dir;

		RaycastHit hit = new RaycastHit();
		var col = Color.white;
		float mid = LineCount / 2f;
		for (int i = 0; i < LineCount; ++i) {
			ray.origin = startPos;

			// Opacity fades toward the edges. With 20 lines, i = 10 gets 0.5 and i = 0 gets 0, so
			// the outermost line is skipped.
			col.a = 0.5f - Mathf.Abs(mid - i) * 0.05f;
			if (col.a > 0.01f) {
				if (sailCollider.Raycast(ray, out hit, ViewRadius * 2)) {
					Debug.DrawRay(startPos, dir * hit.distance, col);
					Debug.DrawRay(hit.point, sail.Force * ViewRadius, col);
				}
				else
					Debug.DrawRay(startPos, dir * ViewRadius * 2, col);
			}
			
			startPos += sideway;
		}
	}
}
