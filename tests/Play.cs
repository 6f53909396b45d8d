// The shared fixture: each test gets a fresh world (its own data folder) booted from the example's scenes, and
// drives it with the example's input (clicks, keys, drags, waiting frames). The engine is one world per process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected readonly string Dir = Directory.CreateTempSubdirectory("sail-test").FullName;
    protected readonly List<string> Logs = new List<string>();
    StandInServer.GhostServer server;

    protected string ServerDir => Path.Combine(Dir, "server");
    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static SavedData Save => Dependencies.Get<Persistent>().SavedData;

    // A fresh world signed in as `user` (null: sign-in fails) with `save` in its PlayerPrefs, the stand-in server when
    // `serve`, booted from "Loading" and waited on until the main menu is up (unless `toMenu` is false).
    protected void Boot(string user = "Tester", SavedData save = null, bool serve = false, bool toMenu = true, int width = 1080, int height = 1920)
    {
        Environment.SetEnvironmentVariable("SOCIAL_USER", user);
        if (save != null)
            File.WriteAllText(Path.Combine(Dir, "PlayerPrefs.json"),
                JsonMapper.ToJson(new Dictionary<string, string> { ["json" + SavedData.DataFormatVersion] = JsonMapper.ToJson(save) }));
        if (serve) server = StartServer(ServerDir);
        World(width, height);
        Scenes.Register();
        Host.Boot("Loading");
        if (toMenu) Loaded("MainMenu");
    }

    // An empty fresh world, its log kept in Logs.
    protected void World(int width = 1080, int height = 1920)
    {
        Logs.Clear();
        Host.Reset(Dir, width, height);
        Application.logMessageReceived += (c, s, t) => Logs.Add(t + ": " + c);
    }

    static StandInServer.GhostServer StartServer(string dir)
    {
        for (int i = 0; ; i++)
            try { return StandInServer.GhostServer.Start(dir); }
            catch (HttpListenerException) when (i < 100) { Thread.Sleep(100); } // the port is still held by another run
    }

    protected void StopServer() { server?.Dispose(); server = null; }

    // A recorded path of `user` over `time` seconds sailing straight up Level_1's line (z 0 to 240) in `sail` seconds.
    protected static RecordedPath Recorded(string user, float time, float sail = 0)
    {
        var data = new List<int>();
        for (int i = 0; i <= 24; i++)
            PathEntry.AddEntry(data, new PathEntry { Pos = new Vector3(0, 0, i * 10), Rotation = Quaternion.identity, SailPos = 1, DeltaTime = (sail > 0 ? sail : time) / 24 });
        var p = new RecordedPath { UserId = user, Time = time, BoatType = BoatType.ShoeBoat, LevelId = "Level_1-1", TimeStamp = 1 };
        p.SetPath(data);
        return p;
    }

    // The same, stored on the stand-in server as a ghost of Level_1.
    protected void Ghost(string user, float time, float sail = 0)
    {
        var dir = Path.Combine(ServerDir, "Level_1-1");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, user + ".json"), JsonMapper.ToJson(Recorded(user, time, sail)));
    }

    public void Dispose()
    {
        Host.Reset(Dir);
        server?.Dispose();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }

    protected static void Wait(float seconds) => Host.Run(seconds);

    // Runs frames until `done` holds (at most `max` seconds of unscaled time).
    protected static void Until(Func<bool> done, float max = 20, string what = null)
    {
        for (float t = 0; !done(); t += Host.FrameStep)
        {
            Assert.True(t < max, "timed out waiting for " + (what ?? "a condition"));
            Host.Frame();
        }
    }

    // Waits until `scene` is active and the loading screen is gone.
    protected static void Loaded(string scene) =>
        Until(() => Scene == scene && Object.FindObjectsOfType<LoadingScreen>().Length == 0, 20, scene);

    protected static GameObject Find(string name) => Commands.Find(name);

    protected static void Click(string name)
    {
        var go = Find(name);
        Assert.True(go != null, "no active " + name);
        Host.Frame();
        Assert.Equal("clicked " + go.name, Host.Click(go));
        Host.Frame();
    }

    protected static void Key(KeyCode k) { Host.KeyDown(k); Host.Frame(); Host.KeyUp(k); Host.Frame(); }

    // A mouse drag in screen pixels, as the example's `drag` does.
    protected static void Drag(float x1, float y1, float x2, float y2, float seconds)
    {
        int frames = Math.Max(1, (int)Math.Round(seconds / Host.FrameStep));
        for (int i = 0; i <= frames; i++)
        {
            Host.SetMouse(Vector2.Lerp(new Vector2(x1, y1), new Vector2(x2, y2), i / (float)frames), true);
            Host.Frame();
        }
        Host.SetMouse(new Vector2(x2, y2), false);
        Host.Frame();
    }

    // Opens level select, clicks the n-th race and waits until it has started (ghosts loaded, the stopwatch running).
    protected static void Race(int n)
    {
        Click("LevelSelectBtn");
        Until(() => Find("LevelEntry(Clone)#" + n) != null, 5);
        Click("LevelEntry(Clone)#" + n);
        Loaded("Level_" + n);
        Started();
    }

    protected static void Started() =>
        Until(() => Dependencies.Get<Track>(false)?.StopWatch.TimeSinceStartFloat > 0, 20, "the race start");

    // Holds the mouse at a screen point until `done`.
    protected static void Hold(float x, float y, Func<bool> done, float max = 20)
    {
        Host.SetMouse(new Vector2(x, y), true);
        Until(done, max);
        Host.SetMouse(new Vector2(x, y), false);
        Host.Frame();
    }

    protected static SailBoat Boat => Dependencies.Get<Game>().PlayerSailBoat;

    // Sails the race out: the sail let out along the bottom strip, then the arrow keys steer for the player's next
    // checkpoint until the level-complete panel shows.
    protected static void Sail(float max = 300)
    {
        Drag(0, 60, 1080, 60, 0.2f);
        var held = KeyCode.None;
        Until(() =>
        {
            var racer = Dependencies.Get<Player>().GetComponent<TrackRacer>();
            var to = racer.NextCheckpoint - Boat.transform.position;
            float err = Mathf.DeltaAngle(Boat.transform.eulerAngles.y, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg);
            var want = err > 3 ? KeyCode.RightArrow : err < -3 ? KeyCode.LeftArrow : KeyCode.None;
            if (want != held)
            {
                if (held != KeyCode.None) Host.KeyUp(held);
                if (want != KeyCode.None) Host.KeyDown(want);
                held = want;
            }
            return Find("LevelCompletePanel(Clone)") != null;
        }, max, "the race's end");
        if (held != KeyCode.None) Host.KeyUp(held);
    }

    // Every active, non-empty text on screen.
    protected static List<string> Texts() =>
        Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text).ToList();
    protected static bool Shown(string text) => Texts().Any(t => t.Contains(text));
    protected static string Text(string name) => Find(name).GetComponent<Text>().text;

    // The save as written to the PlayerPrefs file.
    protected SavedData Saved()
    {
        var prefs = JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(Dir, "PlayerPrefs.json")));
        return JsonMapper.ToObject<SavedData>(prefs["json" + SavedData.DataFormatVersion]);
    }

    protected bool Logged(string text) => Logs.Any(l => l.Contains(text));

    // A save with `n` race results (Level_1.., 30 s each).
    protected static SavedData Completed(int n, Action<SavedData> more = null)
    {
        var s = new SavedData { LastDailyRewardDate = DateTime.Now };
        for (int i = 1; i <= n; i++) s.SaveResult("Level_" + i, 30);
        more?.Invoke(s);
        return s;
    }
}
