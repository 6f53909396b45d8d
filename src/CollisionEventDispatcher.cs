/*
 * Forwards this Rigidbody's OnCollisionEnter to the subscribers of OnCollisionEnterEvent, and does
 * nothing when there are none.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CollisionEventDispatcher : MonoBehaviour {

    public event System.Action<Collision> OnCollisionEnterEvent;

    void OnCollisionEnter(Collision collision) {
        if (OnCollisionEnterEvent != null) {
            OnCollisionEnterEvent(collision);
        }
    }
}
