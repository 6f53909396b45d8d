// One test per job of the game (shared/JOBS.md 1-17), played through the example's scenes and input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;
using Social = SavedData.SocialStatusType;

/// <summary>
/// Each test boots a fresh world through Play's helpers and drives it mostly by clicks, keys,
/// drags, holds and waits. It then checks the scene, the texts shown, the log, and the live save
/// (Save) against what was written (Saved()).
/// </summary>
public class GameTests : Play
{
    [Fact] // 1
    public void Start_KeepsGlobalObject_OpensMenuBehindLoadingScreen_ReadsSave()
    {
        // toMenu: false returns before the menu is reached, so the loading screen can still be
        // caught while MainMenu opens.
        Boot(save: Completed(1, s => { s.Coins = 120; s.AddBoat(BoatType.ShoeBoat); s.Settings.MusicEnabled = false; }), toMenu: false);
        // The global object is taken before the scene change so Assert.Same can prove the very
        // same object survived it.
        var global = GameObject.FindGameObjectWithTag(Tags.GlobalGameObject);
        Until(() => Scene == "MainMenu");
        Assert.NotEmpty(Object.FindObjectsOfType<LoadingScreen>());
        Loaded("MainMenu");
        Assert.Same(global, GameObject.FindGameObjectWithTag(Tags.GlobalGameObject));
        // The lambda sets no Level_1 time: the expected 30 s is the result Completed(1) records.
        Assert.Equal((120, 30f, true, false), (Save.Coins, Save.GetResult("Level_1").Time, Save.OwnBoat(BoatType.ShoeBoat), Save.Settings.MusicEnabled));
    }

    [Fact] // 2
    public void DailyReward_OnALaterDay_Grants50WithPopup()
    {
        // The last reward was a day ago, so it is due again: 10 saved coins plus 50 gives the 60
        // checked at once, while the "+50" text may come up to 3 s later.
        Boot(save: Completed(0, s => { s.Coins = 10; s.LastDailyRewardDate = DateTime.Now.AddDays(-1); }));
        Assert.Equal(60, Save.Coins);
        Assert.True(Shown("Daily reward"));
        Until(() => Shown("+50"), 3);
    }

    [Fact] // 3
    public void SignIn_Success_StoresStatus_NameUsed()
    {
        // The name passed to Boot is the one the social sign-in reports. With null, the sign-in
        // fails.
        Boot("Ann");
        // Save is the live data and Saved() the data read back, so the status must be both held
        // and written.
        Assert.Equal((Social.Success, Social.Success), (Save.SocialStatus, Saved().SocialStatus));
        Assert.Equal("Ann", Dependencies.Get<SocialWrapper>().UserName);
        Assert.False(Shown("Could not sign in"));
    }

    [Fact] // 3
    public void SignIn_Failure_StoresFail_ShowsMessage_NotRetriedByInit_SocialButtonRetries()
    {
        Boot(null);
        Assert.Equal((Social.Fail, Social.Fail), (Save.SocialStatus, Saved().SocialStatus));
        Assert.True(Shown("Could not sign in to Game Center."));
        // "-" is the user name reported while nobody is signed in.
        Assert.Equal("-", Dependencies.Get<SocialWrapper>().UserName);
        // The second boot starts with Fail already stored: no message and no "Social Auth" log
        // proves the start-up does not try again.
        Boot(null);
        Assert.False(Shown("Could not sign in") || Logged("Social Auth"));
        // With the variable set, the stub's sign-in succeeds. Its answer comes on a later frame,
        // hence the short wait before the check.
        Environment.SetEnvironmentVariable("SOCIAL_USER", "Bob");
        Click("SocialBtn");
        Wait(0.1f);
        Assert.Equal((Social.Success, "Bob"), (Save.SocialStatus, Dependencies.Get<SocialWrapper>().UserName));
    }

