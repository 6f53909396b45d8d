/*
 * Follows the player's boat from an offset and looks ahead along its velocity, easing both each
 * frame. Start waits until the game reports the player ready, then snaps into place zoomed out. It
 * eases back in once ghosts are loaded, when a GhostManager is registered. Distance is scaled by
 * distanceMul, which ChangeZoomMode tweens.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChaseCamera : MonoBehaviour
{
    [Header("Speeds")]
    public float MoveSpeed = 2;
    public float LookAtMoveSpeed = 2;
    [Header("Speed extra")]
    public float TimeScale = 1;

    [Header("Offsets")]
    public Vector3 PositionOffset = new Vector3(0, 2, -2);
    public float LeanDist = 2;
    public Vector3 lookAtUp = Vector3.up;
    public float ZoomOutDistanceMul = 3;
    public float YRotationOffset = 0;

    [Header("Other")]
    public float SkipDistance = 100;

    Vector3 lookAtPos;
    Transform trans;

    Rigidbody targetBody;

    float distanceMul = 1;

    IEnumerator Start()
    {
        // Begins at the zoomed-out distance; Start eases it to 1 later.
        distanceMul = ZoomOutDistanceMul;
        yield return new WaitUntil(() => { return Dependencies.Get<Game>(false).IsPlayerReady; });
        var sailBoat = Dependencies.Get<Game>(false).PlayerSailBoat;
        targetBody = sailBoat.Body;

        lookAtPos = sailBoat.transform.position;

        trans = transform;
        SnapTo(targetBody.position, targetBody.velocity);

        if(Dependencies.Has<GhostManager>())
        {
            yield return new WaitUntil(() => { return Dependencies.Get<GhostManager>(false).HasLoadedGhosts; });
        }

        ChangeZoomMode(false, 1.25f);
    }

    public void ChangeZoomMode(bool zoomOut, float easeDuration = 0.5f)
    {
        float distTarget = zoomOut ? ZoomOutDistanceMul : 1;
        // Tweens distanceMul with DOTween. PositionOffset is multiplied by it, so a value of 3
        // triples the offset.
        var t = DOTween.To(() => distanceMul, x => distanceMul = x, distTarget, easeDuration);
        t.SetEase(Ease.InOutCubic);
    }

    public void SnapTo(Vector3 targetPos, Vector3 forward)
    {
        trans.position = targetPos + PositionOffset * distanceMul;
        lookAtPos = targetPos + forward * LeanDist;
        trans.LookAt(lookAtPos, lookAtUp);
    }

    void LateUpdate()
    {
        if (targetBody == null)
        {
            // Also covers frames before Start has found the boat, when trans is still unset.
            return;
        }
        var target = targetBody.transform;

        // Snaps instead of sweeping when the target is suddenly far away.
        if (Vector3.Distance(target.position, trans.position) > SkipDistance)
        {
            SnapTo(targetBody.position, targetBody.velocity);
        }

        float dt = Time.deltaTime * TimeScale;

        Vector3 targetPos = target.position + PositionOffset * distanceMul;
        // Moves a fixed fraction of the gap each frame: MoveSpeed 2 at dt 0.016 closes about 3.2%.
        trans.position += (targetPos - trans.position) * MoveSpeed * dt;

        // The look target leads by velocity times LeanDist, so a faster boat pushes it further
        // ahead.
        Vector3 targetLookAt = target.position + targetBody.velocity * LeanDist;
        Vector3 towardsOriginal = (targetLookAt - lookAtPos) * LookAtMoveSpeed * dt;

        lookAtPos += towardsOriginal;
        trans.LookAt(lookAtPos, lookAtUp);


    }
}
