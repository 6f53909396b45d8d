/*
 * Keeps arrow markers on the HUD pointing at world targets as seen by the main camera.
 * AddIndicator spawns a marker and returns its PositionData for the caller to update. Once the
 * player is known, Update recomputes the usable half-size each frame and places and rotates every
 * marker, either on a fixed circle or clamped to the HUD edges.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class DirectionIndicators : MonoBehaviour {
    public float EdgeMargs = 20f;
    public GameObject IndicatorPrefab;

    [Space]
    public bool UseCircle = true;

    public float CircleRadius = 300f;
    public float CircleHideRadius = 100f;

    private Vector2 hudSize;
    private List<PositionData> indicators;
    private Camera mainCam;

    private RectTransform rectTrans;
    private Player player;

    private void Awake() {
        indicators = new List<PositionData>();
        mainCam = Camera.main;
        rectTrans = GetComponent<RectTransform>();
    }

    private IEnumerator Start() {
        yield return new WaitUntil(() => Dependencies.Get<Game>().IsPlayerReady);

        player = Dependencies.Get<Player>();
    }

    public PositionData AddIndicator(Transform worldTrans) {
        var go = Instantiate(IndicatorPrefab, transform, false);

        var data = new PositionData();
        data.WorldTrans = worldTrans;
        data.DirectionIndicator = go.transform;
        indicators.Add(data);

        return data;
    }

    private void Update() {
        if (player == null) {
            return;
        }

        // Half of the rect size minus the margin: an 800x600 HUD with EdgeMargs 20 gives 380x280,
        // the largest offset from the centre a marker may use.
        hudSize = rectTrans.rect.size / 2f;
        hudSize.x -= EdgeMargs;
        hudSize.y -= EdgeMargs;

        var playerPos = player.transform.position;
        foreach (var pos in indicators) {
            var worldPos = pos.WorldPos;
            // A set transform overrides WorldPos, so a caller can track a moving object or write
            // positions itself.
            if (pos.WorldTrans != null) {
                worldPos = pos.WorldTrans.position;
            }

            PositionIndicator(worldPos, pos.DirectionIndicator, playerPos);
        }
    }

    private void PositionIndicator(Vector3 worldPos, Transform indicator, Vector3 playerPos) {
        // Get position
        var screenPos = mainCam.WorldToViewportPoint(worldPos);
        // Shifts the viewport point so the screen centre is the origin, giving a range of -0.5 to
        // 0.5 for on-screen points.
        screenPos.x -= 0.5f;
        screenPos.y -= 0.5f;

        // A point behind the camera projects mirrored, so flipping it makes the marker point
        // toward the target's real side.
        if (screenPos.z < 0) {
            screenPos.x = -screenPos.x;
            screenPos.y = -screenPos.y;
        }

        screenPos.z = 0;
        var finalPos = screenPos;
        // Scales to HUD units: viewport x 0.25 with a 380 half-width gives 190.
        finalPos.x *= hudSize.x * 2;
        finalPos.y *= hudSize.y * 2;
        if (UseCircle) {
            // Targets within CircleHideRadius of the centre are parked far off-screen. Others sit
            // at CircleRadius in their direction, so 190 becomes 300 with the defaults.
            if (finalPos.sqrMagnitude < CircleHideRadius * CircleHideRadius) {
                indicator.localPosition = Vector3.one * 10000;
            } else {
                indicator.localPosition = finalPos.normalized * CircleRadius;
            }
        } else {
            // On-screen targets show at their own position unless they are within 0.35 viewport
            // units of the centre.
            if (Mathf.Abs(screenPos.x) < 0.5 && Mathf.Abs(screenPos.y) < 0.5) {
                if (screenPos.sqrMagnitude < 0.35f * 0.35f) {
                    indicator.localPosition = Vector3.one * 10000;
                } else {
                    indicator.localPosition = finalPos;
                }
            } else {
                // OutSide of target zone
                var center = Vector2.zero;

                // Far-off defaults make the other edge win when an axis is zero and no crossing is
                // computed for it.
                var posLeftRight = Vector2.one * 10000;
                var posTopBottom = Vector2.one * 10000;

                // Check right
                if (finalPos.x > 0) {
                    LineIntersectionPoint(center, finalPos, new Vector2(hudSize.x, -1), new Vector2(hudSize.x, 1), ref posLeftRight);
                } else if (finalPos.x < 0) {
                    LineIntersectionPoint(center, finalPos, new Vector2(-hudSize.x, -1), new Vector2(-hudSize.x, 1), ref posLeftRight);
                }

                // Check top bottom
                if (finalPos.y > 0) {
                    LineIntersectionPoint(center, finalPos, new Vector2(-1, hudSize.y), new Vector2(1, hudSize.y), ref posTopBottom);
                } else if (finalPos.y < 0) {
                    LineIntersectionPoint(center, finalPos, new Vector2(-1, -hudSize.y), new Vector2(1, -hudSize.y), ref posTopBottom);
                }

                indicator.localPosition = posLeftRight.sqrMagnitude < posTopBottom.sqrMagnitude ? posLeftRight : posTopBottom;
            }
        }

        //  Calc rotation
        float rotZ = Mathf.Atan2(finalPos.y, finalPos.x);
        indicator.localEulerAngles = new Vector3(0, 0, rotZ * Mathf.Rad2Deg);
    }

    public class PositionData {
        public Transform WorldTrans;
        public Vector3 WorldPos;

        public Transform DirectionIndicator;
    }
}
