/*
 * Keeps a UI element over a world point. Each LateUpdate projects WorldPos, copied from
 * WorldTarget when one is set, into viewport space, centers it on zero and scales it to the parent
 * RectTransform's size. With OutsideScreenBehaviour on, a point off screen is moved to just inside
 * the edge along the line from the center. SetRotation can also turn the element toward that
 * point.
 */
using UnityEngine;

public partial class WorldAlignedGui : MonoBehaviour
{
    public Transform WorldTarget;
    [Header("Outside Screen (optional)")] public bool OutsideScreenBehaviour;
    public bool SetRotation;

    private Camera mainCam;
    private RectTransform rectTrans;
    public Vector3 WorldPos { get; set; }

    public bool IsInsideScreen { get; private set; }

    private Vector2 hudSize;

    // Use this for initialization
    private void Start()
    {
        mainCam = Camera.main;
        rectTrans = transform.parent.GetComponent<RectTransform>();
        // This is half the parent rect's size, read once, so later resizes of the parent are not
        // picked up.
        hudSize = rectTrans.rect.size/2;
    }

    private void LateUpdate()
    {
        if (WorldTarget != null)
        {
            WorldPos = WorldTarget.position;
        }

        Vector3 screenPos = mainCam.WorldToViewportPoint(WorldPos);
        screenPos.x -= 0.5f;
        screenPos.y -= 0.5f;

        // Points behind the camera project mirrored, so negating the centered x and y flips them
        // back to the target's side.
        if (screenPos.z < 0)
        {
            screenPos.x = -screenPos.x;
            screenPos.y = -screenPos.y;
        }

        screenPos.z = 0;
        Vector3 pixelPos = screenPos;
        pixelPos.x *= hudSize.x*2;
        pixelPos.y *= hudSize.y*2;

        // Inside means within 0.5 of the center on both axes, which after the shift is the visible
        // viewport.
        IsInsideScreen = (Mathf.Abs(screenPos.x) < 0.5f && Mathf.Abs(screenPos.y) < 0.5f);

        if (OutsideScreenBehaviour)
        {
            AdvancedPositioning(screenPos, pixelPos);
        }
        else
        {
            transform.localPosition = pixelPos;
        }
    }

    private void AdvancedPositioning(Vector3 screenPos, Vector3 pixelPos)
    {
        if (IsInsideScreen)
        {
            transform.localPosition = pixelPos;
        }
        else
        {
            Vector2 center = Vector2.zero;
            // Both values start far away, so an axis whose line was not tested loses the
            // comparison below.
            Vector2 a = Vector2.one*10000;
            Vector2 b = Vector2.one*10000;
            // Using 96 percent of the half size keeps a clamped element slightly inside the edge.
            Vector2 hudRect = hudSize*0.96f;
            if (pixelPos.x > 0)
            {
                LineIntersectionPoint(center, pixelPos, new Vector2(hudRect.x, -1), new Vector2(hudRect.x, 1), ref a);
            }
            else if (pixelPos.x < 0)
            {
                LineIntersectionPoint(center, pixelPos, new Vector2(-hudRect.x, -1), new Vector2(-hudRect.x, 1), ref a);
            }

            if (pixelPos.y > 0)
            {
                LineIntersectionPoint(center, pixelPos, new Vector2(-1, hudRect.y), new Vector2(1, hudRect.y), ref b);
            }
            else if (pixelPos.y < 0)
            {
                LineIntersectionPoint(center, pixelPos, new Vector2(-1, -hudRect.y), new Vector2(1, -hudRect.y), ref b);
            }

            // a and b come from LineIntersectionPoint against the side line and the top or bottom
            // line, and the one nearer the center is used.
            transform.localPosition = (a.sqrMagnitude < b.sqrMagnitude) ? a : b;
        }

        if (SetRotation)
        {
            // The angle is the direction from the center to the point, and it is zero while the
            // point is on screen.
            float angle = IsInsideScreen ? 0 : Mathf.Atan2(pixelPos.y, pixelPos.x);
            transform.localEulerAngles = new Vector3(0, 0, angle*Mathf.Rad2Deg);
        }
    }
}