    [Fact] // 4
    public void MainMenu_DemoBoat_Wallet_Panels_Links_Labels_Escape()
    {
        Boot(save: Completed(0, s => s.Coins = 40));
        // Both positions are taken before waiting, so movement of the demo boat and of the pointer
        // animation can be measured.
        var (p, pointer) = (Boat.transform.position, Find("FirstPlayPointer").transform.localPosition);
        Wait(1);
        Assert.True(Vector3.Distance(p, Boat.transform.position) > 1, "the demo boat sails");
        Assert.NotEqual(pointer, Find("FirstPlayPointer").transform.localPosition);
        Assert.Equal("40", Text("CoinWallet/Amount"));
        Assert.Null(Find("NewBoatsBadge"));
        Assert.Null(Find("CheatBtn"));
        foreach (var (btn, panel) in new[] { ("LevelSelectBtn", "LevelSelectionPanel"), ("SettingsBtn", "SettingsPanel"), ("AchievementsBtn", "AchievementsPanel"), ("AboutBtn", "AboutPanel") })
        {
            Click(btn);
            Assert.NotNull(Find(panel + "(Clone)"));
            if (btn == "AboutBtn") Assert.Equal(("Version 1.0.42", true), (Text("Version"), Find("GfxApi") != null));
            // If this click got through the panel, free roam would start loading; the empty
            // LoadingScreen check below proves it did not.
            Click("FreeRoamBtn"); // hidden behind the panel: does nothing
            Click(panel + "(Clone)/CloseBtn");
            // The panel needs a moment to go away after CloseBtn before it is gone from the scene.
            Wait(0.6f);
            Assert.Empty(Object.FindObjectsOfType<LoadingScreen>());
            Assert.Null(Find(panel + "(Clone)"));
        }
        Click("MoreGamesBtn");
        Assert.True(Logged("Application.OpenURL: http://studiogames.example"));
        Click("SocialBtn");
        Assert.True(Logged("Social.ShowAchievementsUI"));
        // Escape in the main menu quits the program.
        Key(KeyCode.Escape);
        Assert.True(Host.HasQuit);
    }

    [Fact] // 5
    public void LevelSelect_ListsRaces_LocksAfterFirstUncompleted_Scrolls_LoadsLevel()
    {
        // 65.4 s is listed as "1:05": minutes and whole seconds. Level 2, the first one not
        // completed, stays playable; level 3 after it is locked.
        Boot(save: Completed(0, s => s.SaveResult("Level_1", 65.4f)));
        Click("LevelSelectBtn");
        Until(() => Find("LevelEntry(Clone)#3") != null, 3);
        var rows = Object.FindObjectsOfType<LevelButton>();
        Assert.Equal(new[] { "#01 1:05 SmallBoatIcon True", "#02 - SmallBoatIcon True", "#03 - LargeBoatIcon False" },
            rows.Select(r => $"{r.LevelIndexText.text} {r.ResultText.text} {r.BoatIcon.sprite.name} {r.GetComponent<Button>().interactable}"));
        // A locked level's boat icon is drawn at half opacity.
        Assert.Equal(0.5f, rows[2].BoatIcon.color.a);
        // Host.Click answers with a refusal instead of clicking when the target is not
        // interactable.
        Assert.Equal("LevelEntry(Clone) is not interactable", Host.Click(rows[2].gameObject));
        var pressed = Find("LevelEntry(Clone)#2");
        // The pointer goes down on level 2, drags 400 px up in 0.3 s, and is released over the
        // same entry. The list moves, and two seconds later the scene is still MainMenu, so
        // nothing loaded.
        Host.Press(pressed);
        Drag(540, 900, 540, 1300, 0.3f);
        Host.Release(pressed); // the drag ends over the level it started on: a scroll, not a click
        Assert.True(Find("LevelList").transform.localPosition.y > 0, "the list scrolled");
        Wait(2);
        Assert.Equal("MainMenu", Scene);
        // An ordinary click on the same entry does load the level.
        Click("LevelEntry(Clone)#2");
        Loaded("Level_2");
    }

    [Fact] // 6
    public void Race_FirstTime_BundledGhosts_LoadingPanel_NameTags_SailTheirPaths()
    {
        // Boot is called without serve, so the single ghost found below comes from data shipped
        // with the game, not from a server.
        Boot();
        Click("LevelSelectBtn");
        Until(() => Find("LevelEntry(Clone)") != null, 3);
        Click("LevelEntry(Clone)");
        Until(() => Shown("Loading opponents..."));
        Started();
        Assert.True(Shown("Go!"));
        Assert.Null(Find("LoadingOpponents(Clone)"));
        Assert.Null(Find("PauseButton"));
        var path = Object.FindObjectsOfType<Ghost>().Single().Path;
        Assert.True(Shown(path.UserId), "its name tag");
        var ghost = Object.FindObjectsOfType<Ghost>().Single().transform;
        // A ghost object is named "Ghost", its user id, then more after a space, so StartsWith
        // checks only the name part.
        Assert.StartsWith("Ghost " + path.UserId + " ", ghost.name);
        Wait(4);
        // After 4 s the ghost must have moved more than 5 units along z from its start line.
        Assert.True(ghost.position.z > 5, "the ghost sails its path");
    }

