/*
 * Records the boat's path during a race and uploads it as a ghost when the level ends. A
 * LevelStart event turns recording on. Update then takes a sample at most once per SampleInterval,
 * and only when the boat has moved more than SampleThresholdPosition since the last sample. On
 * LevelComplete, recording stops. If the player has a name, or nameless paths are allowed, and the
 * time is under three times the bronze time, the samples go into a RecordedPath that is sent
 * through GhostStorage.
 */
using System.Collections.Generic;
using fenladex;
using LitJson;
using UnityEngine;

public class PathRecorder : MonoBehaviour, IMeventListener<Mevent>
{
    public bool DrawDebug;
    public float SampleInterval = 0.1f;

    [Space] public float SampleThresholdPosition = 2f;
    private UnityEngine.Transform trans;
    private SailBoat sailBoat;
    private Spinnaker spinnaker;
    private float timeUntilNext;
    /// <summary>
    /// Caps the recording at 5000 samples, which is 25000 ints; samples after that are dropped.
    /// </summary>
    private const int MaxSamples = 5000;

    private float gameTime;
    private PathEntry lastEntry;
    private float lastEntryTime;
    private RecordedPath recordedPath;

    private bool record = false;
    /// <summary>
    /// Only one recorder is expected; a second Start logs an error and then takes over the
    /// reference.
    /// </summary>
    private static PathRecorder singleton;
    #region Start/End

    private void Start()
    {
        if (PathRecorder.singleton != null){
            Debug.LogError("PathRecorder is singleton, does not belong here " + gameObject.name);
        }
        PathRecorder.singleton = this;

        trans = transform;
        sailBoat = GetComponent<SailBoat>();
        spinnaker = GetComponentInChildren<Spinnaker>();
        timeUntilNext = 0f;
        gameTime = 0f;
        lastEntryTime = 0f;
        data.Clear();

        lastEntry = new PathEntry();
        // A y of float.MaxValue puts the stored position immeasurably far away, so the first
        // sample after recording starts passes the distance check.
        lastEntry.Pos = new Vector3(0, float.MaxValue, 0);
        record = false;

        MeventDispatcher<Mevent>.Instance.AddListener(this);
    }

    private void OnDestroy()
    {
        MeventDispatcher<Mevent>.Instance.RemoveListener(this);
        PathRecorder.singleton = null;
    }

    #endregion

    #region Update

    private void Update()
    {
        gameTime += Time.deltaTime;
        // Both timers run even while not recording, so gameTime counts from Start, and the first
        // DeltaTime covers the time since then.
        timeUntilNext -= Time.deltaTime;

        if (!record) return;

        if (timeUntilNext < 0)
        {
            timeUntilNext = SampleInterval;

            var curPos = trans.position;

            if ((curPos - lastEntry.Pos).magnitude > SampleThresholdPosition)
            {
                lastEntry.Pos = curPos;
                lastEntry.Rotation = trans.rotation;

                // A spinnaker set above 0.5 adds 1 to the sail value, so one number carries both
                // sail states.
                if ((spinnaker != null) && (spinnaker.SailPos > .5f))
                {
                    lastEntry.SailPos = sailBoat.SailPos + 1;
                }
                else
                {
                    lastEntry.SailPos = sailBoat.SailPos;
                }

                // DeltaTime is the time since the previous stored sample, not since the previous
                // check.
                lastEntry.DeltaTime = gameTime - lastEntryTime;
                lastEntryTime = gameTime;

                // data.Count divided by StepSize is the number of samples stored.
                if (data.Count/PathEntry.StepSize < MaxSamples)
                {
                    PathEntry.AddEntry(data, lastEntry);
                }
            }
        }
    }

    #endregion

    #region Networking

    public void DisableRecording()
    {
        record = false;
    }

    public void OnMevent(Mevent mevent)
    {
        if (mevent.Type == Mevent.MeventType.LevelComplete)
        {
            if (record)
            {
                record = false;
                var currentLevel = Dependencies.Get<LevelManager>().CurrentLevel;
                var username = Dependencies.Get<SocialWrapper>().UserName;
                var time = mevent.Time;

                if ((username != SocialWrapper.DefaultUsername) || (GameConfig.AllowNamelessPaths))
                {
                    // For example, with a bronze time of 60, only finishes under 180 are uploaded.
                    if (time < currentLevel.BronzeTime*3f)
                    {
                        var savedData = Dependencies.Get<Persistent>().SavedData;
                        var boatType = currentLevel.Category == BoatCategory.Large
                            ? savedData.SelectedLargeBoat
                            : savedData.SelectedSmallBoat;

                        recordedPath = new RecordedPath();
                        recordedPath.CountryCode = "-";
                        recordedPath.UserId = username;
                        recordedPath.BoatType = boatType;
                        recordedPath.LevelId = currentLevel.Id + "-" + currentLevel.Version;
                        recordedPath.Time = mevent.Time;
                        // SetPath writes the comma-separated Path string from the list at this
                        // moment.
                        recordedPath.SetPath(data);
                        Dependencies.Get<GhostStorage>().SavePath(recordedPath);
                    }
                }
            }
            //Everything done
        }
        else if (mevent.Type == Mevent.MeventType.LevelStart)
        {
            record = true;
        }
    }

    #endregion

    /// <summary>
    /// The list is static, so it outlives each recorder, and Start clears it for the next race. Its
    /// capacity holds MaxSamples entries plus a little slack, so the list does not grow while
    /// recording.
    /// </summary>
    private static List<int> data = new List<int>(PathEntry.StepSize * (MaxSamples + 10));
}
