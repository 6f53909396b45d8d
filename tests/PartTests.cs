// The parts a caller uses on their own (shared/JOBS.md 18-21): one test per class with behaviour of its own.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Promises;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

/// <summary>
/// Tests that need a scene first call World, for an empty world, or Boot, for the game booted to
/// its main menu. The Bezier, NetworkHelper and PIDVec3 tests call neither and run as plain maths.
/// </summary>
public class PartTests : Play
{
    /// <summary>
    /// Compares by Euclidean distance, so the tolerance bounds the whole vector's error rather than
    /// each axis on its own.
    /// </summary>
    static void Near(Vector3 want, Vector3 got, float tolerance = 0.01f) =>
        Assert.True(Vector3.Distance(want, got) <= tolerance, $"expected {want}, got {got}");

    [Fact] // 18
    public void GhostStorageLocal_SavesAPathAsAFile_ReadsItBack()
    {
        // World resets the host into this test's fresh Dir, so the storage starts with no saved
        // paths and writes its files there.
        World();
        var local = new GameObject("Local").AddComponent<GhostStorageLocal>();
        Assert.Empty(local.GetLocalPaths("L"));
        // Recorded builds 25 samples along z 0..240 for user "Ann" with a time of 42 s.
        var path = Recorded("Ann", 42);
        local.SaveLocalPath(path, "L", true);
        var back = local.GetLocalPaths("L").Single();
        Assert.Equal((42f, path.Path, "Ann"), (back.Time, back.Path, back.UserId));
        // Only the prefix is checked: the file sits in Dir and is named after the level id "L".
        Assert.StartsWith(Path.Combine(Dir, "level_L."), back.FileName);
    }

    // ---- 19: geometry and packing

    [Fact]
    public void PolygonArea_BoundsBorderLengthEvenPoints()
    {
        // An L shape: the 2x2 square without its top-left unit square. Its area is 3, its bounds
        // are (0,0)-(2,2) and its border is 2+2+1+1+1+1 = 8.
        var pts = new List<Vector2> { new(0, 0), new(2, 0), new(2, 2), new(1, 2), new(1, 1), new(0, 1) };
        var area = new fenladex.PolygonArea(pts);
        Assert.Equal(new Rect(0, 0, 2, 2), area.GetBounds());
        Assert.Equal(8, area.GetBorderLength(), 4);
        var spread = area.EvenlyDistributePoints(200, new Triangulator(pts).Triangulate());
        Assert.Equal(200, spread.Count);
        Assert.All(spread, p => Assert.True(area.IsInside(p), p + " outside"));
        // The upper arm (x 1..2, y 1..2) covers 1 of the 3 units of area, about 67 of 200 points.
        // The wide range allows for the random spread.
        Assert.InRange(spread.Count(p => p.y > 1), 40, 95); // the upper arm holds a third of the area
    }

    [Fact]
    public void Bezier_QuadraticAndCubic()
    {
        // Quadratic at t 0.5: 0.25a + 0.5b + 0.25c = (1,1,0). Cubic at 0.5: 0.125a + 0.375b +
        // 0.375c + 0.125d = (1.5,1,0).
        Vector3 a = new(0, 0, 0), b = new(1, 2, 0), c = new(2, 0, 0), d = new(3, 2, 0);
        Near(new Vector3(1, 1, 0), Bezier.GetPoint(a, b, c, 0.5f));
        // t 2 gives the end point and t -1 gives the start point, so t is clamped to 0..1.
        Near(c, Bezier.GetPoint(a, b, c, 2f));
        // The derivative at the ends is 2(b-a) = (2,4,0) for the quadratic and 3(d-c) = (3,6,0)
        // for the cubic.
        Near(new Vector3(2, 4, 0), Bezier.GetFirstDerivative(a, b, c, 0));
        Near(new Vector3(1.5f, 1, 0), Bezier.GetPoint(a, b, c, d, 0.5f));
        Near(a, Bezier.GetPoint(a, b, c, d, -1));
        Near(new Vector3(3, 6, 0), Bezier.GetFirstDerivative(a, b, c, d, 1));
    }

