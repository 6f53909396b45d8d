/*
 * Keeps a fixed set of child islands around a moving boat by moving them ahead of it. Start waits
 * until the game reports the player is ready, then reads the boat's body and caches the child
 * transforms. Update does nothing until both exist. On each frame with a moving boat, any island
 * more than RelocateDistance away and behind the boat's heading is moved to a point SpawnDistance
 * ahead, turned up to AngleSpread degrees off the heading, and given a random yaw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class IslandRepeater : MonoBehaviour
{
    Rigidbody sailBoat;

    const float RelocateDistance = 60f;
    const float SpawnDistance = 50f;
    const float AngleSpread = 50f;
    const float CollisionDistance = 20f;

    Transform[] islands;


    IEnumerator Start ()
    {
        // Until this wait ends, sailBoat stays null and Update returns early, so islands is never
        // read before it is filled.
        yield return new WaitUntil(() => Dependencies.Get<Game>().IsPlayerReady);

        sailBoat = Dependencies.Get<Game>().PlayerSailBoat.Body;
        // Cache the array of islands because the transform.childs is slow to access every frame.
        islands = new Transform[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            islands[i] = transform.GetChild(i);
        }
    }


    void Update ()
    {
        if (sailBoat == null)
        {
            return;
        }
        
        Vector3 boatPos = sailBoat.position;
        Vector3 veloDir = sailBoat.velocity;

        // A near-zero velocity has no usable heading, and normalizing it would give a meaningless
        // direction.
        if (veloDir.magnitude < 0.001f)
        {
            return;
        }

        veloDir.Normalize();

        foreach (var island in islands)
        {
            // Check distance every frame.
            var diff = island.transform.position - boatPos;
            // Islands within 60 units are never moved, so the player never sees one jump.
            if (diff.sqrMagnitude < (RelocateDistance * RelocateDistance))
            {
                continue;
            }

            var dotProduct = Vector3.Dot(diff.normalized, veloDir);

            // A negative dot product means the island lies more than 90° away from the heading,
            // that is, behind the boat.
            if (dotProduct < 0f)
            {
                // Relocate the island.

                // New direction.
                var newDir = Quaternion.AngleAxis(Random.Range(-AngleSpread, AngleSpread), Vector3.up) * veloDir;
                    
                // New position.
                var newPos = boatPos + newDir * SpawnDistance;
                newPos.y = 0;

                foreach (var isle in islands)
                {
                    // The spot is 50 units from the boat, 10 fewer than the relocation threshold.
                    // If it lies within 20 units of any island, the whole Update returns, so the
                    // remaining islands wait until the next frame.
                    if ((isle.position - newPos).sqrMagnitude < CollisionDistance * CollisionDistance)
                    {
                        return;
                    }
                }


                Debug.DrawLine(boatPos, newPos, Color.blue, 1f);

                island.position = newPos;

                island.eulerAngles = new Vector3(0, Random.Range(0f, 360f), 0);
            }
        }
    }


    void OnDrawGizmosSelected ()
    {
        if (sailBoat == null)
        {
            return;
        }

        Vector3 boatPos = sailBoat.position;

        // Draws the two distances as rays in fixed directions, only to show their lengths in the
        // editor.
        Gizmos.DrawRay(boatPos, new Vector3(1, 0, 1).normalized * RelocateDistance);
        Gizmos.DrawRay(boatPos, new Vector3(1, 0, -0.5f).normalized * SpawnDistance);
    }
}
