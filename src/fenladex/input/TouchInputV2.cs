/*
 * Each frame, Update turns either the device's touches or, where touch is not supported, the left
 * mouse button into TouchPoint2 records stored in touches. Readers check TouchCount, then read
 * them through GetTouch or Touch. Per-finger state lives in three dictionaries keyed by finger id:
 * where the finger went down, whether it started over GUI, and how long it has stayed still. The
 * two dictionaries of start data are filled when a finger is first seen and emptied when it ends.
 * Released taps near their start are chained with earlier nearby taps in lastTaps. Holding left
 * Alt with the mouse adds a second touch mirrored through the screen centre.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Random = UnityEngine.Random;

namespace fenladex.input
{
    /// <summary>
    /// One pointer as seen in one frame; positions are screen pixels, and the mouse always uses
    /// FingerId 0.
    /// </summary>
    public struct TouchPoint2
    {
        public Vector2 Position;
        /// <summary>
        /// Where the finger was first seen: at Began, or in the first frame it appears if that
        /// frame was not Began.
        /// </summary>
        public Vector2 StartedPos;
        public TouchPhase Phase;
        public float DeltaTime;

        public int FingerId;

        public bool IsOverGui;
        public bool StartedOnGui;

        /// <summary>
        /// Copied from the platform touch; the mouse path never sets it, so it stays 0 there.
        /// </summary>
        public int TapCount;
        /// <summary>
        /// Set only in the Ended frame, and only when the release is within tapLimit of the start;
        /// otherwise 0.
        /// </summary>
        public int StationaryTapCount;

        /// <summary>
        /// True once the finger has stayed still longer than LongTapLimit seconds.
        /// </summary>
        public bool IsLongTap;


        public Vector2 DistFromStart
        {
            get { return Position - StartedPos; }
        }
    }


    public class TouchInputV2 : MonoBehaviour
    {
        Vector2 lastMousePos;

        /// <summary>
        /// Both limits are in pixels, from Screen.dpi in Awake: at 320 dpi, 0.1 in gives 32 px and
        /// 0.2 in gives 64 px. If dpi reads 0, both are 0, so no touch ever counts as still or as a
        /// tap.
        /// </summary>
        float movedLimit;
        float tapLimit;


        [SerializeField]
        float LongTapLimit = 1.2f;

        /// <summary>
        /// Largest gap in seconds between neighbouring taps of one chain.
        /// </summary>
        [SerializeField]
        float StationaryTapTime = 0.5f;

        [SerializeField]
        float MovedLimitInches = 0.1f;

        [SerializeField]
        float TapLimitInches = 0.2f;


        struct Tap {
            public Vector2 Pos;
            public float Time;

            public Tap (float time, Vector2 pos)
            {
                Time = time;
                Pos = pos;
            }
        }


        /// <summary>
        /// Entries in these three dictionaries are keyed by finger id. They are overwritten at
        /// Began, so a Canceled finger's stale entry is replaced when that id goes down again.
        /// </summary>
        Dictionary<int, Vector2> downAt = new Dictionary<int, Vector2>();
        Dictionary<int, bool> startedOnGui = new Dictionary<int, bool>();
        Dictionary<int, float> stationaryTime = new Dictionary<int, float>();
        /// <summary>
        /// Earlier taps, oldest first, with their Time.time.
        /// </summary>
        List<Tap> lastTaps = new List<Tap>();

        /// <summary>
        /// Slot i holds Input.GetTouch(i). Slots are never cleared, so only the first TouchCount
        /// slots are current.
        /// </summary>
        TouchPoint2[] touches = new TouchPoint2[10];


        /// <summary>
        /// The limits are computed once; later changes to dpi or to the inch fields are not picked
        /// up.
        /// </summary>
        void Awake ()
        {
            movedLimit = Screen.dpi * MovedLimitInches;
            tapLimit = Screen.dpi * TapLimitInches;
            
            Dependencies.Set<TouchInputV2>(this);
        }


        /// <summary>
        /// Disabling stops Update, and zeroing TouchCount makes GetTouch throw instead of returning
        /// stale touches.
        /// </summary>
        public void Enable (bool enable)
        {
            enabled = enable;

            if (!enabled)
            {
                TouchCount = 0;
            }
        }


        /// <summary>
        /// The walk goes from the newest tap to the oldest. A tap joins the chain when it lies
        /// within tapLimit of this one and within StationaryTapTime of the last tap joined, which
        /// moves lastTime back. Taps that don't join and are more than 2 s old are dropped.
        /// Example: earlier taps at 10.0 and 10.3, now 10.55, limit 0.5: gaps 0.25 and 0.3 give a
        /// count of 3.
        /// </summary>
        int GetStationaryTapCount (Vector2 tapPos)
        {
            int tapCount = 1;
            
            float lastTime = Time.time;
            float firstTime = lastTime;

            for (int i = lastTaps.Count-1; i >= 0; i--)
            {
                var prev = lastTaps[i];
                
                if ((prev.Pos - tapPos).sqrMagnitude < tapLimit * tapLimit && lastTime - prev.Time < StationaryTapTime)
                {
                    tapCount++;
                    lastTime = prev.Time;
                }
                else
                {
                    if (firstTime - prev.Time > 2f)
                    {
                        lastTaps.RemoveAt(i);
                    }
                }
            }

            lastTaps.Add(new Tap(Time.time, tapPos));

            return tapCount;
        }


        void Update ()
        {
            if (HasTouch)
            {
                // The touch branch is taken whenever touch is supported, even with no finger down.
                TouchCount = Input.touchCount;

                for (int i = 0; i < Input.touchCount; i++)
                {
                    var touch = Input.GetTouch(i);

                    var tp = new TouchPoint2();
                    tp.Position = touch.position;
                    tp.Phase = touch.phase;
                    tp.FingerId = touch.fingerId;
                    
                    tp.TapCount = touch.tapCount;
                    tp.DeltaTime = touch.deltaTime;
                    tp.IsOverGui = EventSystem.current.IsPointerOverGameObject(tp.FingerId);

                    // A finger already down when first seen counts from here.
                    if (tp.Phase == TouchPhase.Began || !downAt.ContainsKey(tp.FingerId))
                    {
                        downAt[tp.FingerId] = tp.Position;
                        startedOnGui[tp.FingerId] = tp.IsOverGui;
                    }

                    // Keep track of how long finger has been stationary.
                    if (tp.Phase == TouchPhase.Began || tp.Phase == TouchPhase.Moved || !stationaryTime.ContainsKey(tp.FingerId))
                    {
                        stationaryTime[tp.FingerId] = 0f;
                    }
                    else
                    {
                        if (Vector2.Distance(downAt[tp.FingerId], tp.Position) < movedLimit)
                        {
                            stationaryTime[tp.FingerId] += Time.unscaledDeltaTime;
                        }
                    }
                    tp.StartedPos = downAt[tp.FingerId];
                    tp.StartedOnGui = startedOnGui[tp.FingerId];
                    tp.IsLongTap = stationaryTime[tp.FingerId] > LongTapLimit;

                    // Removing the entries lets the next touch with the same id start fresh.
                    if (tp.Phase == TouchPhase.Ended)
                    {
                        if (Vector2.Distance(downAt[tp.FingerId], tp.Position) < tapLimit)
                        {
                            tp.StationaryTapCount = GetStationaryTapCount(tp.Position);
                        }

                        downAt.Remove(tp.FingerId);
                        startedOnGui.Remove(tp.FingerId);
                        stationaryTime.Remove(tp.FingerId);
                    }

                    // Insert the generated touchpoint.
                    touches[i] = tp;
                }
            }

            // Mouse.
            else if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
            {
                var tp = new TouchPoint2();
                tp.Position = Input.mousePosition;
                tp.FingerId = 0;
                // Scaled frame time here, unlike the platform's own deltaTime on touches.
                tp.DeltaTime = Time.deltaTime;
                tp.IsOverGui = EventSystem.current.IsPointerOverGameObject();

                // The mouse has no phase of its own, so it is judged against last frame's
                // position: moving more than movedLimit pixels (32 at 320 dpi) means Moved.
                if (Vector2.Distance(lastMousePos, tp.Position) > movedLimit)
                {
                    tp.Phase = TouchPhase.Moved;
                }
                else
                {
                    tp.Phase = TouchPhase.Stationary;
                }

                // A press already held when first seen begins here.
                if (Input.GetMouseButtonDown(0) || !downAt.ContainsKey(tp.FingerId))
                {
                    tp.Phase = TouchPhase.Began;
                    downAt[tp.FingerId] = tp.Position;
                    startedOnGui[tp.FingerId] = tp.IsOverGui;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    // The Ended frame keeps its entries; the next frame with no button falls to
                    // the last branch, which clears them.
                    tp.Phase = TouchPhase.Ended;

                    if (Vector2.Distance(downAt[tp.FingerId], tp.Position) < tapLimit)
                    {
                        tp.StationaryTapCount = GetStationaryTapCount(tp.Position);
                    }
                }

                tp.StartedPos = downAt[tp.FingerId];

                // Keep track of how long finger has been stationary.
                if (tp.Phase == TouchPhase.Began || tp.Phase == TouchPhase.Moved)
                {
                    stationaryTime[tp.FingerId] = 0f;
                }
                else
                {
                    if (Vector2.Distance(downAt[tp.FingerId], tp.Position) < movedLimit)
                    {
                        stationaryTime[tp.FingerId] += Time.unscaledDeltaTime;
                    }
                }
                tp.StartedOnGui = startedOnGui[tp.FingerId];
                tp.IsLongTap = stationaryTime[tp.FingerId] > LongTapLimit;

                // Alt reports two touches, filled in slots 0 and 1.
                var holdingAlt = Input.GetKey(KeyCode.LeftAlt);
                TouchCount = holdingAlt ? 2 : 1;

                lastMousePos = tp.Position;

                // Simulate second finger while holding alt.
                if (holdingAlt)
                {
                    var tp2 = new TouchPoint2();
                    var center = new Vector2(Screen.width / 2f, Screen.height / 2f);

                    // Mirrored through the centre: on 1920x1080, (1160, 540) becomes (760, 540).
                    // Only position, id, phase and the GUI flag are set; the other fields stay
                    // default.
                    tp2.Position = -(tp.Position - center) + center;
                    tp2.FingerId = tp.FingerId + 1;
                    tp2.Phase = tp.Phase;
                    tp2.IsOverGui = tp.IsOverGui;

                    touches[1] = tp2;
                }

                touches[0] = tp;
            }
            else
            {
                // Reached only on devices without touch support. stationaryTime is left as is,
                // since Began resets it.
                TouchCount = 0;
                
                downAt.Clear();
                startedOnGui.Clear();
            }
        }


        /// <summary>
        /// Slot 0, which may hold an old touch when TouchCount is 0.
        /// </summary>
        public TouchPoint2 Touch
        {
            get { return touches[0]; }
        }


        public bool HasTouch
        {
            get { return Input.touchSupported; }
        }


        /// <summary>
        /// An index at or above TouchCount throws here; a negative index fails on the array access.
        /// </summary>
        public TouchPoint2 GetTouch (int index)
        {
            if (index >= TouchCount)
            {
                throw new System.Exception("Index out of bounds " + index);
            }

            return touches[index];
        }


        public int TouchCount { get; private set; }
    }
}
