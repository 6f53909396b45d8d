// The level scenes, named by the LevelMap ids (Level_Tutorial, Level_FreeRoam, Level_1..3), built in code the way
// the editor saves them: camera, wind, water, the game object (Game + GhostManager), the race track, the HUD canvas,
// and the free-roam islands or the tutorial. Shared prefabs (boats, dialog, fancy text) come from the boot scene.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using fenladex.gui;
using static SceneKit;

public static class Levels
{
    // The wind blows toward +z, turned by the level's yaw; the chase camera sits behind (-z), so downwind is "up the
    // screen". Dead downwind the sail can't choose a side (it flips from one to the other each frame and gives no
    // push), so the downwind courses keep the wind a few degrees off the stern, the sail out on one side. A boat
    // with its sail out makes about 4.5 units/s; the sail's sideways push makes it drift about 0.85 degrees to the
    // right of its heading, so the checkpoints after the first follow the course it really makes.
    const float WindSpeed = 5;
    static Vector3 WindFrom(float yaw) => Quaternion.Euler(0, yaw, 0) * Vector3.forward;

    // Checkpoint 0 is the start (where the boat spawns, facing checkpoint 1); TrackRacer triggers within 3 units.
    // Level_1 (wind 5 degrees off): a straight run downwind, so a boat that only lets its sail out (early or a few
    // seconds late) reaches every checkpoint: about 54 s.
    static readonly Vector3[] Level1 = { P(0, 0), P(0, 60), P(3, 120), P(3.9f, 180), P(4.8f, 240) };
    // Level_2 (wind dead astern of the course): a zig-zag of broad reaches 37 degrees either side of the wind, a
    // turn of about 75 degrees at each checkpoint: the player must steer (about 55 s).
    static readonly Vector3[] Level2 = { P(0, 0), P(30, 40), P(0, 80), P(30, 120), P(0, 160), P(30, 200) };
    // Level_3, the large class (wind 5 degrees off): a run downwind, about 62 s with the sail alone and 57 s with the
    // spinnaker up too (which pushes it a little further right: the checkpoints sit between the two courses).
    static readonly Vector3[] Level3 = { P(0, 0), P(0, 70), P(3.2f, 140), P(4.5f, 210), P(5.8f, 280) };

    static Vector3 P(float x, float z) => new Vector3(x, 0, z);

    public static void Register()
    {
        Host.RegisterScene("Level_Tutorial", () => Build(null, Mode.Tutorial, 15));
        Host.RegisterScene("Level_FreeRoam", () => Build(null, Mode.FreeRoam, 15));
        Host.RegisterScene("Level_1", () => Build(Level1, Mode.Race, 5));
        Host.RegisterScene("Level_2", () => Build(Level2, Mode.Race, 0));
        Host.RegisterScene("Level_3", () => Build(Level3, Mode.Race, 5));
    }

    enum Mode { Race, FreeRoam, Tutorial }

