/*
 * Bobs its object along its up axis in a sine wave around its starting local position, AnimDist
 * units each way, and deactivates the object once any level has been completed.
 */
using UnityEngine;
using fenladex;

public class FirstPlayNotifier : MonoBehaviour {

    public float AnimSpeed = 1f;
    public float AnimDist = 10f;

    Vector3 orgPos;

    void Start() {
        if(Dependencies.Get<Persistent>().LevelCompleteCount > 0) {
            this.gameObject.SetActive(false);
            return;
        }

        orgPos = transform.localPosition;
    }

    void Update() {
        transform.localPosition = orgPos + transform.up * Mathf.Sin(Time.time * AnimSpeed) * AnimDist;
    }
}
