// The scenes the game loads by name, built in code as the editor saved them: "Loading" (the boot scene with the
// global object and its prefabs), "MainMenu" and "BoatSelection". The level scenes come from Levels.Register().
// Also the pieces the scenes share; the level builders use the camera and the wind.
using System;
using System.Collections.Generic;
using fenladex.gui;
using fenladex.input;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds scene contents in code; Register hands the three builders below to Host under their scene
/// names, and the public helpers are shared with the level builders.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.RegisterScene("Loading", Loading);
        Host.RegisterScene("MainMenu", MainMenu);
        Host.RegisterScene("BoatSelection", BoatSelection);
        // The level scenes are registered after the three fixed scenes, through their own class.
        Levels.Register();
    }

    // The level list: tutorial, free roam, then the races; the large class unlocks after the two small races.
    public static LevelMap LevelMap()
    {
        // Each call makes a new LevelMap asset; Loading calls it once and passes the result to the
        // LevelManager. The races keep their medal times in the order GoldTime < SilverTime <
        // BronzeTime, and Level_2 and Level_3 share the same times.
        var map = ScriptableObject.CreateInstance<LevelMap>();
        map.name = "LevelMap";
        map.LevelInfos.Add(new fenladex.LevelInfo { Id = "Level_Tutorial", IsTutorial = true, IsRace = false });
        map.LevelInfos.Add(new fenladex.LevelInfo { Id = "Level_FreeRoam", IsRace = false });
        map.LevelInfos.Add(new fenladex.LevelInfo { Id = "Level_1", Category = BoatCategory.Small, GoldTime = 25, SilverTime = 40, BronzeTime = 60 });
        map.LevelInfos.Add(new fenladex.LevelInfo { Id = "Level_2", Category = BoatCategory.Small, GoldTime = 35, SilverTime = 55, BronzeTime = 80 });
        map.LevelInfos.Add(new fenladex.LevelInfo { Id = "Level_3", Category = BoatCategory.Large, GoldTime = 35, SilverTime = 55, BronzeTime = 80 });
        return map;
    }

    // ---------------------------------------------------------------- Loading (boot)
    static void Loading()
    {
        CanvasRoot();
        // The global object is tagged so it can be found, and it carries every service below.
        // Audio, music and the other helpers hang off it either as components or as children.
        var g = Obj("GlobalGameObject");
        g.tag = Tags.GlobalGameObject;
        g.AddComponent<Startup>();
        g.AddComponent<Persistent>();
        // Gives the LevelManager the list built by LevelMap(), so the order there is the level
        // order the game uses.
        Set(g.AddComponent<LevelManager>(), "LevelMap", LevelMap());
        g.AddComponent<SceneLoader>();

        // Every prefab the dialog manager spawns is built here with UIPrefab, so each one has a
        // RectTransform root.
        var dm = g.AddComponent<GenericDialogManager>();
        dm.DialogPrefab = Dialog();
        dm.LoadingScreenPrefab = LoadingScreen();
        dm.LoadingSpinnerPrefab = UIPrefab("LoadingSpinner", typeof(Image));
        dm.CoinsGainedPopupPrefab = CoinsPopup();
        // FancyText starts as a bare RectTransform prefab. TextEffectAnimator finds its Text with
        // GetComponentInChildren, which also searches the object itself, so the Text added on the
        // same object is the one it fills.
        var fancy = UIPrefab("FancyText");
        fancy.AddComponent<Text>();
        fancy.AddComponent<TextEffectAnimator>();
        dm.FancyTextPrefab = fancy;

        var sfx = Obj("AudioPlayer", g);
        sfx.AddComponent<AudioSource>();
        var audioMap = sfx.AddComponent<AudioMap>();
        // Adds one entry per AudioMap.ID value, and the clip is looked up by the enum member's
        // name. For example, CheckpointReached1 gets Clip("CheckpointReached1"), so a new ID gets
        // an entry without any change here.
        foreach (AudioMap.ID id in Enum.GetValues(typeof(AudioMap.ID))) audioMap.Entries.Add(new AudioMap.Entry { Key = id, Value = Clip(id.ToString()) });
        sfx.AddComponent<AudioPlayer>();

        var music = Obj("MusicPlayer", g);
        var ms = music.AddComponent<AudioSource>();
        // Music loops until it is swapped. The low-pass filter is added switched off, so music
        // plays unfiltered at first.
        ms.loop = true;
        music.AddComponent<AudioLowPassFilter>().enabled = false;
        var mp = music.AddComponent<MusicPlayer>();
        mp.MenuMusic = Clip("MenuMusic");
        mp.GameMusic = Clip("GameMusic");

        Boats.Fill(g.AddComponent<BoatMap>());
        g.AddComponent<SocialWrapper>();
        g.AddComponent<fenladex.SimpleGoogleAnalytics>().CollectUrl = "http://127.0.0.1:8888/collect";
        g.AddComponent<TrackingWrapper>();
        g.AddComponent<GhostStorage>().UseRemote = false;
        g.AddComponent<TouchInputV2>();
        g.AddComponent<InterstitialHelper>();
        g.AddComponent<ExceptionInformer>();
    }

    /// <summary>
    /// Creates the prefab with a RectTransform, then adds each extra component type in the order
    /// given. With no types the result is a bare UI object.
    /// </summary>
    static GameObject UIPrefab(string name, params Type[] comps)
    {
        var p = Prefab(name, typeof(RectTransform));
        foreach (var t in comps) p.AddComponent(t);
        return p;
    }

    /// <summary>
    /// A dialog is a background Image with a Message text and an OK button as children.
    /// </summary>
    static GameObject Dialog()
    {
        var p = UIPrefab("Dialog", typeof(Image));
        Text("Message", p);
        Button("OK", p, "OK");
        return p;
    }

    static GameObject LoadingScreen()
    {
        // The loading screen carries its own Canvas, so it can draw without being placed under
        // another canvas.
        var p = UIPrefab("LoadingScreen", typeof(Canvas));
        var ls = p.AddComponent<LoadingScreen>();
        ls.TransitionMat = Material("LoadingTransition");
        ls.Bg = Panel("Bg", p);
        ls.Text = Text("Text", p, "Loading...").transform;
        return p;
    }

    static GameObject CoinsPopup()
    {
        var p = UIPrefab("CoinsGainedPopup");
        var c = p.AddComponent<CoinsGainedPopup>();
        // The background image and the CanvasGroup sit on the popup root itself. The custom
        // message is a separate panel holding its own Text child.
        c.BgImg = p.AddComponent<Image>();
        c.Group = p.AddComponent<CanvasGroup>();
        c.CoinsText = Text("Coins", p);
        c.CustomMessageContainer = Panel("CustomMessage", p).transform;
        Text("Text", c.CustomMessageContainer.gameObject);
        return p;
    }

    // ---------------------------------------------------------------- shared scene pieces
    public static Camera Camera()
    {
        // Unity's Camera.main finds the camera by the "MainCamera" tag, so the tag has to stay
        // set.
        var go = Obj("Main Camera").At(0, 5, -10);
        go.tag = "MainCamera";
        var cam = go.AddComponent<Camera>();
        go.AddComponent<AudioListener>();
        go.AddComponent<CameraFovScreenRatio>();
        return cam;
    }

    public static WindManager Wind(Vector3 direction, float speed = 5)
    {
        // The wind speed defaults to 5 when a builder gives only a direction.
        var w = Add<WindManager>("WindManager", null);
        w.InititalWindDirection = direction;
        w.InitialWindSpeed = speed;
        return w;
    }

    public static WaterGrid Water()
    {
        var w = Add<WaterGrid>("Water", null);
        // The tile prefab is held in the static waterTile field, so every scene that calls Water()
        // hands out the same prefab.
        w.WaterTilePrefab = Cached(ref waterTile, () =>
        {
            var p = Prefab("WaterTile", typeof(MeshFilter));
            p.AddComponent<MeshRenderer>().sharedMaterial = Material("Water");
            return p;
        });
        return w;
    }

    /// <summary>
    /// The arrow prefab is held in windVisual. Game.Start instantiates it under the game object and
    /// turns it to face the wind direction.
    /// </summary>
    public static GameObject WindVisual() => Cached(ref windVisual, () =>
    {
        var p = Prefab("WindVisual", typeof(MeshFilter));
        p.AddComponent<MeshRenderer>().sharedMaterial = Material("WindArrow");
        return p;
    });

    public static CoinWalletPanel Wallet(GameObject parent)
    {
        var go = Panel("CoinWallet", parent);
        var w = go.AddComponent<CoinWalletPanel>();
        Image("CoinIcon", go);
        // The amount label starts at "0" until the wallet panel fills it.
        w.WalletAmount = Text("Amount", go, "0");
        return w;
    }

    // A SlideInOut sliding in from `from` (canvas units) along the axis.
    public static SlideInOut Slide(GameObject go, float from, bool vertical = false, float delay = 0)
    {
        var s = go.AddComponent<SlideInOut>();
        s.SlideAxis = vertical ? SlideInOut.Axis.Vertical : SlideInOut.Axis.Horizontal;
        s.From = from;
        s.Delay = delay;
        return s;
    }

    // A panel prefab (under the Menu or the Hud) with its close button.
    public static GameObject PanelPrefab(string name, string title)
    {
        // Every panel is 900 by 1400 units. ClosePanelButton.Panel points at the panel's own root,
        // and Instantiate remaps references inside a copied hierarchy, so the close button of each
        // copy destroys that copy.
        var p = UIPrefab(name, typeof(Image)).Size(900, 1400);
        Text("Title", p, title);
        Button("CloseBtn", p, "X").gameObject.AddComponent<ClosePanelButton>().Panel = p;
        return p;
    }

    // ---------------------------------------------------------------- MainMenu
    static GameObject waterTile, windVisual, levelSelection, settings, about, achievements, vehicles, rewardedAd;

    /// <summary>
    /// The order matters in three ways. Index 0 gets the first-play pointer and index 5 gets the
    /// new-boats badge. Each name must also equal a Button field of Menu, and the label is the name
    /// without "Btn", so "LevelSelectBtn" shows "LevelSelect".
    /// </summary>
    static readonly string[] MenuButtons =
        { "LevelSelectBtn", "FreeRoamBtn", "TutorialBtn", "AchievementsBtn", "SettingsBtn", "BoatSelectionBtn", "MoreGamesBtn", "AboutBtn", "SocialBtn" };

    static void MainMenu()
    {
        // The menu scene has a boat, wind and water behind the UI, and ChaseCamera follows it.
        Camera().gameObject.AddComponent<ChaseCamera>();
        Wind(new Vector3(1, 0, 0.2f));
        var mg = Add<MenuGame>("MenuGame", null);
        mg.PlayerSpawn = Obj("PlayerSpawn", mg.gameObject).At(0, 0, 0, 45).transform;
        mg.WindVisPrefab = WindVisual();
        Water();

        var canvas = CanvasRoot().gameObject;
        var safe = UI("SafeArea", canvas, typeof(SafeScreenArea));
        var menuGo = UI("Menu", safe);
        var menu = menuGo.AddComponent<Menu>();
        var buttons = new Button[MenuButtons.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            // Buttons are 100 units tall and spaced 110 apart from y 300 downward. With nine
            // buttons, i = 8 lands at 300 - 880 = -580.
            var b = buttons[i] = Button(MenuButtons[i], menuGo, MenuButtons[i].Replace("Btn", ""));
            b.gameObject.Size(500, 100);
            b.gameObject.At(0, 300 - 110 * i, 0);
            // Even-numbered buttons slide in from the left and odd ones from the right. Each
            // starts 0.05 s after the previous one, so the last (i = 8) starts at 0.4 s.
            Slide(b.gameObject, i % 2 == 0 ? -900 : 900, false, 0.05f * i);
            b.gameObject.AddComponent<SillyButton>();
        }
        // Wires every public Button field of Menu by name. If a field has no entry in MenuButtons,
        // IndexOf returns -1 and the array index throws.
        foreach (var f in typeof(Menu).GetFields())
            if (f.FieldType == typeof(Button)) f.SetValue(menu, buttons[Array.IndexOf(MenuButtons, f.Name)]);
        menu.GooglePlayServicesSprite = Sprite("GooglePlayServices");
        menu.LevelSelectionPanel = Cached(ref levelSelection, LevelSelectionPanel);
        menu.SettingsPanel = Cached(ref settings, SettingsPanel);
        menu.AboutPanel = Cached(ref about, () =>
        {
            var p = PanelPrefab("AboutPanel", "About");
            Text("Version", p).gameObject.AddComponent<BuildVersionLabel>().Format = "Version {0}";
            Text("GfxApi", p).gameObject.AddComponent<GfxApiLabel>();
            return p;
        });
        menu.AchievementsPanel = Cached(ref achievements, () => PanelPrefab("AchievementsPanel", "Achievements"));
        menu.VehiclesPanel = Cached(ref vehicles, () => PanelPrefab("VehiclesPanel", "Boats"));

        var logo = Image("Logo", menuGo).gameObject.At(0, 700, 0);
        var wallet = Wallet(menuGo).gameObject.At(350, 850, 0);
        // HideObjects drops the logo (from 600) and the wallet (from 400) in from above, along the
        // vertical axis.
        menu.HideObjects = new List<Anim> { Slide(logo, 600, true), Slide(wallet, 400, true) };

        Image("FirstPlayPointer", buttons[0].gameObject).gameObject.AddComponent<FirstPlayNotifier>();
        // The badge sits on buttons[5], which is BoatSelectionBtn in MenuButtons.
        Text("NewBoatsBadge", buttons[5].gameObject, "New boats!").gameObject.AddComponent<ToggleOnLevelesCompleted>().LevelCount = 1;
        Button("CheatBtn", canvas, "Cheat").gameObject.AddComponent<CheatButton>();
    }

    static GameObject LevelSelectionPanel()
    {
        var p = PanelPrefab("LevelSelectionPanel", "Select level");
        var list = UI("LevelList", p);
        // LevelSelectionPanel gets the container to fill and the entry prefab, one per level.
        var lsp = p.AddComponent<LevelSelectionPanel>();
        lsp.LevelListContainer = list.transform;

        // Each level entry is a clickable Image that slides in from the right. Its LevelButton
        // holds both boat sprites, matching the Small and Large categories in LevelMap.
        var e = UIPrefab("LevelEntry", typeof(Image));
        e.AddComponent<Button>();
        e.AddComponent<SillyButton>();
        Slide(e, 900);
        var lb = e.AddComponent<LevelButton>();
        lb.LevelIndexText = Text("Index", e);
        lb.LevelNameText = Text("Name", e, "Race");
        lb.ResultText = Text("Result", e);
        lb.BoatIcon = Image("BoatIcon", e);
        lb.SmallBoat = Sprite("SmallBoatIcon");
        lb.LargeBoat = Sprite("LargeBoatIcon");
        lsp.LevelEntryPrefab = e;
        return p;
    }

    static GameObject SettingsPanel()
    {
        var p = PanelPrefab("SettingsPanel", "Settings");
        var sp = p.AddComponent<SettingsPanel>();
        sp.GhostsToggle = Toggle("GhostsToggle", p, "Ghosts");
        sp.ReloadPurchasesBtn = Button("ReloadPurchasesBtn", p, "Reload purchases");
        // Builds the Music and Sfx toggles the same way. The sprite names come from the enum
        // value's name, so Music uses "Music_on" and "Music_off".
        foreach (var (name, type) in new[] { ("MusicBtn", AudioButton.AudioGroup.Music), ("SfxBtn", AudioButton.AudioGroup.Sfx) })
        {
            var b = Button(name, p);
            b.image.sprite = Sprite(type + "_on");
            var ab = b.gameObject.AddComponent<AudioButton>();
            ab.Type = type;
            ab.Icon = b.image;
            ab.OffStateSprite = Sprite(type + "_off");
        }
        // The steering button starts with an empty label.
        Button("SteeringBtn", p, "").gameObject.AddComponent<TankControlButton>();
        return p;
    }

    // ---------------------------------------------------------------- BoatSelection
    static void BoatSelection()
    {
        // Moves the camera from Camera()'s default (0, 5, -10) to a closer, lower view of the
        // boats.
        Camera().gameObject.At(0, 2, -8);
        Wind(new Vector3(1, 0, 0));
        var canvas = CanvasRoot().gameObject;
        var bs = Add<BoatSelection>("BoatSelection", null);

        bs.CategoryRoot = UI("CategoryRoot", canvas);
        bs.SmallBoatBtn = Button("SmallBoatBtn", bs.CategoryRoot, "Small boats");
        bs.LargeBoatBtn = Button("LargeBoatBtn", bs.CategoryRoot, "Large boats");
        // Only the large-boat button carries a portrait image.
        Image("Portrait", bs.LargeBoatBtn.gameObject);
        // The two category buttons sit 150 units above and below centre and slide in from opposite
        // sides.
        Slide(bs.SmallBoatBtn.gameObject.At(0, 150, 0), -900);
        Slide(bs.LargeBoatBtn.gameObject.At(0, -150, 0), 900);
        foreach (var b in new[] { bs.SmallBoatBtn, bs.LargeBoatBtn }) b.gameObject.AddComponent<SillyButton>();

        bs.BackBtn = Button("BackBtn", canvas, "Back");
        bs.SelectBoatBtn = Button("SelectBoatBtn", canvas, "Select");
        bs.BuyBoatBtn = Button("BuyBoatBtn", canvas, "0");
        // The buy button rises from 400 units below its place.
        Slide(bs.BuyBoatBtn.gameObject, -400, true);
        bs.LeftBtn = Button("LeftBtn", canvas, "<");
        bs.RightBtn = Button("RightBtn", canvas, ">");
        Slide(bs.LeftBtn.gameObject.At(-450, 0, 0), -300);
        Slide(bs.RightBtn.gameObject.At(450, 0, 0), 300);
        bs.SillyBoatDescription = Text("Description", canvas);
        Slide(bs.SillyBoatDescription.gameObject.At(0, -500, 0), -600, true);
        // Every button in this scene gets SillyButton; the category buttons got theirs above.
        foreach (var b in new[] { bs.BackBtn, bs.SelectBoatBtn, bs.BuyBoatBtn, bs.LeftBtn, bs.RightBtn })
            b.gameObject.AddComponent<SillyButton>();

        // The rewarded-ad panel prefab is built on first use and then kept in rewardedAd.
        bs.RewardedAdPrefab = Cached(ref rewardedAd, () =>
        {
            var ad = UIPrefab("RewardedAdPanel", typeof(Image));
            var rap = ad.AddComponent<RewardedAdPanel>();
            rap.TitleText = Text("Title", ad);
            rap.PlayAdBtn = Button("PlayAdBtn", ad, "Watch ad");
            return ad;
        });

        // Two display pans, the large one 0.5 units above the small one.
        bs.SmallPan = Pan("SmallPan", 0);
        bs.LargePan = Pan("LargePan", 0.5f);
        bs.BoatFallCurve = Curve(0, 0, 0.6f, 1.1f, 0.8f, 0.95f, 1, 1);
        // Puts the wallet at (350, 850), the same spot it has in the main menu.
        Wallet(canvas).gameObject.At(350, 850, 0);
    }

    /// <summary>
    /// A pan is an empty at height y with two children: a PanWater mesh using the "PanWater"
    /// material and an empty BoatContainer. The returned PanInfo holds the three transforms.
    /// </summary>
    static BoatSelection.PanInfo Pan(string name, float y)
    {
        var pan = Obj(name).At(0, y, 0);
        var water = Obj("PanWater", pan, typeof(MeshFilter));
        water.AddComponent<MeshRenderer>().sharedMaterial = Material("PanWater");
        return new BoatSelection.PanInfo { Pan = pan.transform, BoatContainer = Obj("BoatContainer", pan).transform, PanWater = water.transform };
    }
}
