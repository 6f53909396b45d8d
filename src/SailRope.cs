/*
 * Draws the sail's rope as LineRenderer points in local space. Point 1 is a midpoint that sags
 * down and back by (1 − CurrentSailPos)·SlackAmount, and point 2 is the sail's RopeOffset; point 0
 * is left as set.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class SailRope : MonoBehaviour
{
    public Sail ConnectedSail;

    LineRenderer line;

    public float SlackAmount = 0.3f;

    void Start()
    {
        line = GetComponent<LineRenderer>();
    }


    void Update()
    {
        Vector3 worldConnected = ConnectedSail.transform.TransformPoint(ConnectedSail.RopeOffset);
        Vector3 connectedPos = transform.InverseTransformPoint(worldConnected);
        Vector3 towardsSailPos = connectedPos * 0.5f;

        float sailPosInvert = 1f - ConnectedSail.CurrentSailPos;

        // For example, a sail at 0.4 with SlackAmount 0.3 sags 0.18 on both y and z.
        towardsSailPos.y -= sailPosInvert * SlackAmount;
        towardsSailPos.z -= sailPosInvert * SlackAmount;

        line.SetPosition(1, towardsSailPos);
        line.SetPosition(2, connectedPos);
    }
}