    static void Build(Vector3[] track, Mode mode, float windYaw)
    {
        var chase = Scenes.Camera().gameObject.At(0, 8, -14).AddComponent<ChaseCamera>();
        chase.PositionOffset = new Vector3(0, 8, -14);
        chase.LeanDist = 1.5f;
        Scenes.Wind(WindFrom(windYaw), WindSpeed);

        var water = Scenes.Water();
        water.TileSize = 40;
        water.TileGridSize = 3;

        // The game object: the player's spawn (facing the first checkpoint) and the ghosts.
        var start = track != null ? track[0] : Vector3.zero;
        var toFirst = track != null ? track[1] - track[0] : Vector3.forward;
        var spawn = Obj("PlayerSpawn").At(start.x, 0, start.z, Mathf.Atan2(toFirst.x, toFirst.z) * Mathf.Rad2Deg);
        var gameGo = Obj("Game");
        var game = gameGo.AddComponent<Game>();
        game.PlayerSpawn = spawn.transform;
        game.WindVisPrefab = Cached(ref windVis, Scenes.WindVisual);
        var ghosts = gameGo.AddComponent<GhostManager>();
        ghosts.GhostComponentsPrefab = Cached(ref ghostComponents, Boats.GhostComponents);
        ghosts.BoatNamePrefab = Cached(ref boatName, BoatNamePrefab);
        ghosts.LoadingPanelPrefab = Cached(ref loadingPanel, LoadingPanelPrefab);

        if (track != null) BuildTrack(track);

        var canvas = CanvasRoot().gameObject;
        BuildHud(canvas);

        if (mode == Mode.FreeRoam)
        {
            BuildIslands();
            var inst = UI("TutorialInstantiator", canvas).AddComponent<TutorialInstantiator>();
            inst.TutorialPrefab = Cached(ref tutorialPrefab, () => BuildTutorial(null));
        }
        else if (mode == Mode.Tutorial)
            BuildTutorial(canvas);
    }

    // Prefabs are templates outside every scene: made once, and again after a Host.Reset destroyed them.
    static GameObject windVis, ghostComponents, boatName, loadingPanel, checkpoint, checkpointFx,
        indicator, levelComplete, tableText, pausePanel, tutorialPrefab, sailTouchIcon, radialSteering, tankSteering;

    static GameObject MeshPrefab(string name, string material, GameObject parent = null)
    {
        var go = parent == null ? Prefab(name) : Obj(name, parent);
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>().sharedMaterial = Material(material);
        return go;
    }

    static GameObject BoatNamePrefab()
    {
        var root = Prefab("BoatName", typeof(RectTransform));
        root.AddComponent<WorldAlignedGui>();
        Text("Name", root);
        return root;
    }

    static GameObject LoadingPanelPrefab()
    {
        var root = Prefab("LoadingOpponents", typeof(RectTransform));
        root.AddComponent<Image>().sprite = Sprite("LoadingPanel");
        Text("Loading", root, "Loading opponents...");
        Button("CancelLoadingButton", root, "Cancel");
        return root;
    }

    static void BuildTrack(Vector3[] points)
    {
        var go = Obj("Track");
        for (int i = 0; i < points.Length; i++)
            Obj("Checkpoint" + i, go).At(points[i].x, 0, points[i].z);
        go.AddComponent<StopWatch>();
        var track = go.AddComponent<Track>();
        track.CheckpointPrefab = Cached(ref checkpoint, CheckpointPrefab);
        track.CheckpointCollectedEffectPrefab = Cached(ref checkpointFx, () => Prefab("CheckpointFx", typeof(CheckpointFx)));
    }

    static GameObject CheckpointPrefab()
    {
        var root = Prefab("Checkpoint");
        MeshPrefab("Buoys", "Buoy", root);
        var finish = MeshPrefab("FinishFlags", "Finish", root);
        var cp = root.AddComponent<Checkpoint>();
        cp.FinishLook = finish;
        return root;
    }

    // ---- HUD canvas ----

    // The stand-in's RectTransform is a size around its pivot (the centre), placed by localPosition: a full-screen
    // object gets the screen's size; Place puts a box at a point given relative to the screen (0..1) plus pixels.
    static RectTransform Stretch(GameObject go)
    {
        var rt = go.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        return rt;
    }