    [Fact] // 6
    public void Race_Again_GhostsFromServer_NamelessRenamed()
    {
        // Completed(1) makes this a repeat race, so the opponents are the two paths put on the
        // server.
        Boot(serve: true, save: Completed(1));
        Ghost("Ann", 40);
        Ghost("-", 60);
        Race(1);
        var ghosts = Object.FindObjectsOfType<Ghost>();
        Assert.Equal(2, ghosts.Length);
        Assert.Contains(ghosts, g => g.name.StartsWith("Ghost Ann "));
        // Both paths are raced (Length is 2), yet neither keeps the id "-", so the nameless path
        // is renamed rather than dropped.
        Assert.DoesNotContain(ghosts, g => g.Path.UserId == "-");
    }

    [Fact] // 6
    public void Race_PlayerSails_Stopwatch_Hud_Checkpoints_Camera_Indicator_Completes()
    {
        // A best time of 999 s shows as "Best: 999.0" in the status; one second in, the stopwatch
        // reads 1.x and the player is first.
        Boot(serve: true, save: Completed(0, s => s.SaveResult("Level_1", 999)));
        Race(1);
        Wait(1);
        Assert.Matches(@"^Best: 999\.0\nTime: 1\.\d\n #1$", Text("TrackStatus"));
        Wait(2);
        var cam = Camera.main.transform;
        Func<float> dist = () => Vector3.Distance(cam.position, Boat.transform.position);
        float near = dist();
        // The camera normally follows 12 to 20 units from the boat. Holding ZoomButton more than
        // doubles that, and releasing it brings it back into range.
        Assert.InRange(near, 12, 20);
        Host.Press(Find("ZoomButton"));
        Wait(1.5f);
        Assert.True(dist() > 2 * near, "zoomed out while held");
        Host.Release(Find("ZoomButton"));
        Wait(1.5f);
        Assert.InRange(dist(), 12, 20);
        var arrow = Find("CheckpointIndicator(Clone)").GetComponentInChildren<Image>();
        Host.KeyDown(KeyCode.A);
        // Holding A turns the boat until its heading is within 60° of 180, up to 20 s, so the next
        // checkpoint ends up behind.
        Until(() => Mathf.Abs(Mathf.DeltaAngle(Boat.transform.eulerAngles.y, 180)) < 60, 20, "turned around");
        Host.KeyUp(KeyCode.A);
        bool on = false, off = false;
        // 60 frames are sampled one by one: the arrow must be seen both enabled and disabled,
        // which a steady arrow cannot do.
        for (int i = 0; i < 60; i++) { Host.Frame(); on |= arrow.enabled; off |= !arrow.enabled; }
        Assert.True(on && off, "the indicator blinks when the checkpoint is behind");
        // Sail() finishes the course, so the first and third checkpoint sounds play and the
        // indicator is removed.
        Sail();
        Assert.True(Logged("PlayOneShot CheckpointReached1") && Logged("PlayOneShot CheckpointReached3"));
        Assert.Null(Find("CheckpointIndicator(Clone)"));
    }

    [Fact] // 6
    public void Race_LoadingCancelled_ShowsMessage_BackToMenu()
    {
        Boot(serve: true);
        Click("LevelSelectBtn");
        Until(() => Find("LevelEntry(Clone)") != null, 3);
        Click("LevelEntry(Clone)");
        // The cancel button only appears while opponents are still loading, so the test waits for
        // it.
        Until(() => Find("CancelLoadingButton") != null);
        Click("CancelLoadingButton");
        Assert.Contains("Could not load your opponents.", Texts());
        // The OK button is clicked only after a second, once the message dialog can take it.
        Wait(1);
        Click("OK");
        Loaded("MainMenu");
    }

