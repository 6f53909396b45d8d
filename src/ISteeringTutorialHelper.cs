/*
 * A steering lesson: Tutorial shows how to steer toward targetHeading and resolves once the boat
 * faces it.
 */
using UnityEngine;
using Promises;

public interface ISteeringTutorialHelper {
	Promise Tutorial (Vector3 targetHeading);
}
