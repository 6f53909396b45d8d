/*
 * Draws the touch steering dial: it pops up at a canvas position, tracks a drag offset into a
 * target heading, and shrinks away when hidden. TargetRotation and SteerActive are read by the
 * touch controller. CurrentBoatRotation is written back by the boat controller so that Update can
 * point the current-direction marker.
 */
using DG.Tweening;
using UnityEngine;

public class SteeringVisuals : MonoBehaviour
{
    [Space]
    public Transform SteerDirection;
    public Transform CurrentDirection;
    
    [Space]
    public float SliderRadius = 150f;    
    

    public bool Visible { get; private set; }
    public bool SteerActive { get; set; }
    public float TargetRotation { get; private set; }
    public float CurrentBoatRotation { private get; set; }

    Tweener sliderTween;


    void Start ()
    {
    }


    /// <summary>
    /// Any running scale tween is killed first, so a quick hide-then-show does not leave the
    /// fade-out callback deactivating the dial.
    /// </summary>
    public void Show (Vector2 canvasPos)
    {
        gameObject.SetActive(true);
        SteerDirection.gameObject.SetActive(false);

        transform.localPosition = canvasPos;
        transform.localScale = Vector3.one * 0.2f;

        if (sliderTween != null)
        {
            sliderTween.Kill();   
        }

        sliderTween = transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);

        Visible = true;
    }


    /// <summary>
    /// An immediate hide deactivates the dial straight away. Otherwise it shrinks over 0.3 s and
    /// then deactivates. Visible and SteerActive are cleared at once in both cases.
    /// </summary>
    public void Hide (bool immediate)
    {
        if (immediate)
        {
            gameObject.SetActive(false);
        }
        else
        {
            if (sliderTween != null)
            {
                sliderTween.Kill();
            }

            sliderTween = transform.DOScale(0.2f, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
            {
                gameObject.SetActive(false);
                sliderTween = null;
            });
        }

        Visible = false;
        SteerActive = false;
    }


    public void Steer (Vector2 delta)
    {
        // This is a dead zone of a quarter of SliderRadius, which is 37.5 canvas units with the
        // default of 150. Small offsets neither steer nor show the arrow.
        SteerActive = delta.magnitude > SliderRadius * 0.25f;

        SteerDirection.gameObject.SetActive(SteerActive);

        if (SteerActive)
        {
            delta.Normalize();

            var rot = Mathf.Atan2(delta.y, delta.x);

            // Converts the counter-clockwise angle from +x into a clockwise angle from up. An
            // offset straight up gives 0, and an offset to the right gives 90.
            TargetRotation = -rot * Mathf.Rad2Deg + 90;
            SteerDirection.localEulerAngles = new Vector3(0, 0, rot * Mathf.Rad2Deg);
        }
    }


    void Update ()
    {
        // Applies the inverse of the TargetRotation conversion, so a heading of 0 draws the marker
        // pointing up.
        CurrentDirection.localEulerAngles = new Vector3(0, 0, -CurrentBoatRotation + 90);
    }
}
