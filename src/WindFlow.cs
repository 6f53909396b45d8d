/*
 * Shows the airflow on a sail with a LineRenderer, in local space and scaled by WindFlowSizeMul.
 * Point 0 points upwind and point 2 along the sail's current force. The material's texture scrolls
 * at a rate set by the size of that force.
 */
using UnityEngine;

public class WindFlow : MonoBehaviour
{
    Material flowMat;
    float flowMatScroll;

    [Space]
    public float WindFlowSizeMul = 5;
    public float ScrollSpeedMul = -1.5f;
    [Range(0f, 1f)]
    public float ScrollSpeedForceMin = 0.4f;

    Sail sail;
    WindManager windManager;

    LineRenderer line;

    void Start()
    {
        line = GetComponent<LineRenderer>();
        sail = GetComponentInParent<Sail>();
        windManager = Dependencies.Get<WindManager>(false);
        flowMat = GetComponent<Renderer>().material;
        flowMatScroll = 0;
    }

    void Update()
    {
        Vector3 localWind = -transform.InverseTransformVector(windManager.WindDirection);
        Vector3 localSail = transform.InverseTransformVector(sail.Force);
        line.SetPosition(0, localWind * WindFlowSizeMul);
        line.SetPosition(2, localSail * WindFlowSizeMul);

        Vector2 scroll = flowMat.mainTextureOffset;
        // The floor keeps the texture moving when the sail gives little force; the negative
        // default ScrollSpeedMul scrolls it toward negative x.
        float sailMag = Mathf.Max(ScrollSpeedForceMin, localSail.magnitude);
        flowMatScroll += sailMag * ScrollSpeedMul * Time.deltaTime;
        scroll.x = flowMatScroll;
        flowMat.mainTextureOffset = scroll;
    }
}
