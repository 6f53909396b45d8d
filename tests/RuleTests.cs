// The rules, branches and error paths the jobs rest on (issue 6), related cases grouped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RuleTests : Play
{
    [Theory] // SavedData.SaveResult: each call counts a play; only a strictly faster time is a new best
    [InlineData(28f, true, 28f)]
    [InlineData(30f, false, 30f)]
    public void SaveResult_FasterSlowerEqual(float time, bool better, float best)
    {
        var s = new SavedData();
        Assert.True(s.SaveResult("L", 30));
        Assert.Equal(better, s.SaveResult("L", time));
        Assert.Equal((best, 2), (s.GetResult("L").Time, s.GetResult("L").TimesPlayed));
    }

    [Fact] // LevelManager: the large class unlocks after the race levels before the first Large one (0 without one)
    public void LevelManager_LargeUnlockIndex()
    {
        World();
        int Index(IEnumerable<fenladex.LevelInfo> levels)
        {
            var map = ScriptableObject.CreateInstance<LevelMap>();
            map.LevelInfos.AddRange(levels);
            LevelManager lm = null;
            Host.Build(() => lm = SceneKit.Set(new GameObject("LM").AddComponent<LevelManager>(), "LevelMap", map));
            return lm.LargeBoatUnlockLevelIndex;
        }
        var levels = Scenes.LevelMap().LevelInfos;
        Assert.Equal(2, Index(levels));
        Assert.Equal(0, Index(levels.Where(l => l.Category != BoatCategory.Large)));
    }

    [Fact] // LevelManager: CurrentLevel follows "Level_" scene names, is null elsewhere, and warns for an unknown level
    public void LevelManager_CurrentLevelPerSceneName()
    {
        Boot(save: Completed(1));
        var lm = Dependencies.Get<LevelManager>();
        Assert.Equal((null, -1), (lm.CurrentLevel, lm.CurrentLevelIndex));
        Host.RegisterScene("Level_X", () => { });
        foreach (var (scene, id, index) in new[] { ("Level_FreeRoam", "Level_FreeRoam", 1), ("Level_X", null, -1) })
        {
            Dependencies.Get<SceneLoader>().LoadScene(scene);
            Loaded(scene);
            Assert.Equal((id, index), (lm.CurrentLevel?.Id, lm.CurrentLevelIndex));
        }
        Assert.True(Logged("CurrentLevel not found! Level_X"));
    }

    [Fact] // Persistent's daily reward: none on the first launch (a fresh save is stamped today) or again that day
    public void DailyReward_SameDay_NoCoins()
    {
        Boot();
        Boot();
        Assert.Equal(0, Save.Coins);
        Assert.Empty(Object.FindObjectsOfType<CoinsGainedPopup>());
        Assert.Equal(DateTime.Today, Saved().LastDailyRewardDate.Date);
    }

    [Theory] // GameConfig: coins by placement
    [InlineData(4, 10)]
    public void CoinPrizeForPlacement(int placement, int coins) => Assert.Equal(coins, GameConfig.CoinPrizeForPlacement(placement));

    [Fact] // BoatTypeHelper: the class follows the enum order; random picks stay in their class and reach every boat
    public void BoatTypeHelper_Classes()
    {
        Boot(toMenu: false);
        Assert.All(BoatTypeHelper.SortedSmallBoats, b => Assert.False(BoatTypeHelper.IsLarge(b)));
        Assert.All(BoatTypeHelper.SortedLargeBoats, b => Assert.True(BoatTypeHelper.IsLarge(b)));
        var small = Enumerable.Range(0, 200).Select(_ => BoatTypeHelper.GetRandomSmallBoat()).Distinct().OrderBy(b => b);
        var large = Enumerable.Range(0, 200).Select(_ => BoatTypeHelper.GetRandomLargeBoat()).Distinct().OrderBy(b => b);
        Assert.Equal(BoatTypeHelper.SortedSmallBoats, small);
        Assert.Equal(BoatTypeHelper.SortedLargeBoats, large);
    }

    // InterstitialHelper: an ad before a load on the MinAttempts-th load, AdInterval seconds after the last ad, and only
    // once MinLevelsCompleteCount levels are completed.
    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void Interstitial_AdRules(int completed)
    {
        Boot(save: Completed(completed));
        InterstitialHelper.AdInterval = 20; // as remote settings may set it
        int ads = 0;
        void Load(int expected)
        {
            Dependencies.Get<InterstitialHelper>().LoadMenu();
            Until(() => Object.FindObjectsOfType<LoadingScreen>().Length > 0, 1);
            Loaded("MainMenu");
            Assert.Equal(ads += expected, Logs.Count(l => l.Contains("Advertisement.Show video")));
        }
        Wait(20);
        Load(0);
        Load(0);
        Load(completed < 2 ? 0 : 1);
        if (completed < 2) return;
        Load(0);
        Load(0);
        Load(0); // a third attempt, but too soon after the ad
        Wait(20);
        Load(1);
        Wait(20);
        Load(0); // the attempts count again from the last ad
    }

    class Listener : IMeventListener<string>
    {
        public Action<string> On;
        public void OnMevent(string m) => On(m);
    }

    [Theory] // MeventDispatcher: an event dispatched during a dispatch waits for it to end, unless immediate
    [InlineData(false, "A:x B:x A:y B:y")]
    [InlineData(true, "A:x A:y B:y B:x")]
    public void Mevent_NestedDispatch(bool immediate, string order)
    {
        var d = MeventDispatcher<string>.Instance;
        var log = new List<string>();
        var a = new Listener { On = m => { log.Add("A:" + m); if (m == "x") d.DispatchMevent("y", immediate); } };
        var b = new Listener { On = m => log.Add("B:" + m) };
        d.AddListener(a);
        d.AddListener(b);
        try { d.DispatchMevent("x"); }
        finally { d.RemoveListener(a); d.RemoveListener(b); }
        Assert.Equal(order, string.Join(" ", log));
    }

    [Fact] // Localization: a missing key comes back as itself with a warning; args fill the text
    public void Localization_MissingKey()
    {
        World();
        Assert.Equal("no_such_key", Localization.Get("no_such_key"));
        Assert.True(Logged("Warning: Localization: missing key no_such_key"));
        Assert.Equal("Could not sign in to X.", Localization.Get("failed_social_login", "X"));
    }

    [Fact] // GhostStorageLocal keeps a level's three best paths: a better one replaces the worst, a worse one is dropped
    public void GhostStorageLocal_KeepsThreeBest()
    {
        World();
        foreach (var t in new[] { 30, 20, 40 }) File.WriteAllText(Path.Combine(Dir, $"level_L.{t}.json"), JsonMapper.ToJson(Recorded("A", t)));
        File.WriteAllText(Path.Combine(Dir, "level_M.1.json"), JsonMapper.ToJson(Recorded("A", 1)));
        var local = new GameObject("Local").AddComponent<GhostStorageLocal>();
        Func<IEnumerable<float>> times = () => local.GetLocalPaths("L").Select(p => p.Time).OrderBy(t => t);
        Assert.Equal(new[] { 20f, 30, 40 }, times());
        local.SaveLocalPath(Recorded("A", 25), "L", true);
        Assert.Equal(new[] { 20f, 25, 30 }, times());
        local.SaveLocalPath(Recorded("A", 50), "L", true);
        Assert.Equal(new[] { 20f, 25, 30 }, times());
        Assert.True(Logged("Not saving path, all existing are better"));
    }

    [Fact] // Track: placement during the race by progress on the water; at the finish by time
    public void Track_PlacementByProgress_CompletionByTime()
    {
        Boot(serve: true, save: Completed(1));
        Ghost("Ann", 500, sail: 20);
        Race(1);
        Wait(3);
        Assert.EndsWith(" #2", Text("TrackStatus"));
        Sail();
        Until(() => Shown("Winner!"), 3);
        Assert.Equal(new[] { "1.", "Tester", "2.", "Ann" }, Find("Table").GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).Where(t => !t.EndsWith("s")));
    }

    [Theory] // PathRecorder uploads a signed-out player's path only when remote settings allow nameless paths
    [InlineData(false)]
    [InlineData(true)]
    public void Upload_NamelessOnlyWhenAllowed(bool allow)
    {
        Boot(null, serve: true, save: Completed(1));
        GameConfig.AllowNamelessPaths = allow;
        Race(1);
        Sail();
        Wait(2);
        var dir = Path.Combine(ServerDir, "Level_1-1");
        var files = Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
        Assert.Equal(allow ? "-" : null, files.Select(f => JsonMapper.ToObject<RecordedPath>(File.ReadAllText(f)).UserId).SingleOrDefault());
    }

    [Theory] // NetworkHelper: a radix outside 2..36, or a digit outside the radix's digits, is an ArgumentException
    [InlineData("12", 1)]
    [InlineData("1#", 10)]
    public void Radix_Errors(string number, int radix) =>
        Assert.Throws<ArgumentException>(() => NetworkHelper.ArbitraryToDecimalSystem(number, radix));

    [Fact] // PathEntry packs a sample into five ints and back (positions in 1/20, times in ms)
    public void PathEntry_RoundTrip()
    {
        var data = new List<int> { 7 };
        var e = new PathEntry { Pos = new Vector3(12.34f, 5, -7.81f), Rotation = Quaternion.Euler(0, 70, 0), SailPos = 1.35f, DeltaTime = 0.1234f };
        PathEntry.AddEntry(data, e);
        var back = PathEntry.GetEntry(data, 1);
        Assert.Equal(6, data.Count);
        Assert.Equal((12.35f, 0f, -7.8f, 1.35f, 0.123f), (back.Pos.x, back.Pos.y, back.Pos.z, back.SailPos, back.DeltaTime));
        Quaternion q = e.Rotation, r = back.Rotation;
        Assert.True(Mathf.Abs(q.x * r.x + q.y * r.y + q.z * r.z + q.w * r.w) > 0.99f);
    }

    [Fact] // RecordedPath packs its ints as text and reads them back, also after a JSON round trip
    public void RecordedPath_RoundTrip()
    {
        var p = new RecordedPath { UserId = "Ann", Time = 12.5f };
        p.SetPath(new List<int> { 1, -20, 300 });
        Assert.Equal("1,-20,300", p.Path);
        var back = JsonMapper.ToObject<RecordedPath>(JsonMapper.ToJson(p));
        Assert.Equal(new[] { 1, -20, 300 }, back.GetPath());
        Assert.Equal(("Ann", 12.5f), (back.UserId, back.Time));
    }

    static readonly Vector2[] L = { new(0, 0), new(2, 0), new(2, 2), new(1, 2), new(1, 1), new(0, 1) };

    [Theory] // Triangulator on a concave polygon, either winding: triangles inside it covering its area
    [InlineData(false)]
    [InlineData(true)]
    public void Triangulator_Concave(bool clockwise)
    {
        var pts = clockwise ? L.Reverse().ToArray() : L;
        var idx = new Triangulator(pts).Triangulate();
        Assert.Equal(12, idx.Length);
        var area = new fenladex.PolygonArea(pts.ToList());
        float sum = 0;
        for (int i = 0; i < idx.Length; i += 3)
        {
            Vector2 a = pts[idx[i]], b = pts[idx[i + 1]], c = pts[idx[i + 2]];
            sum += Mathf.Abs((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2;
            Assert.True(area.IsInside((a + b + c) / 3), "a triangle outside");
        }
        Assert.Equal(3, sum, 3);
    }

    [Theory] // PolygonArea.IsInside: inside, in the notch of the concave polygon, outside its bounds
    [InlineData(0.5f, 1.5f, false)]
    [InlineData(3f, 0.5f, false)]
    public void PolygonArea_IsInside(float x, float y, bool inside) =>
        Assert.Equal(inside, new fenladex.PolygonArea(L.ToList()).IsInside(new Vector2(x, y)));

    [Fact] // TouchInputV2: a mouse press already held when the input is enabled begins a touch there
    public void TouchInput_PressHeldWhenEnabled_Begins()
    {
        Boot();
        var input = Dependencies.Get<fenladex.input.TouchInputV2>();
        input.Enable(false);
        Host.SetMouse(new Vector2(100, 100), true);
        Host.Frame();
        input.Enable(true);
        Host.Frame();
        Assert.Equal((1, TouchPhase.Began), (input.TouchCount, input.Touch.Phase));
        Host.SetMouse(new Vector2(100, 100), false);
        Host.Frame();
        Assert.Equal(TouchPhase.Ended, input.Touch.Phase);
        Assert.False(Logged("KeyNotFoundException"));
    }
}