    [Theory] // 6: no server, or an answer that isn't JSON
    [InlineData(false, "GhostStorage.GetPaths")]
    [InlineData(true, "Failed to parse Response")]
    public void Race_FetchFails_ShowsError_BackToMenu(bool serve, string logged)
    {
        // With serve false there is no server, and the fetch failure is logged by
        // GhostStorage.GetPaths. With serve true, the HTML in bad.json sits among the level's
        // paths and fails to parse.
        Boot(save: Completed(1), serve: serve);
        Directory.CreateDirectory(Path.Combine(ServerDir, "Level_1-1"));
        File.WriteAllText(Path.Combine(ServerDir, "Level_1-1", "bad.json"), "<html>502 Bad Gateway</html>");
        Click("LevelSelectBtn");
        Until(() => Find("LevelEntry(Clone)") != null, 3);
        Click("LevelEntry(Clone)");
        Until(() => Shown("Could not load your opponents. "), 5);
        Assert.True(Logged(logged));
        Wait(1);
        Click("OK");
        Loaded("MainMenu");
    }

    [Fact] // 7
    public void RaceComplete_ListsByTime_HighlightsPlayer_PaysPlacement_SavesBest_Uploads()
    {
        Boot(serve: true, save: Completed(1));
        // Ann at 20 s and Bob at 500 s surround the player's time, so the player finishes second;
        // second place pays the 25 coins awaited below.
        Ghost("Ann", 20);
        Ghost("Bob", 500);
        Race(1);
        Sail();
        float time = Dependencies.Get<Track>().StopWatch.TimeSinceStartFloat;
        Until(() => Save.Coins == 25, 8);
        var cells = Find("Table").GetComponentsInChildren<Text>();
        Assert.Equal($"1. Ann 20.0s 2. Tester {time:F1}s 3. Bob 500.0s", string.Join(" ", cells.Select(t => t.text)));
        // The table has nine cells, three per row (rank, name, time). Cells 3 to 5, the player's
        // second row, are the only yellow ones.
        Assert.Equal(new[] { 3, 4, 5 }, Enumerable.Range(0, 9).Where(i => cells[i].color == Color.yellow));
        Assert.False(Shown("Winner!"));
        Assert.Null(Find("NewUnlockButton"));
        // The stored best stays the 30 s from Completed(1), which this slower run does not beat;
        // only TimesPlayed goes up, to 2.
        Assert.Equal((30, 2), (Saved().GetResult("Level_1").Time, Saved().GetResult("Level_1").TimesPlayed));
        var dir = Path.Combine(ServerDir, "Level_1-1");
        // Ann's and Bob's paths plus the player's upload make three files in the level's folder.
        Until(() => Directory.GetFiles(dir).Length == 3, 3, "the upload");
        var up = Directory.GetFiles(dir).Select(f => LitJson.JsonMapper.ToObject<RecordedPath>(File.ReadAllText(f))).Single(r => r.UserId == "Tester");
        // The upload carries the stopwatch time, the boat used, and more than 50 recorded points.
        Assert.Equal((time, BoatType.BasicSailBoat), (up.Time, up.BoatType));
        Assert.True(up.GetPath().Count > 50);
        Assert.NotNull(Find("NextLevelButton"));
        Click("MenuButton");
        Loaded("MainMenu");
    }

    /// <summary>
    /// Keeps the time of the last NewRecord event and ignores other event types.
    /// </summary>
    class Records : IMeventListener<Mevent>
    {
        public float Time = -1;
        public void OnMevent(Mevent m) { if (m.Type == Mevent.MeventType.NewRecord) Time = m.Time; }
    }

    [Fact] // 7
    public void RaceComplete_Winner_Pays50_NewRecord_NextLevel()
    {
        // With a stored best of 999 s, any finish is a new record and wins: 50 coins, "Winner!"
        // and a NewRecord event with the race time.
        Boot(serve: true, save: Completed(0, s => s.SaveResult("Level_1", 999)));
        var records = new Records();
        // The dispatcher's Instance outlives this test, so the finally block below removes the
        // listener even if an assertion fails.
        MeventDispatcher<Mevent>.Instance.AddListener(records);
        try
        {
            Race(1);
            Sail();
            float time = Dependencies.Get<Track>().StopWatch.TimeSinceStartFloat;
            Until(() => Shown("Winner!"), 4);
            Until(() => Save.Coins == 50, 4);
            Assert.Equal(time, records.Time);
            Assert.Equal((time, 2), (Saved().GetResult("Level_1").Time, Saved().GetResult("Level_1").TimesPlayed));
            Click("NextLevelButton");
            Loaded("Level_2");
        }
        finally { MeventDispatcher<Mevent>.Instance.RemoveListener(records); }
    }

