/*
 * Maps each BoatType to a GameObject through fenladex.ObjectMap and calls Dependencies.Set on itself
 * in Awake.
 */
using UnityEngine;

public class BoatMap : fenladex.ObjectMap<BoatType,GameObject> {

	protected override void Awake () {
		base.Awake();
		Dependencies.Set(this);
	}

}
