/*
 * Plays back a recorded boat path as a ghost opponent. Start gives the boat one shared material
 * copy, switches the boat to kinematic with sail forces off, and loads the first two path entries.
 * Each FixedUpdate fades that material when other colliders come close, then moves the body
 * between the current pair of entries and shifts the pair forward once it is passed. After the
 * last entry, control goes back to physics and the sailing forces.
 */
using UnityEngine;

public class Ghost : MonoBehaviour
{
	public RecordedPath Path { get; set; }
	public Material BoatMaterial;
	public Material[] IgnoreMaterials;
	public LayerMask OverlapLayer;

	int pathIndex;
	float time;
	PathEntry nextEntry;
	PathEntry lastEntry;

	float lastTime;
	float nextTime;

	Transform trans;
	Rigidbody body;
	SailBoat sailBoat;
	Spinnaker spinnaker;
	Material boatMaterialInstance;
	Color materialColor;

	bool hasDataLeft;

	public float OverlapRadius = 1.5f; 
	public float OverlapFadeSpeed = 1f;
	public float OverlapMaterialMinAlpha = 0.33f;
	Collider[] overlapBuffer = new Collider[3];

	/// <summary>
	/// If the path holds fewer ints than one entry, the component disables itself before body,
	/// sailBoat and trans are set, so FixedUpdate never runs.
	/// </summary>
	void Start ()
	{
		pathIndex = 0;
		GetComponentInChildren<WindFlow>().gameObject.SetActive(false);

		// Ugly material config switch
		Renderer[] rens = GetComponentsInChildren<Renderer>();
		// A single copy replaces every renderer's material except the ignored ones, so one alpha
		// change in FixedUpdate fades the whole hull at once.
		boatMaterialInstance = new Material(BoatMaterial);
		materialColor = boatMaterialInstance.color;
		for (int i = 0; i < rens.Length; i++) {
			bool ignore = false;
			for (int j = 0; j < IgnoreMaterials.Length; j++) {
				if (rens[i].sharedMaterial == IgnoreMaterials[j]) {
					ignore = true;
					break;
				}
			}

			if (ignore)
				continue;

			rens[i].material = boatMaterialInstance;
		}


		if (Path.GetPath().Count < PathEntry.StepSize) {
			enabled = false;
			return;
		}

		// disable collisions and forces while playing path
		body = GetComponent<Rigidbody>();
		sailBoat = GetComponent<SailBoat>();
		spinnaker = GetComponentInChildren<Spinnaker>();
		sailBoat.DisableForces = true;
		body.isKinematic = true;

		trans = transform;

		lastEntry = PathEntry.GetEntry(Path.GetPath(), pathIndex);
		pathIndex += PathEntry.StepSize;
		nextEntry = PathEntry.GetEntry(Path.GetPath(), pathIndex);

		// The clock is cumulative: with DeltaTimes 0.5 and 0.2, lastTime is 0.5 and nextTime is
		// 0.7. Because time starts at 0, InverseLerp holds the boat at the first entry until 0.5 s
		// has passed.
		lastTime = lastEntry.DeltaTime;
		nextTime = lastTime + nextEntry.DeltaTime; 

		trans.position = lastEntry.Pos;
		trans.rotation = lastEntry.Rotation;
		time = 0;

		hasDataLeft = true;
	}

	void FixedUpdate ()
	{
		float prevAlpha = materialColor.a;
		// More than one collider inside OverlapRadius on OverlapLayer counts as crowded. Alpha
		// then moves by fixedDeltaTime * OverlapFadeSpeed, clamped to OverlapMaterialMinAlpha..1.
		// With the defaults and a 0.02 s step, it fades from 1 to 0.33 in about 34 steps.
		if (Physics.OverlapSphereNonAlloc(trans.position, OverlapRadius, overlapBuffer, OverlapLayer) > 1) {
			materialColor.a = Mathf.Clamp(materialColor.a - Time.fixedDeltaTime * OverlapFadeSpeed, OverlapMaterialMinAlpha, 1);
		} else {
			materialColor.a = Mathf.Clamp(materialColor.a + Time.fixedDeltaTime * OverlapFadeSpeed, OverlapMaterialMinAlpha, 1);
		}
		if (prevAlpha != materialColor.a) {
			boatMaterialInstance.color = materialColor;
		}

		if (body.position.y < -100)
			gameObject.SetActive(false);
		
		if (!hasDataLeft)
			return;
		
		time += Time.fixedDeltaTime;

		float pos = Mathf.InverseLerp(lastTime, nextTime, time);
		body.MovePosition(Vector3.Lerp(lastEntry.Pos, nextEntry.Pos, pos));
		body.MoveRotation(Quaternion.Lerp(lastEntry.Rotation, nextEntry.Rotation, pos));

		// Sail values above 1.1 carry a back-sail flag. For example, 1.6 becomes a main sail of
		// 0.6 with the spinnaker at 1. Values at or below 1.1 leave the spinnaker at 0.
		var sailPos = Mathf.Lerp(lastEntry.SailPos, nextEntry.SailPos, pos);

		bool backSail = false;
		if (sailPos > 1.1f) {
			sailPos -= 1;
			backSail = true;
		}

		if (spinnaker != null)
			spinnaker.SailPos = (backSail ? 1 : 0);
		
		sailBoat.SailPos = sailPos;

		// The path advances at most one entry per physics step. The new lastTime equals the old
		// nextTime, so the timeline stays continuous.
		if (pos >= 1) {
			// next movement
			if (pathIndex + PathEntry.StepSize < Path.GetPath().Count) {
				pathIndex += PathEntry.StepSize;
				lastEntry = nextEntry;
				nextEntry = PathEntry.GetEntry(Path.GetPath(), pathIndex);

				lastTime += lastEntry.DeltaTime;
				nextTime = lastTime + nextEntry.DeltaTime;
			}
			// final
			else {
				var fwd = trans.forward;
				// Converts forward into a yaw measured clockwise from +z. Forward (0,0,1) gives
				// atan2 = 90°, so -90 + 90 = 0. Forward (1,0,0) gives 0, so the yaw is 90.
				float ang = Mathf.Atan2(fwd.z, fwd.x);
				ang = (-ang * Mathf.Rad2Deg) + 90;
				sailBoat.TargetRotation = ang;
				sailBoat.SailPos = 1;

				sailBoat.DisableForces = false;
				body.isKinematic = false;
				hasDataLeft = false;
			}
		}
	}

	void OnDrawGizmosSelected ()
	{
		if (Path != null) {
			Vector3 last = Vector3.zero;
			var list = Path.GetPath();
			for (int i = 0; i < list.Count; i += PathEntry.StepSize) {
				var pos = PathEntry.ToVec3(list, i);
				if (i > 0) {
					Debug.DrawLine(last, pos);
				}
				last = pos;
			}
		}
	}
}