    [Fact] // 7, 10, 11: the large class unlocks: its button, the spinnaker tutorial, then boat selection
    public void RaceComplete_NewBoatClass_SpinnakerTutorial_ToBoatSelection()
    {
        // Level_2 is already saved, so finishing Level_1 here is what unlocks the large boat
        // class.
        Boot(save: Completed(0, s => s.SaveResult("Level_2", 80)));
        Race(1);
        Sail();
        Until(() => Shown("Large boats unlocked!"), 6);
        Until(() => Save.Coins > 0, 3);
        // The placement pay is noted first, so the tutorial reward can be checked as exactly 100
        // more.
        int coins = Save.Coins;
        // While an unlock is shown, NewUnlockButton replaces the next-level and menu buttons.
        Assert.Null(Find("NextLevelButton"));
        Assert.Null(Find("MenuButton"));
        Click("NewUnlockButton");
        Loaded("Level_Tutorial");
        Assert.Equal(BoatType.LargeSailBoat, Boat.Type);
        Until(() => Shown("Tap the spinnaker button to raise it."), 3);
        // Time keeps running while the spinnaker prompt is shown.
        Assert.Equal(1, Time.timeScale);
        Click("SpinnakerButton");
        Until(() => Shown("Tap the spinnaker button again"), 5);
        Click("SpinnakerButton");
        Until(() => Shown("Great! Your large boat is ready to race."), 5);
        Until(() => Save.Coins == coins + 100, 4); // the first tutorial
        Click("TutorialNextButton");
        Loaded("BoatSelection");
        Assert.True(Save.HasUnlockedLargeBoat && Save.TutorialCompleteCount == 1);
        Click("LargeBoatBtn");
        Until(() => Shown("A proper racing yacht"), 3);
    }

    [Fact] // 8
    public void Pause_StopsTimeMufflesMusic_ResumeRestores_RestartReusesGhosts_MenuLeaves()
    {
        // TutorialCompleteCount = 1 is set alongside the completed level before this race.
        Boot(serve: true, save: Completed(1, s => s.TutorialCompleteCount = 1));
        Ghost("Ann", 40);
        Race(1);
        var filter = Find("MusicPlayer").GetComponent<AudioLowPassFilter>();
        var watch = Dependencies.Get<Track>().StopWatch;
        Click("PauseButton");
        Wait(1);
        // Pausing drops timeScale near zero and turns on the music's low-pass filter. Across the
        // next second the stopwatch must not move (2 decimals).
        Assert.True(Time.timeScale < 0.01f && filter.enabled);
        float t = watch.TimeSinceStartFloat;
        Wait(1);
        Assert.Equal(t, watch.TimeSinceStartFloat, 2);
        Click("ResumeButton");
        Wait(1);
        Assert.True(Time.timeScale > 0.99f && !filter.enabled);
        // The server is stopped before Restart, so Ann's ghost in the restarted race must come
        // from the paths already loaded.
        StopServer();
        Click("PauseButton");
        Click("RestartButton");
        Loaded("Level_1");
        Started();
        Assert.Equal("Ann", Object.FindObjectsOfType<Ghost>().Single().Path.UserId);
        Click("PauseButton");
        Click("PauseMenuButton");
        Loaded("MainMenu");
    }

    [Fact] // 9
    public void FreeRoam_NoGhostsNoTrack_IslandsAndWaterFollow_TutorialForNewPlayer()
    {
        Boot();
        Click("FreeRoamBtn");
        Loaded("Level_FreeRoam");
        // A new player in free roam is given the first tutorial prompt.
        Until(() => Shown("Drag along the bottom of the screen"), 3);
        Assert.Null(Dependencies.Get<Track>(false));
        Assert.Empty(Object.FindObjectsOfType<Ghost>());
        // The drag crosses the whole 1080 px bottom edge, after which the boat sails for 40 s.
        Drag(0, 60, 1080, 60, 0.3f);
        Wait(40);
        var boat = Boat.transform.position;
        Assert.True(boat.z > 120, "sailed on");
        // Islands stay within 75 units of the boat, and water tiles within 75 units ahead or
        // behind, after it has sailed more than 120 units.
        Assert.All(Object.FindObjectsOfType<Island>(), i => Assert.InRange(Vector3.Distance(i.transform.position, boat), 0, 75));
        Assert.All(Object.FindObjectsOfType<MeshFilter>().Where(m => m.name == "WaterTile(Clone)"), m => Assert.InRange(m.transform.position.z - boat.z, -75, 75));
    }

