/*
 * Every tenth frame, sets the field of view from the aspect ratio. An aspect of 0.5 or narrower
 * gives PortraitFov, and 1.5 or wider gives LandscapeFov. With the defaults, a square screen gives
 * 55.
 */
using UnityEngine;

public class CameraFovScreenRatio : MonoBehaviour
{
    Camera cam;
    public float PortraitFov = 60;
    public float LandscapeFov = 50;

    void Start()
    {
        cam = GetComponent<Camera>();
    }

    void Update()
    {
        if (Time.frameCount % 10 == 0)
        {
            float aspect = (float)Screen.width / Screen.height;
            cam.fieldOfView = Mathf.Lerp(PortraitFov, LandscapeFov, aspect - 0.5f);
        }
    }
}