    [Fact]
    public void NetworkHelper_VectorQuaternionPacking_RadixConversion()
    {
        var v = new Vector3(3.3f, -7.9f, 20f);
        // z 20 comes back as 10, so packing with 10 limits each component to that range. x and y
        // survive within 0.1.
        Near(new Vector3(3.3f, -7.9f, 10f), NetworkHelper.IntToVec3(NetworkHelper.Vec3ToInt(v, 10), 10), 0.1f);
        var q = Quaternion.Euler(10, 200, -30);
        var back = NetworkHelper.IntToQuat(NetworkHelper.QuatToInt(q));
        // Components are compared directly, so the unpacked quaternion must keep q's sign, not
        // just the same rotation.
        Assert.True(Mathf.Abs(q.x - back.x) + Mathf.Abs(q.y - back.y) + Mathf.Abs(q.z - back.z) + Mathf.Abs(q.w - back.w) < 0.04f);
        // Digits run 0-9 then A-Z, so 1295 = 35·36 + 35 is "ZZ". Negatives get a leading "-" and
        // zero is "0".
        Assert.Equal(("FF", "-FF", "0", "ZZ"), (NetworkHelper.DecimalToArbitrarySystem(255, 16), NetworkHelper.DecimalToArbitrarySystem(-255, 16),
            NetworkHelper.DecimalToArbitrarySystem(0, 2), NetworkHelper.DecimalToArbitrarySystem(1295, 36)));
        // An empty string reads as 0. The base-7 pair round-trips 123456.
        Assert.Equal((-255, 0, 123456), (NetworkHelper.ArbitraryToDecimalSystem("-FF", 16), NetworkHelper.ArbitraryToDecimalSystem("", 10),
            NetworkHelper.ArbitraryToDecimalSystem(NetworkHelper.DecimalToArbitrarySystem(123456, 7), 7)));
        Assert.Throws<System.ArgumentException>(() => NetworkHelper.DecimalToArbitrarySystem(5, 1));
    }

    [Fact]
    public void PIDVec3_WeighsErrorSumAndChange()
    {
        // The gains are P 2, I 1, D 0.5. For error x 1 and dt 0.5 the first call gives 2·1 + 1·0.5
        // + 0.5·(1/0.5) = 3.5; the derivative uses a previous error of zero.
        var pid = new fenladex.PIDVec3(2, 1, 0.5f);
        Near(new Vector3(3.5f, 0, -7), pid.GetOutput(new Vector3(1, 0, -2), 0.5f)); // P 1, I 0.5, D 2
        // The same error again doubles the integral to 1 and zeroes the derivative: 2 + 1 + 0 = 3.
        // The z error of -2 likewise gives -6.
        Near(new Vector3(3, 0, -6), pid.GetOutput(new Vector3(1, 0, -2), 0.5f));    // P 1, I 1, D 0
    }

    [Fact]
    public void ComponentHelper_CopiesPublicFields()
    {
        World();
        var from = new GameObject("From").AddComponent<ZPerfTest>();
        from.Count = 7;
        from.inside = true;
        var to = new GameObject("To");
        // The returned component is the one added to `to`, carrying the public Count and inside
        // values.
        var copy = fenladex.ComponentHelper.CopyComponent(from, to);
        Assert.Same(to.GetComponent<ZPerfTest>(), copy);
        Assert.Equal((7, true), (copy.Count, copy.inside));
    }