    [Fact] // 9
    public void FreeRoam_AfterACompletedLevel_NoTutorial()
    {
        // With a completed level, free roam starts with no tutorial and time at full speed.
        Boot(save: Completed(1));
        Click("FreeRoamBtn");
        Loaded("Level_FreeRoam");
        Wait(1);
        Assert.Empty(Object.FindObjectsOfType<Tutorial>());
        Assert.Equal(1, Time.timeScale);
    }

    [Fact] // 10
    public void Tutorial_SailAndTankSteering_EndGrants100_BackToMenu()
    {
        Boot();
        Click("TutorialBtn");
        Loaded("Level_Tutorial");
        Until(() => Shown("Drag along the bottom of the screen, to the right"), 3);
        Drag(0, 60, 1080, 60, 0.3f);
        Until(() => Shown("Hold the right side of the screen to steer right."), 3);
        // Hold presses at x 900 or x 180 of the 1080 px width: right or left half. Each press
        // lasts until the next prompt appears.
        Hold(900, 960, () => Shown("Now steer downwind, with the wind behind you: hold"));
        Hold(180, 960, () => Shown("Now hold the left side of the screen to steer left."));
        Hold(180, 960, () => Shown("Well done! You are ready to race."));
        Until(() => Save.Coins == 100, 3);
        Click("TutorialNextButton");
        Loaded("MainMenu");
        Assert.Equal(1, Saved().TutorialCompleteCount);
    }

    [Fact] // 10
    public void Tutorial_RadialSteering_DragTowardTheHeading()
    {
        Boot(save: Completed(0, s => s.Settings.UseTankSteer = false));
        Click("TutorialBtn");
        Loaded("Level_Tutorial");
        Drag(0, 60, 1080, 60, 0.3f);
        Until(() => Shown("Touch the screen and drag to the right to steer right."), 3);
        // Radial steering starts with a touch at the screen centre, and the hold at x 800 then
        // drags to the right of it.
        Host.SetMouse(new Vector2(540, 960), true);
        Host.Frame();
        Hold(800, 960, () => Shown("Now steer downwind, with the wind behind you."));
    }

    [Fact] // 11
    public void BoatSelection_Classes_Browse_Swipe_Buy_Back()
    {
        // 500 coins, with the large class still locked.
        Boot(save: Completed(0, s => s.Coins = 500));
        Click("BoatSelectionBtn");
        Loaded("BoatSelection");
        Assert.False(Find("LargeBoatBtn").GetComponent<Button>().interactable);
        Click("SmallBoatBtn");
        Until(() => Shown("A trusty little sailboat.") && Find("SelectBoatBtn") != null, 3);
        Click("LeftBtn");
        // Left of the starting boat is one not owned yet (BuyBoatBtn); two steps right of it is
        // the bathtub, priced 100.
        Until(() => Shown("Folded with care.") && Find("BuyBoatBtn") != null, 3);
        Click("RightBtn");
        Until(() => Find("SelectBoatBtn") != null, 3);
        Click("RightBtn");
        Until(() => Shown("A bathtub with a sail.") && Shown("Watch a video to earn 75 coins!"), 3);
        Assert.Equal("100", Text("BuyBoatBtn/Text"));
        Click("BuyBoatBtn");
        // Buying deducts at once and in the written save: 500 − 100 = 400, and the bathtub becomes
        // the selected small boat.
        Assert.Equal((400, BoatType.BathtubBoat), (Saved().Coins, Save.SelectedSmallBoat));
        Assert.True(Saved().OwnBoat(BoatType.BathtubBoat) && Shown("New boat!") && Find("SelectBoatBtn") != null);
        // Swiping from x 900 to 200 moves one boat along like RightBtn.
        Drag(900, 700, 200, 700, 0.3f);
        Until(() => Shown("An old boot") && Find("BuyBoatBtn") != null, 3);
        Click("RightBtn");
        // A second RightBtn while the boat is still changing is ignored, so only one step is
        // taken, to the hot dog. Buying it takes 400 to 200, so it costs 200.
        Click("RightBtn"); // while the boat still changes: ignored
        Until(() => Shown("A hot dog") && Find("BuyBoatBtn") != null, 3);
        Click("BuyBoatBtn");
        Assert.Equal((200, BoatType.HotdogBoat), (Save.Coins, Save.SelectedSmallBoat));
        // The first BackBtn leaves the boat list (its description text goes away), and the second
        // returns to the menu.
        Click("BackBtn");
        Until(() => !Texts().Any(t => t.Contains("old boot")), 2);
        Click("BackBtn");
        Loaded("MainMenu");
    }

