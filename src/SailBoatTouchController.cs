/*
 * Turns screen touches into sailing input. Touches that begin in the bottom strip of the screen
 * become the sail finger, and horizontal drags move SailPos between 0 and 1. A touch that begins
 * elsewhere becomes the steering finger. It either drives the on-screen steering dial through
 * SteeringVisuals or, with tank steering enabled, sets a left or right direction. Each finger ID
 * is held until that touch ends. The controller registers itself in Awake so that other components
 * can fetch it, and it re-lays out the sail slider a few frames after the screen width changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using fenladex.input;

public class SailBoatTouchController : MonoBehaviour
{
    public SteeringVisuals Steering;

    public RectTransform SailSlider;

    [Space]
    public DownButton Spinnaker;
    public GameObject SpinnakerUpIcon, SpinnakerDownIcon;

    [Space]
    public float SailTouchScreenPercentage = 0.1f;    
    public float SailSliderMargs = 30f;

    [Space]
    public Rect TouchIgnoreArea;
    


    private TouchInputV2 input;
    private RectTransform rectTrans;
    private GameSettings settings;

    /// <summary>
    /// A value of -1 means no finger is assigned. SuppressSteering and SuppressSail reset these
    /// values to -1, which frees the slot for the next new touch.
    /// </summary>
    private int fingerIdSteer = -1;
    private int fingerIdSail = -1;

    private Vector2 center;
    private float lastSailTouch;


    /// <summary>
    /// Set to -1 or 1 from the half of the screen the steering finger is on, and to 0 when no
    /// steering finger is held.
    /// </summary>
    public int TankSteerDirection { get; private set; }
    public float TargetRotation { get { return Steering.TargetRotation; } }
    public bool SteerActive { get { return Steering.SteerActive; } }
    public bool SteerVisible { get { return Steering.Visible; } }
    public float SailPos { get; private set; }

    public float CurrentBoatRotation { set { Steering.CurrentBoatRotation = value; } }

    public bool SpinnakerActive { get; private set; }
    public bool ShowSpinnakerBtn { set { Spinnaker.gameObject.SetActive(value); } }


    private void Awake ()
    {
        // Registered in Awake because other components fetch this controller in their own Start.
        Dependencies.Set<SailBoatTouchController>(this);
    }


    void Start ()
    {
        SailPos = 0.25f;

        settings = Dependencies.Get<Persistent>().SavedData.Settings;

        input = Dependencies.Get<TouchInputV2>();
        rectTrans = GetComponent<RectTransform>();

        Steering.Hide(true);

        ToggleSpinnaker(false);
        Spinnaker.onClick.AddListener(() =>
        {
            ToggleSpinnaker(!SpinnakerActive);
        });

        UpdateSailSlider();
    }


    void ToggleSpinnaker (bool b)
    {
        SpinnakerActive = b;
        SpinnakerUpIcon.SetActive(!b);
        SpinnakerDownIcon.SetActive(b);
    }

    /// <summary>
    /// Maps a pixel position to coordinates centered on this rect and scaled to its size. For
    /// example, on a 1920×1080 screen the pixel (960,540) becomes (0,0), and (1920,1080) becomes
    /// half the rect's size.
    /// </summary>
    Vector2 PixelToCanvas (Vector2 pixel)
    {
        var screen = new Vector2(Screen.width, Screen.height);
        pixel.x = pixel.x / screen.x - 0.5f;
        pixel.y = pixel.y / screen.y - 0.5f;
        pixel.Scale(rectTrans.rect.size);
        return pixel;
    }


    public void SuppressSteering ()
    {
        fingerIdSteer = -1;
    }


    public void SuppressSail ()
    {
        fingerIdSail = -1;
    }


    void Update ()
    {
        var count = input.TouchCount;
        for (int i = 0; i < count; i++)
        {
            var touch = input.GetTouch(i);

            // A touch is skipped only when both slots are taken and it matches neither. While a
            // slot is free, every touch is examined, so a new finger can claim it.
            if ((fingerIdSteer != -1 && touch.FingerId != fingerIdSteer) && (fingerIdSail != -1 && touch.FingerId != fingerIdSail))
            {
                continue;
            }

            if (touch.Phase == TouchPhase.Began)
            {
                var relPos = new Vector2();
                relPos.x = touch.Position.x / Screen.width;
                relPos.y = touch.Position.y / Screen.height;

                if (!TouchIgnoreArea.Contains(relPos))
                {
                    // The sail finger is assigned first. The continue stops the same began touch
                    // from falling through to the moved and ended handling in this frame.
                    bool sail = relPos.y < SailTouchScreenPercentage;

                    if (sail && fingerIdSail == -1)
                    {
                        fingerIdSail = touch.FingerId;
                        lastSailTouch = touch.Position.x;
                        continue;
                    }
                    if (!sail && fingerIdSteer == -1)
                    {
                        fingerIdSteer = touch.FingerId;
                        center = PixelToCanvas(touch.Position);
                        // With tank steering, no dial is shown; only the steering finger's screen
                        // half is used.
                        if (!settings.UseTankSteer)
                        {
                            Steering.Show(center);
                        }
                        continue;
                    }
                }
            }

            if (touch.Phase == TouchPhase.Moved || touch.Phase == TouchPhase.Stationary)
            {
                if (touch.FingerId == fingerIdSail)
                {
                    var delta = touch.Position.x - lastSailTouch;
                    lastSailTouch = touch.Position.x;

                    // Dragging across the full screen width changes SailPos by 1. For example, a
                    // 108 px drag on a 1080 px wide screen adds 0.1, and the clamp keeps the
                    // result between 0 and 1.
                    SailPos = Mathf.Clamp01(SailPos + delta / Screen.width);
                    UpdateSailSlider();
                }

                if (touch.FingerId == fingerIdSteer)
                {
                    if (settings.UseTankSteer)
                    {
                        TankSteerDirection = touch.Position.x < Screen.width / 2f ? -1 : 1;
                    }
                    else
                    {
                        var pos = PixelToCanvas(touch.Position);
                        // The dial uses the offset from the point where the finger first landed,
                        // not from the screen center.
                        var delta = pos - center;
                        Steering.Steer(delta);
                    }
                }
            }

            if (touch.Phase == TouchPhase.Ended || touch.Phase == TouchPhase.Canceled)
            {
                if (touch.FingerId == fingerIdSail)
                {
                    fingerIdSail = -1;
                }

                if (touch.FingerId == fingerIdSteer)
                {
                    fingerIdSteer = -1;
                }
            }
        }

        // This runs after all touches have been handled, so it also covers the case where the
        // steering finger was freed by SuppressSteering rather than by lifting.
        if (fingerIdSteer == -1)
        {
            if (SteerVisible)
            {
                Steering.Hide(false);
            }

            TankSteerDirection = 0;
        }


        // A width change sets a countdown of -3. The slider is repositioned on the third Update,
        // counting the one that noticed the change, instead of at once.
        if (lastScreenWidth != Screen.width)
        {
            lastScreenWidthDelay = -3;
            lastScreenWidth = Screen.width;
        }
        if (lastScreenWidthDelay < 0)
        {
            lastScreenWidthDelay++;
            if (lastScreenWidthDelay == 0)
            {
                UpdateSailSlider();
            }
        }
    }


    private int lastScreenWidth;
    private int lastScreenWidthDelay;

    void UpdateSailSlider ()
    {
        var pos = SailSlider.localPosition;
        // Maps SailPos 0–1 onto the rect width less the margin, centered on the rect. For example,
        // SailPos 0.25 with a width of 800 and a margin of 30 gives (0.25−0.5)×770 = −192.5.
        pos.x = (SailPos - 0.5f) * (rectTrans.rect.size.x - SailSliderMargs);
        SailSlider.localPosition = pos;
    }
}