    [Fact]
    public void TableHelper_RowsOfAlignedCells()
    {
        World();
        var cell = Host.CreatePrefab("Cell");
        cell.AddComponent<RectTransform>();
        cell.AddComponent<Text>();
        var parent = new GameObject("Table").transform;
        // The string array is indexed [column, row]: two columns (widths 20 and 100, anchors left
        // and right) and three rows, 40 high, placed from offset (5,5).
        var rows = new TableHelper().DrawTable(new[] { 20f, 100f }, 40, new[] { TextAnchor.MiddleLeft, TextAnchor.MiddleRight },
            new[,] { { "1.", "2.", "3." }, { "Ann", "Bob", "Cy" } }, cell, parent, new Vector2(5, 5));
        // Each row sits 40 lower than the last, starting from the offset's y: 5, -35, -75.
        Assert.Equal(new[] { 5f, -35f, -75f }, rows.Select(r => r.localPosition.y));
        var bob = rows[1].GetComponentsInChildren<Text>();
        // A cell's local x is the sum of the widths before its column, so the second column starts
        // at 20.
        Assert.Equal(("2.", "Bob", TextAnchor.MiddleRight, 20f), (bob[0].text, bob[1].text, bob[1].alignment, bob[1].transform.localPosition.x));
        // Each cell is sized to its column width and the row height.
        Assert.Equal(new Vector2(100, 40), bob[1].GetComponent<RectTransform>().sizeDelta);
    }

    // ---- 20: UI parts

    [Theory]
    [InlineData(true, "a")]
    [InlineData(false, "c")]
    public void OptionSelector_WrapsOrClamps_RaisesChanged(bool wrap, string afterNext)
    {
        World();
        OptionSelector sel = null;
        Host.Build(() =>
        {
            var root = UI("Selector", null);
            sel = root.AddComponent<OptionSelector>();
            sel.TitleText = SceneKit.Text("Title", root);
            sel.SelectedText = SceneKit.Text("Selected", root);
            sel.NextBtn = Button("Next", root);
            sel.PrevBtn = Button("Prev", root);
            sel.WrapAround = wrap;
        });
        int changes = 0;
        sel.Changed += s => changes++;
        // The third argument is a list position, not a key: 2 selects "c", while key 2 is "b".
        sel.Init(new List<KeyValuePair<int, string>> { new(1, "a"), new(2, "b"), new(3, "c") }, "Pick", 2);
        Assert.Equal(("Pick", "c"), (sel.TitleText.text, sel.SelectedText.text));
        Click("Next");
        // From the last option, Next wraps to "a" or stays on "c" when clamped.
        Assert.Equal(afterNext, sel.SelectedText.text);
        Click("Prev");
        Click("Prev");
        // Two Prev clicks go a→c→b with wrapping, or c→b→a clamped. Both cases count three Changed
        // events, so every click raises one, even a clamped Next that leaves "c" selected, and
        // Init raises none.
        Assert.Equal((wrap ? "b" : "a", 3), (sel.Selected.Value, changes));
    }

    [Fact]
    public void BoatCategorySelector_ButtonResolvesThePromise()
    {
        World();
        BoatCategorySelector sel = null;
        Host.Build(() =>
        {
            sel = UI("Categories", null).AddComponent<BoatCategorySelector>();
            sel.SmallBoat = Button("Small", sel.gameObject);
            sel.LargeBoat = Button("Large", sel.gameObject);
        });
        BoatCategory? got = null;
        // Done runs only once the promise resolves, so got stays null until a button is clicked.
        sel.SelectBoatCategory().Done(c => got = c);
        Click("Large");
        Assert.Equal(BoatCategory.Large, got);
    }

    [Fact]
    public void ImageStepAnim_StepsOnUnscaledTime_SetFrame()
    {
        World();
        var img = UI("Anim", null).AddComponent<Image>();
        var anim = img.gameObject.AddComponent<ImageStepAnim>();
        anim.Frames = new[] { Sprite("a"), Sprite("b"), Sprite("c") };
        anim.FrameDuration = 0.5f;
        // With time scale 0, only unscaled time can move the animation.
        Time.timeScale = 0;
        var seen = new List<string>();
        // Waits of 0.55 s against 0.5 s frames read a, b, c.
        for (int i = 0; i < 3; i++) { Wait(0.55f); seen.Add(img.sprite?.name); }
        anim.SetFrame(1);
        seen.Add(img.sprite.name);
        Wait(0.55f);
        seen.Add(img.sprite.name);
        // With AutoPlay off, the frame set by SetFrame stays through a further 1.1 s.
        anim.AutoPlay = false;
        Wait(1.1f);
        seen.Add(img.sprite.name);
        Assert.Equal("a b c b b b", string.Join(" ", seen));
    }