    [Fact] // 12
    public void Settings_AudioButtonsFlipSaveAndSwapIcons_SteeringFlips_GhostsToggleMarksDirty()
    {
        Boot();
        Click("SettingsBtn");
        Assert.Equal(("Music_on", "Sfx_on"), (Find("MusicBtn").GetComponent<Image>().sprite.name, Find("SfxBtn").GetComponent<Image>().sprite.name));
        Click("MusicBtn");
        Click("SfxBtn");
        // The audio buttons write the save immediately and swap each icon between its _on and _off
        // sprite.
        Assert.Equal((false, false), (Saved().Settings.MusicEnabled, Saved().Settings.SfxEnabled));
        Assert.Equal(("Music_off", "Sfx_off"), (Find("MusicBtn").GetComponent<Image>().sprite.name, Find("SfxBtn").GetComponent<Image>().sprite.name));
        Click("MusicBtn");
        Assert.Equal(("Music_on", true), (Find("MusicBtn").GetComponent<Image>().sprite.name, Saved().Settings.MusicEnabled));
        Assert.Equal("Steering: Tank", Text("SteeringBtn/Text"));
        Click("SteeringBtn");
        // The steering change shows at once in Save but reaches the written save only after about
        // five seconds.
        Assert.Equal(("Steering: Radial", false), (Text("SteeringBtn/Text"), Save.Settings.UseTankSteer));
        Wait(5.1f);
        Assert.False(Saved().Settings.UseTankSteer);
        // Counting "Saving Persistent" lines before and after shows that the ghosts toggle causes
        // exactly one more write within the next 5.1 s.
        int saves = Logs.Count(l => l.Contains("Saving Persistent"));
        Click("GhostsToggle");
        Wait(5.1f);
        Assert.Equal(saves + 1, Logs.Count(l => l.Contains("Saving Persistent")));
    }

