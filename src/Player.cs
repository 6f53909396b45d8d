/*
 * Marks the player's boat: registers itself, and gives the boat's SailBoat.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	public SailBoat SailBoat { get; private set; }

	void Awake () {
		Dependencies.Set(this);
		SailBoat = GetComponent<SailBoat>();
	}
}