    [Fact]
    public void GameObjectStepAnim_OneFrameActive_PerFrameDurations()
    {
        World();
        var anim = new GameObject("Steps").AddComponent<GameObjectStepAnim>();
        anim.Frames = new[] { new GameObject("f0"), new GameObject("f1"), new GameObject("f2") };
        anim.FrameDuration = 0.1f;
        // The per-frame durations replace FrameDuration: f0 for 0.3 s, f1 for 0.9 s (to 1.2 s), f2
        // for 0.3 s (to 1.5 s), then back to f0.
        anim.FrameDurations = new[] { 0.3f, 0.9f, 0.3f };
        Time.timeScale = 0;
        string Active() => string.Join("", anim.Frames.Where(f => f.activeSelf).Select(f => f.name));
        var seen = new List<string>();
        // The cumulative times 0.15, 0.5, 1.1, 1.5 and 1.85 fall in f0, f1, f1, f2 and f0. Each
        // reading names one object, so only one frame is active.
        foreach (var t in new[] { 0.15f, 0.35f, 0.6f, 0.4f, 0.35f }) { Wait(t); seen.Add(Active()); }
        Assert.Equal("f0 f1 f1 f2 f0", string.Join(" ", seen));
    }

    [Fact]
    public void CoinWalletPanel_FollowsCoins_HKeyAdds200()
    {
        Boot();
        // A fresh save holds 0 coins, so the H key alone accounts for the 200.
        Key(KeyCode.H);
        Assert.Equal((200, "200"), (Save.Coins, Text("CoinWallet/Amount")));
        Dependencies.Get<Persistent>().AddCoins(5);
        // One frame is enough for the label to follow a coin change made outside the panel.
        Host.Frame();
        Assert.Equal("205", Text("CoinWallet/Amount"));
    }

    [Fact]
    public void CoinsGainedPopup_CountsUp_NoMessage_ThenGoes()
    {
        Boot();
        Dependencies.Get<Persistent>().AddCoins(30);
        Host.Frame();
        Assert.Null(Find("CoinsGainedPopup(Clone)/CustomMessage"));
        Wait(0.9f);
        // Partway through, the label shows a count between +1 and +29 rather than jumping straight
        // to +30.
        Assert.Matches(@"^\+([1-9]|[12]\d)$", Text("CoinsGainedPopup(Clone)/Coins"));
        Until(() => Shown("+30"), 1);
        // The popup destroys itself within 3 s of reaching its total.
        Until(() => Find("CoinsGainedPopup(Clone)") == null, 3);
    }

    [Fact] // FirstPlayNotifier and ToggleOnLevelesCompleted, past the first completed level
    public void MenuAfterACompletedLevel_PointerHides_BadgeShows()
    {
        // Completed(1) stores a 30 s Level_1 result, which counts as one completed level.
        Boot(save: Completed(1));
        Assert.Null(Find("FirstPlayPointer"));
        Assert.Equal("New boats!", Text("NewBoatsBadge"));
    }

    [Theory] // landscape: side margins; very tall portrait: top and bottom margins; ordinary screens: none
    [InlineData(2400, 1080, 96, 0)]
    [InlineData(1080, 2400, 0, 96)]
    [InlineData(1080, 1920, 0, 0)]
    public void SafeScreenArea_MarginsOnExtremeScreens(int w, int h, float side, float top)
    {
        // A 2400x1080 screen is landscape and 1080x2400 is very tall, so each gets 96 px margins
        // on its long axis. 1080x1920 gets none.
        Boot(width: w, height: h);
        var area = Find("SafeArea").GetComponent<RectTransform>();
        Assert.Equal((new Vector2(side, top), new Vector2(-side, -top)), (area.offsetMin, area.offsetMax));
    }