    [Fact] // 13
    public void Sound_MusicTracksPerScene_WindFollowsSpeed_DisabledStops()
    {
        Boot(save: Completed(0, s => s.TutorialCompleteCount = 1), serve: true);
        var music = Find("MusicPlayer").GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.clip.name == "MenuMusic");
        // The menu music plays at a volume between 0.55 and 0.6.
        Assert.InRange(music.volume, 0.55f, 0.6f);
        Click("SettingsBtn");
        Assert.True(Logged("PlayOneShot ButtonClick"));
        Click("SfxBtn");
        Logs.Clear();
        // FreeRoamBtn lies behind the open settings panel, so this click changes nothing. It makes
        // a button click with sound effects off, which must play no one-shot.
        Click("FreeRoamBtn");
        Assert.False(Logged("PlayOneShot"));
        Click("SfxBtn");
        Click("SettingsPanel(Clone)/CloseBtn");
        Wait(0.6f);
        Race(1);
        Assert.Equal("GameMusic", music.clip.name);
        var wind = Boat.GetComponentInChildren<WindAudio>().GetComponent<AudioSource>();
        float calm = wind.volume;
        // Dragging the sail out raises speed; the wind source must then play at least 0.3 louder
        // than when calm.
        Drag(0, 60, 1080, 60, 0.2f);
        Wait(5);
        Assert.True(wind.isPlaying && wind.volume > calm + 0.3f, "wind sound follows speed");
        Click("PauseButton");
        Click("PauseMusicButton");
        Click("PauseSfxButton");
        Wait(0.1f);
        // Turning off music and sound effects from the pause menu stops both sources.
        Assert.False(music.isPlaying || wind.isPlaying);
    }

    [Fact] // 14
    public void Saving_ClearResets_QuitWrites_StartReadsBack()
    {
        Boot(save: Completed(2, s => s.Coins = 30));
        var pers = Dependencies.Get<Persistent>();
        pers.ClearSavedData();
        Assert.Equal((0, 0), (Saved().Coins, Saved().LevelResults.Count));
        // Clearing also rewrites PlayerPrefs, and no ga_client_id key is left in the file.
        Assert.DoesNotContain("ga_client_id", File.ReadAllText(Path.Combine(Dir, "PlayerPrefs.json")));
        pers.AddCoins(5);
        Save.SaveResult("Level_3", 70);
        Save.Settings.SfxEnabled = false;
        Save.LastDailyRewardDate = DateTime.Now;
        // Nothing is saved explicitly: quitting with Escape must write the coins, result, setting
        // and reward date that the next Boot reads back.
        Key(KeyCode.Escape);
        Assert.True(Host.HasQuit);
        Boot();
        Assert.Equal((5, 70f, false), (Save.Coins, Save.GetResult("Level_3").Time, Save.Settings.SfxEnabled));
    }

    [Fact] // 15
    public void RewardedAd_Watched_Grants75_Unfinished_Fails()
    {
        // A fresh save has no coins, so the 75 afterwards is exactly the reward.
        Boot();
        Click("BoatSelectionBtn");
        Loaded("BoatSelection");
        Click("SmallBoatBtn");
        Until(() => Find("SelectBoatBtn") != null, 3);
        Click("RightBtn");
        Until(() => Find("PlayAdBtn") != null, 3);
        Click("PlayAdBtn");
        // The stub ad answers on a later frame, so the reward comes after the short wait, not
        // during the click.
        Wait(0.1f);
        Assert.True(Logged("Advertisement.Show rewardedVideo"));
        Assert.Equal(75, Save.Coins);
        Until(() => Shown("+75"), 3);
        // Answer is a static field that Host.Resetting does not reset, so the finally block
        // restores Finished for the tests that follow.
        Advertisement.Answer = ShowResult.Skipped;
        try
        {
            Click("PlayAdBtn");
            Until(() => Shown("Failed to complete ad."), 1);
            Assert.Equal(75, Save.Coins);
        }
        finally { Advertisement.Answer = ShowResult.Finished; }
    }

    [Fact] // 16
    public void ErrorDialog_OnePerNewError_Queued_OkCloses()
    {
        Boot();
        // Three distinct errors and one repeat: only one dialog is open at a time, and the
        // repeated "first fault" gets none.
        Debug.LogError("first fault");
        Debug.LogException(new InvalidOperationException("second fault"));
        Debug.LogError("first fault");
        Debug.LogError("Achievement fault");
        Host.Frame();
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Dialog(Clone)");
        Assert.StartsWith("first fault\n", Text("Dialog(Clone)/Message"));
        Click("OK");
        // Each OK shows the next queued error; an exception appears as its type name, a colon,
        // then its message.
        Assert.StartsWith("InvalidOperationException: second fault\n", Text("Dialog(Clone)/Message"));
        Click("OK");
        // After two OKs no dialog is left, so the "Achievement fault" error opens none.
        Assert.Null(Find("Dialog(Clone)"));
    }

    [Fact] // 17
    public void Tracking_ScenesAndEvents_ToBothAnalytics_RemoteSettingsApplied()
    {
        // These two values are set before booting so that the assertion at the end shows they were
        // replaced by the remote-settings values.
        InterstitialHelper.MinAttempts = 99;
        GameConfig.AllowNamelessPaths = true;
        var console = Console.Out;
        var hits = new StringWriter();
        // The second analytics service writes its hits to the console, so output is captured
        // during the boot and restored in finally.
        Console.SetOut(hits);
        try { Boot(serve: true); }
        finally { Console.SetOut(console); }
        Assert.True(Logged("Analytics.CustomEvent screen {screenId=MainMenu}"));
        Assert.True(Logged("Analytics.CustomEvent silly {eventAction=social_auth, eventLabel=Success, value=1}"));
        Assert.Contains("t=screenview&cd=MainMenu", hits.ToString());
        Assert.Contains("t=event&ec=silly&ea=social_auth&el=Success&ev=1", hits.ToString());
        Assert.True(Dependencies.Get<TrackingWrapper>().HasReceivedRemoteSettings);
        // The stub's remote settings give back the defaults the caller passes, so 3, 180, 2 and
        // false are those defaults, and they replace the 99 and true set above.
        Assert.Equal((3, 180f, 2, false), (InterstitialHelper.MinAttempts, InterstitialHelper.AdInterval, InterstitialHelper.MinLevelsCompleteCount, GameConfig.AllowNamelessPaths));
    }
}