    static RectTransform Place(Component c, float ax, float ay, float x, float y, float w, float h)
    {
        var rt = c.GetComponent<RectTransform>();
        rt.localPosition = new Vector3((ax - 0.5f) * Screen.width + x, (ay - 0.5f) * Screen.height + y, 0);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    static SlideInOut Slide(Component c, SlideInOut.Axis axis, float from)
    {
        var s = c.gameObject.AddComponent<SlideInOut>();
        s.SlideAxis = axis;
        s.From = from;
        s.Duration = 0.3f;
        return s;
    }

    static void BuildHud(GameObject canvas)
    {
        // The touch controller first, so the buttons drawn after it sit on top.
        var touchGo = UI("TouchController", canvas);
        Stretch(touchGo);
        var touch = touchGo.AddComponent<SailBoatTouchController>();
        var steerGo = UI("Steering", touchGo);
        var steering = steerGo.AddComponent<SteeringVisuals>();
        Place(Image("SteeringCircle", steerGo), 0.5f, 0.5f, 0, 0, 300, 300);
        steering.SteerDirection = Image("SteerDirection", steerGo).transform;
        steering.CurrentDirection = Image("CurrentDirection", steerGo).transform;
        touch.Steering = steering;
        Place(Image("SailSliderBar", touchGo), 0.5f, 0, 0, 60, 1000, 20);
        touch.SailSlider = Place(Image("SailSlider", touchGo), 0.5f, 0, 0, 60, 60, 60);
        var spin = Button<DownButton>("SpinnakerButton", touchGo, "Spinnaker");
        Place(spin, 1, 0, -100, 320, 160, 160);
        touch.Spinnaker = spin;
        touch.SpinnakerUpIcon = Image("SpinnakerUpIcon", spin.gameObject).gameObject;
        touch.SpinnakerDownIcon = Image("SpinnakerDownIcon", spin.gameObject).gameObject;
        // Touches on the top strip (pause, zoom, status) steer nothing.
        touch.TouchIgnoreArea = new Rect(0, 0.88f, 1, 0.12f);

        var indiGo = UI("DirectionIndicators", canvas);
        Stretch(indiGo);
        var indi = indiGo.AddComponent<DirectionIndicators>();
        indi.IndicatorPrefab = Cached(ref indicator, () =>
        {
            var root = Prefab("CheckpointIndicator", typeof(RectTransform));
            Image("Arrow", root, Sprite("CheckpointArrow"));
            return root;
        });
        indiGo.AddComponent<NextCheckpointIndicator>();

        var statusGo = UI("SailVsWindStatus", canvas);
        Place(statusGo.transform, 0, 0, 120, 200, 160, 160);
        var status = statusGo.AddComponent<SailVsWindStatus>();
        status.SailFill = Image("SailFill", statusGo);
        status.SailIcon = Image("SailIcon", statusGo);

        Place(Scenes.Wallet(canvas), 1, 1, -120, -200, 200, 60);

        var hudGo = UI("Hud", canvas);
        Stretch(hudGo);
        var hud = hudGo.AddComponent<Hud>();
        hud.PauseBtn = Button("PauseButton", hudGo, "||");
        Place(hud.PauseBtn, 0, 1, 90, -90, 120, 120);
        hud.ZoomBtn = Button<DownButton>("ZoomButton", hudGo, "Zoom");
        Place(hud.ZoomBtn, 1, 1, -90, -90, 120, 120);
        hud.TrackStatusText = Text("TrackStatus", hudGo);
        Place(hud.TrackStatusText, 0.5f, 1, 0, -100, 400, 160);
        hud.Hideables = new Anim[]
        {
            Slide(hud.PauseBtn, SlideInOut.Axis.Vertical, 300),
            Slide(hud.ZoomBtn, SlideInOut.Axis.Vertical, 300),
            Slide(hud.TrackStatusText, SlideInOut.Axis.Vertical, 300),
        };
        hud.LevelCompletePanelPrefab = Cached(ref levelComplete, LevelCompletePanelPrefab);
        hud.PausePanelPrefab = Cached(ref pausePanel, PausePanelPrefab);
    }

    static GameObject PanelPrefab(string name)
    {
        var root = Prefab(name, typeof(RectTransform));
        root.AddComponent<Image>().sprite = Sprite(name);
        Stretch(root);
        return root;
    }

    static GameObject LevelCompletePanelPrefab()
    {
        var root = PanelPrefab("LevelCompletePanel");
        Text("Title", root, "Race complete");
        var table = UI("Table", root);
        Place(table.transform, 0.5f, 0.5f, 0, 100, 600, 400);
        var p = root.AddComponent<LevelCompletePanel>();
        p.LocalUserColor = Color.yellow;
        p.TableContainer = table.transform;
        p.TableTextPrefab = Cached(ref tableText, () =>
        {
            var t = Prefab("TableText", typeof(RectTransform)).AddComponent<Text>();
            return t.gameObject;
        });
        p.MenuBtn = Button("MenuButton", root, "Menu");
        Place(p.MenuBtn, 0.5f, 0, -200, 200, 300, 120);
        p.NextLevelBtn = Button("NextLevelButton", root, "Next level");
        Place(p.NextLevelBtn, 0.5f, 0, 200, 200, 300, 120);
        p.NewUnlockBtn = Button("NewUnlockButton", root, "New boat class!");
        Place(p.NewUnlockBtn, 0.5f, 0, 0, 200, 400, 120);
        return root;
    }

    static GameObject PausePanelPrefab()
    {
        var root = PanelPrefab("PausePanel");
        Text("Title", root, "Paused");
        var resume = Button("ResumeButton", root, "Resume");
        resume.gameObject.AddComponent<ClosePanelButton>().Panel = root;
        Button("RestartButton", root, "Restart").gameObject.AddComponent<RestartRaceBtn>();
        Button("PauseMenuButton", root, "Menu").gameObject.AddComponent<LoadSceneButton>().LoadMenuViaAd = true;
        foreach (var (name, type) in new[] { ("PauseMusicButton", AudioButton.AudioGroup.Music), ("PauseSfxButton", AudioButton.AudioGroup.Sfx) })
        {
            var b = Button(name, root);
            var a = b.gameObject.AddComponent<AudioButton>();
            a.Type = type;
            a.Icon = b.image;
            b.image.sprite = Sprite(type + "On");
            a.OffStateSprite = Sprite(type + "Off");
        }
        return root;
    }

    // ---- Free roam ----

    static void BuildIslands()
    {
        var rep = Obj("Islands");
        rep.AddComponent<IslandRepeater>();
        var spots = new[] { P(-30, 45), P(35, 90), P(-40, -50), P(30, -25) };
        for (int i = 0; i < spots.Length; i++)
        {
            var go = MeshPrefab("Island" + i, "Island", rep).At(spots[i].x, 0, spots[i].z);
            var isl = go.AddComponent<Island>();
            isl.Contour = new List<Vector3> { P(-8, -8), P(8, -8), P(8, 8), P(-8, 8) };
            isl.DecorationPool = new List<GameObject>();
            isl.TopMeshFilter = MeshPrefab("Top", "IslandGrass", go).GetComponent<MeshFilter>();
            isl.FoamMeshFilter = MeshPrefab("Foam", "Foam", go).GetComponent<MeshFilter>();
        }
    }

    // ---- The tutorial ----

    // The tutorial's frames: 0 sail out, 1-3 steering (3 is skipped once the large class is unlocked), 4 the end of
    // the basic part; from 5 (Tutorial.BasicTutorialFrames) the large boat: spinnaker up, spinnaker down, the end.
    // parent null: the tutorial prefab (free roam instantiates it under its canvas).
    static GameObject BuildTutorial(GameObject parent)
    {
        var root = parent == null ? Prefab("Tutorial", typeof(RectTransform)) : UI("Tutorial", parent);
        Stretch(root);
        var text = Text("TutorialText", root);
        Place(text, 0.5f, 1, 0, -300, 900, 300);
        Slide(text, SlideInOut.Axis.Horizontal, 1200);
        var next = Button("TutorialNextButton", root, "OK");
        Place(next, 0.5f, 0.5f, 0, -200, 400, 140);

        var frames = new[]
        {
            Frame(root, "SailFrame", "tutorial_sail", f => f.AddComponent<SailTutorial>().SailTouchIconPrefab = Cached(ref sailTouchIcon, SailTouchIconPrefab)),
            Frame(root, "SteerRightFrame", "tutorial_steer_right", f => SteeringFrame(f, Vector3.right), steering: true),
            Frame(root, "SteerDownwindFrame", "tutorial_steer_downwind", f => SteeringFrame(f, Vector3.forward), steering: true),
            Frame(root, "SteerLeftFrame", "tutorial_steer_left", f => SteeringFrame(f, Vector3.left), steering: true, skip: true),
            Frame(root, "EndFrame", "tutorial_end", null, button: true),
            Frame(root, "SpinnakerUpFrame", "tutorial_spinnaker_up", f => f.AddComponent<SpinnakerTutorial>().SpinnakerUp = true),
            Frame(root, "SpinnakerDownFrame", "tutorial_spinnaker_down", f => f.AddComponent<SpinnakerTutorial>().SpinnakerUp = false),
            Frame(root, "LargeEndFrame", "tutorial_large_end", null, button: true),
        };
        var tut = root.AddComponent<Tutorial>();
        tut.Text = text;
        tut.NextBtn = next;
        tut.Frames = frames;
        return root;
    }

    static Tutorial.TutorialFrame Frame(GameObject root, string name, string key, Action<GameObject> fill,
        bool steering = false, bool skip = false, bool button = false)
    {
        var go = UI(name, root);
        Stretch(go);
        fill?.Invoke(go);
        return new Tutorial.TutorialFrame { Frame = go, Text = key, IsSteering = steering, SkipIfLargeUnlocked = skip, ShowBtn = button };
    }

    static void SteeringFrame(GameObject frame, Vector3 heading)
    {
        var s = frame.AddComponent<SteeringTutorialInit>();
        s.TargetHeading = heading;
        s.RadialSteeringPrefab = Cached(ref radialSteering, RadialSteeringPrefab);
        s.TankSteeringPrefab = Cached(ref tankSteering, TankSteeringPrefab);
    }

    static GameObject SailTouchIconPrefab()
    {
        var root = Prefab("SailTouchIcon", typeof(RectTransform));
        root.AddComponent<Image>().sprite = Sprite("HandUp");
        var anim = root.AddComponent<ImageStepAnim>();
        anim.Frames = new[] { Sprite("HandUp"), Sprite("HandDown") };
        anim.AutoPlay = false;
        return root;
    }

    static GameObject RadialSteeringPrefab()
    {
        var root = Prefab("RadialSteeringTutorial", typeof(RectTransform));
        var h = root.AddComponent<RadialSteeringTutorialHelper>();
        var steerGo = UI("TutorialSteering", root);
        h.Steering = steerGo.AddComponent<SteeringVisuals>();
        h.Steering.SteerDirection = Image("SteerDirection", steerGo).transform;
        h.Steering.CurrentDirection = Image("CurrentDirection", steerGo).transform;
        var hand = UI("Hand", root);
        h.HandVisuals = hand.transform;
        h.HandUp = Image("HandUp", hand).gameObject;
        h.HandDown = Image("HandDown", hand).gameObject;
        return root;
    }

    static GameObject TankSteeringPrefab()
    {
        var root = Prefab("TankSteeringTutorial", typeof(RectTransform));
        Stretch(Image("Background", root).gameObject);
        var h = root.AddComponent<TankSteeringTutorialHelper>();
        h.Background = Material("TankTutorialBackground");
        h.LeftHand = Image("LeftHand", root).gameObject;
        Place(h.LeftHand.transform, 0.25f, 0.3f, 0, 0, 200, 200);
        h.RightHand = Image("RightHand", root).gameObject;
        Place(h.RightHand.transform, 0.75f, 0.3f, 0, 0, 200, 200);
        return root;
    }
}