    [Fact]
    public void CameraFovScreenRatio_FollowsAspect()
    {
        World(1000, 1000);
        var cam = new GameObject("Cam").AddComponent<Camera>();
        cam.gameObject.AddComponent<CameraFovScreenRatio>();
        Wait(0.2f);
        // A square 1000x1000 screen should settle at a 55° field of view within 0.2 s.
        Assert.Equal(55, cam.fieldOfView, 3);
    }

    [Fact]
    public void DebugText_ShowsBestTimeAndPlacement()
    {
        // serve starts the ghost server that Race needs, and the saved 30 s result is what "Best:
        // 30.0" reads.
        Boot(serve: true, save: Completed(1));
        Race(1);
        var text = new GameObject("Debug").AddComponent<Text>();
        text.gameObject.AddComponent<DebugText>().TimeText = text;
        Wait(0.6f);
        Assert.Matches(@"^Best: 30\.0\nTime: \d+\.\d\n #\d$", text.text);
    }

    // ---- 21: boat parts

    [Fact]
    public void SailRope_SagsWithTheSail()
    {
        Boot();
        var rope = Boat.GetComponentInChildren<SailRope>();
        var line = rope.GetComponent<LineRenderer>();
        var sail = rope.ConnectedSail;
        var end = rope.transform.InverseTransformPoint(sail.transform.TransformPoint(sail.RopeOffset));
        // A fully set sail (CurrentSailPos 1) gives no sag and a straight rope.
        float sag = (1 - sail.CurrentSailPos) * rope.SlackAmount;
        Near(end, line.GetPosition(2));
        // The middle point is half way to the sail end, lowered by the sag in both y and z.
        Near(end * 0.5f - new Vector3(0, sag, sag), line.GetPosition(1));
    }

    [Fact]
    public void WindFlow_PointsUpwind_ScrollsItsTexture()
    {
        Boot();
        Race(1);
        var flow = Boat.GetComponentInChildren<WindFlow>();
        var mat = flow.GetComponent<Renderer>().material;
        float x = mat.mainTextureOffset.x;
        Wait(0.5f);
        Assert.True(mat.mainTextureOffset.x < x - 0.2f, "scrolls toward negative x");
        // The first line point lies 5 times the wind direction, negated, in the flow's local
        // space, so it points upwind.
        Near(-flow.transform.InverseTransformVector(Dependencies.Get<WindManager>().WindDirection) * 5, flow.GetComponent<LineRenderer>().GetPosition(0), 0.1f);
    }

    [Fact]
    public void RudderIkHelper_FollowsTheRudder()
    {
        Boot();
        var tiller = Boat.GetComponentInChildren<RudderIkHelper>().transform;
        for (int i = 0; i < 3; i++)
        {
            Wait(0.5f);
            // Lerp clamps its t, so a RudderPos of 0.2 gives -90 and -0.8 or lower gives -25. At 0
            // the tiller should be at -77°; DeltaAngle accepts it as 283°.
            Assert.Equal(0, Mathf.DeltaAngle(tiller.localEulerAngles.x, Mathf.Lerp(-90, -25, 0.2f - Boat.RudderPos)), 1);
        }
    }

    [Fact]
    public void PidBodyMover_ReachesTargetVelocityAndHeading()
    {
        World();
        var body = new GameObject("Mover").AddComponent<Rigidbody>();
        // With gravity off, only the mover's forces act on the body.
        body.useGravity = false;
        var mover = body.gameObject.AddComponent<PidBodyMover>();
        mover.TargetVelocity = new Vector3(1, 0, 0);
        mover.TargetRotation = 90;
        Wait(4);
        // The expected velocity is ten times TargetVelocity, within 0.5, after 4 s.
        Near(new Vector3(10, 0, 0), body.velocity, 0.5f);
        Assert.InRange(Mathf.DeltaAngle(body.rotation.eulerAngles.y, 90), -2, 2);
    }
}
