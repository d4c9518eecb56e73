/*
 * Builds one world scene, whose three levels share a single layout. Build reads the current level
 * from save data, clamped to 1-3. It creates shared prefabs and the HUD and tutorial objects,
 * keeping them in static fields because Level reads those fields while wiring each level.
 * MakePrefabs and the HUD section must therefore run before the level loop. All three levels are
 * built but only the current one stays active, and only it gets the clear and token buttons and,
 * in world 1, the tutorial toggles. The camera, boundary trigger, notification fairy, clouds and
 * the remaining HUD come last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// A world scene (build indexes 1-3): its three levels 120° apart around the world centre, the HUD,
// the win and fail screens, the tutorial box and the menu buttons, as the scripts look them up.
public static class WorldScene
{
    /// <summary>
    /// These statics are set during Build and read by Level. They keep the values from the most
    /// recent Build call.
    /// </summary>
    static GameObject box, helper, finger, gauge, goalsLeft, goalsRight;
    static PlatformToggle platform;
    static GameObject rootPrefab, pointPrefab, smashPointPrefab, redXPrefab, arrowPrefab, spinPrefab, particlePrefab, faeriePrefab, tokenPrefab, tundraRock, desertRock;
    static Material gradient, tunnel;
    static Sprite[] heads;

    /// <summary>
    /// world is 1 to 3. It drives the tutorial objects, which exist only when world is 1, the rock
    /// variant, the growth-cost row and the next-level arithmetic.
    /// </summary>
    public static void Build(int world)
    {
        // Level layout, level-local (level 1 is world space: centre (0,0), up away from the centre;
        // levels 2 and 3 are the same turned -120° and -240° about the centre). Colliders are circles.
        //   TreeSystem = first root tip (0, 9); tree sprites (0, 10.3); camera dock (0, 7) size 5
        //   Water1 size 3 (0, 8.45)  Water2 size 2 (0, 7.3)  Water3 size 1 (0, 6.4)  Water4 size 3 (0, 3.6); r 0.35
        //     (any first step down from the tip touches Water1: the first path point is free)
        //   Water5-10 size 3: (0.75, 7.7) (1.4, 7.33) (2.05, 6.95) and 0.8 lower; one turn's path past Water2 to
        //     (0, 7.6) and on to (1.9, 6.55) reaches all six, and eight waters are enough for every level's gold
        //   RockSmashPowerup (0, 5.6) r 0.3; BreakableRock (0, 4.7) r 0.45; Rock, unbreakable (1.3, 5.6) r 0.45
        //   ProtectPowerup (-1.2, 7.6) r 0.3; Instadeath (-2.5, 7.6) r 0.35; Fungus (-2.5, 5.2) r 0.4;
        //   Corruption (-1.1, 3.6) r 0.4, doubles at the first turn and so reaches Water4
        //   Mole r 0.3 on MolePath: 9 points (2.8, 8.5) down to (2.8, 4.5), 0.5 apart; starts at the top, 5 points a turn
        //   Faeries walk in to (-1.2, 9.8), (1.2, 9.8), (-2, 10.1)
        int current = Mathf.Clamp(SaveScript.AMD.WhichLevel, 1, 3);
        // The world scene reuses the menu's audio player builder.
        MenuScene.AddAudioPlayer();
        Make.Obj<WorldManager>("WorldManager");
        Make.Obj("DeleteButtons");
        // This must precede the levels and the win faeries, which read the prefab fields and
        // heads.
        MakePrefabs();

        var wp = Make.Obj("WorldPrefab");
        // The game manager sits under WorldPrefab. The pause, resume, restart, menu and quit
        // buttons beside it call into it.
        var gc = Make.Obj<GameController>("GameManager", wp.transform);
        gc.loadWaitSeconds = 1;
        Img("LoadingScreen", gc.transform).gameObject.SetActive(false);
        Btn("PauseButton", wp.transform, gc.PauseGame);
        Btn("ResumeButton", wp.transform, gc.ResumeGame);
        Btn("RestartButton", wp.transform, gc.RestartLevel);
        Btn("MenuButton", wp.transform, () => gc.LoadScene("MainMenu"));
        Btn("QuitButton", wp.transform, gc.QuitGame);

        var hud = Make.Obj("HUD");
        var visuals = Make.Obj("UIVisuals", hud.transform);
        // The gauge is kept in a static field so that Level can hand it to the world-1
        // WaterTutorial.
        gauge = Make.Obj("ButtonGauge", visuals.transform, 1780, 150);
        gauge.AddComponent<Animator>();
        var bg = gauge.AddComponent<ButtonGauge>();
        bg.Indicator = Img("Indicator", gauge.transform);
        bg.FillLine = Img("FillLine", gauge.transform);
        // A null click adds no listener. The centre button is there only for its Image and the
        // token count text.
        bg.WaterMeterCenter = Btn("WaterMeterCenter", gauge.transform, null).GetComponent<Image>();
        bg.NumberTokens = Make.Obj<Text>("NumberTokens", bg.WaterMeterCenter.transform);
        bg.Idle = Img("Idle", gauge.transform).gameObject;
        bg.PlayButton = Btn("PlayButton", gauge.transform, null);
        bg.GrowButton = Btn("GrowButton", gauge.transform, null);
        bg.GrowButton.gameObject.AddComponent<Animator>();
        var goals = new List<GoalsUI>();
        // The left panel is added to goals before the right one, and that order carries into
        // loc.GoalsUIs.
        goalsLeft = Goals("GoalsLeft", "TutorialLeftGoalArrow", visuals.transform, goals);
        goalsRight = Goals("GoalsRight", "TutorialRightGoalArrow", visuals.transform, goals);
        // The finger is stored for WaterTutorial and starts hidden.
        finger = Img("TrainingPlayButtonFinger", visuals.transform).gameObject;
        finger.SetActive(false);
        var loc = Make.Obj<ObjectLocator>("ObjectLocator", hud.transform);
        loc.PlayButton = bg.PlayButton;
        loc.MedalButton = bg.GrowButton;
        loc.ButtonGauge = bg;
        loc.UIVisuals = visuals;
        loc.GoalsUIs = goals.ToArray();

        platform = Make.Obj<PlatformToggle>("PlatformToggle", hud.transform);
        platform.HandPref = Make.Obj<Toggle>("HandPref", platform.transform);
        // In world 1, the loop below adds a second listener to this toggle for WaterTutorial.
        platform.HandPref.onValueChanged.AddListener(on => platform.HandChange());
        platform.ButtonGag = gauge;
        platform.GoalsLeft = goalsLeft;
        platform.GoalsRight = goalsRight;
        platform.PCMenuLeft = Make.Obj("PCMenuLeft", platform.transform);
        platform.PCMenuRight = Make.Obj("PCMenuRight", platform.transform);
        platform.MobileMenuLeft = Make.Obj("MobileMenuLeft", platform.transform);
        platform.MobileMenuRight = Make.Obj("MobileMenuRight", platform.transform);
        platform.RightPCTog = Make.Obj<Toggle>("RightPCTog", platform.transform);
        platform.LeftPCTog = Make.Obj<Toggle>("LeftPCTog", platform.transform);
        platform.RightMobileTog = Make.Obj<Toggle>("RightMobileTog", platform.transform);
        platform.LeftMobileTog = Make.Obj<Toggle>("LeftMobileTog", platform.transform);

        // The message box is shared by all three world-1 tutorials through the static box field.
        box = Make.Obj("TutorialMessageBox", hud.transform);
        box.AddComponent<Animator>();
        var pop = box.AddComponent<TextboxPopup>();
        Make.Obj<Text>("TutorialText", box.transform);
        pop.MinimizeButton = Btn("ShrinkButt", box.transform, pop.MinimizeTextbox);
        pop.UpTextArrow = Btn("NextTutorialText", box.transform, null).gameObject;
        pop.DownTextArrow = Btn("PrevTutorialText", box.transform, null).gameObject;
        Img("MaxWaterSizes", box.transform).gameObject.SetActive(false);
        pop.CloseButton = Btn("CloseButton", box.transform, pop.MaximizeTextbox);
        pop.CloseButton.gameObject.SetActive(false);
        // Only the tutorial world shows the message box at start.
        box.SetActive(world == 1);
        // The helper button re-opens the box and starts hidden.
        helper = Btn("HelperButt", hud.transform, pop.MaximizeTextbox).gameObject;
        helper.SetActive(false);

        // Child 0 the dialog holder, 1 the win screen, 2 the fail screen.
        var canvas = Make.Obj("WinFailScreensCanvas");
        // The dialog holder is created first so it stays child 0, and starts hidden.
        Img("DialogHolder", canvas.transform).gameObject.SetActive(false);
        var win = Make.Obj("WinScreen", canvas.transform);
        win.AddComponent<WinScreen>();
        var wst = win.AddComponent<WinScreenText>();
        wst.TextBox = Make.Obj<Text>("WinText", win.transform);
        // For example, world 1 with current 1 gives 2, and world 3 with current 3 gives 10, which
        // is above 9, so that button loads MainMenu instead.
        int next = (world - 1) * 3 + current + 1;
        // The explicit UnityAction cast gives the conditional's two lambdas a common type.
        var nextButton = Btn("NextButton", Make.Obj("Frame", Make.Obj("Panel", Make.Obj("ToButton", win.transform).transform).transform).transform,
            next > 9 ? (UnityAction)(() => gc.LoadScene("MainMenu")) : () => gc.LoadScene(next));
        wst.MedalAnimator = Make.Obj<Animator>("Medal", win.transform);
        wst.tree = Make.Obj<Animator>("Tree", win.transform);
        wst.grassAnimator = Make.Obj<Animator>("Grass", win.transform);
        wst.Faeries = new GameObject[3];
        // The three win faeries share the heads array, which MakePrefabs filled. Each starts
        // hidden.
        for (int k = 0; k < 3; k++)
        {
            var f = Img("WinFaerie" + (k + 1), win.transform).gameObject;
            f.AddComponent<Animator>();
            var head = f.AddComponent<FaerieHeadSelector>();
            head.UIFaerie = true;
            head.FairyHeadSprites = heads;
            Img("Head", f.transform);
            f.SetActive(false);
            wst.Faeries[k] = f;
        }
        win.SetActive(false);
        var fail = Make.Obj("FailScreen", canvas.transform);
        fail.AddComponent<FailScreen>();
        var lst = fail.AddComponent<LoseScreenText>();
        lst.TextBox = Make.Obj<Text>("LoseText", fail.transform);
        lst.tree = Make.Obj<Animator>("Tree", fail.transform);
        lst.grassAnimator = Make.Obj<Animator>("Grass", fail.transform);
        // These two lines are the only lose texts added here.
        lst.TextOptions.AddRange(new[] { "Your tree ran dry!", "Out of water. Try again!" });
        fail.SetActive(false);

        // Each slot is filled through Level's out parameter, slot i - 1 for level i.
        wst.FaeriesFolders = new GameObject[3];
        for (int i = 1; i <= 3; i++)
        {
            // Every level is built, but only the current one is passed active = true.
            var ts = Level(world, i, i == current, nextButton, out wst.FaeriesFolders[i - 1]);
            if (i != current)
                continue;
            var rs = ts.GetComponent<RootSystem>();
            Btn("ClearPathsButton", visuals.transform, rs.ClearEvent.Invoke);
            // The token count text sits inside the token button.
            Make.Obj<Text>("TokenCount", Btn("PersistentTokenButton", visuals.transform, ts.GetComponent<ResourceManager>().UsePersistentToken).transform);
            if (world != 1)
                continue;
            var wt = ts.GetComponent<WaterTutorial>();
            var tc = ts.GetComponent<TutorialController>();
            platform.HandPref.onValueChanged.AddListener(on => wt.HandleHandChange());
            var tutorialToggle = Make.Obj<Toggle>("TutorialToggle", hud.transform);
            // The toggle is switched on before its listener is added, so ToggleTutorialsOnOff does
            // not run during building.
            tutorialToggle.isOn = true;
            tutorialToggle.onValueChanged.AddListener(on => tc.ToggleTutorialsOnOff());
        }

        var centre = Make.Obj("WorldCenter");
        centre.AddComponent<CenterWorld>();
        var rg = centre.AddComponent<RecenterGradient>();
        rg.GradientLine = gradient;
        rg.MoleTunnel = tunnel;
        // The camera is parked at (0, 7) under the world centre, 10 units back, matching the
        // camera dock in the layout.
        var cam = Make.Obj<Camera>("Main Camera", centre.transform, 0, 7, -10);
        cam.gameObject.tag = "MainCamera";
        cam.orthographic = true;
        cam.orthographicSize = 5;
        var cc = cam.gameObject.AddComponent<CameraController>();
        cc.InTutorialWorld = world == 1;
        cc.PanBackToDirtAfterGrowth = true;
        // The zoom range is 3 to 8, and the camera bound is 20.
        cc.ZoomInBound = 3;
        cc.ZoomOutBound = 8;
        cc.cameraBound = 20;
        cc.HorizontalSpeed = 30;
        cc.VerticalSpeed = 3;
        var shadow = Make.Obj("Dirt_Shadow");
        Spr(shadow);
        shadow.AddComponent<ShadowController>();

        // In the current level: a boundary trigger beside the tip, a notification fairy with its bubble
        // on a world-space canvas; clouds behind the whole world.
        var lv = GameObject.Find("TreeSystem").transform.parent;
        // Positions here are level-local, so they turn with the level.
        var expander = Make.Obj<BoundaryExpander>("BoundaryExpander", lv, -1.5f, 9.4f);
        expander.camera = cam;
        expander.gameObject.AddComponent<CircleCollider2D>().radius = 0.3f;
        var fairy = Make.Obj<FairyNotificationController>("NotificationFairy", lv, -3, 11);
        Spr(fairy.gameObject);
        fairy.gameObject.AddComponent<Animator>();
        fairy.gameObject.AddComponent<BoxCollider2D>();
        fairy.SpeechBubbleDeactivateInterval = 3;
        var worldCanvas = Make.Obj<Canvas>("WorldCanvas", lv);
        worldCanvas.gameObject.AddComponent<ScreenToWorld>().screenCanvas = worldCanvas;
        var bubble = Img("SpeechBubble", worldCanvas.transform, -2, 11.6f).gameObject;
        bubble.SetActive(false);
        // SpeechBubble is a private field, so it is set by reflection.
        Make.Field(fairy, "SpeechBubble", bubble);
        var sky = Make.Obj<CloudController>("Clouds");
        // The four bounds sit 15 units from the centre on each side.
        sky.clouds = new[] { Prefab("Cloud") };
        sky.top = Make.Obj("CloudsTop", sky.transform, 0, 15);
        sky.bottom = Make.Obj("CloudsBottom", sky.transform, 0, -15);
        sky.left = Make.Obj("CloudsLeft", sky.transform, -15);
        sky.right = Make.Obj("CloudsRight", sky.transform, 15);
        sky.CloudCount = 3;

        // HUD: overlay, slide-out menu, tree card tabs, radial water image.
        var overlay = Make.Obj<Overlay>("Overlay", hud.transform);
        overlay.WaterMeter = gauge;
        Btn("ShowOverlayButton", overlay.transform, overlay.ShowOverlay);
        Btn("HideOverlayButton", overlay.transform, overlay.HideOverlay);
        var menu = Make.Obj<MenuToggle>("SlideMenu", hud.transform);
        menu.gameObject.AddComponent<Animator>();
        menu.slideToggle = Make.Obj<Toggle>("SlideMenuToggle", hud.transform);
        menu.slideToggle.onValueChanged.AddListener(on => menu.Slide());
        Btn("CloseMenuButton", menu.transform, menu.ToggleTrigger);
        var tabs = Make.Obj<UiTabAnimatorActivation>("TreeCards", visuals.transform);
        var cards = new Animator[3];
        for (int k = 0; k < 3; k++)
        {
            // n is a fresh copy on each pass. Capturing k instead would make every tab call
            // Activate(3) once the loop ends.
            int n = k + 1;
            cards[k] = Make.Obj<Animator>("TreeCard" + n, tabs.transform);
            Btn("TreeCardTab" + n, cards[k].transform, () => tabs.Activate(n));
        }
        tabs.TreeCardOne = cards[0];
        tabs.TreeCardTwo = cards[1];
        tabs.TreeCardThree = cards[2];
        var radial = Img("RadialWater", visuals.transform).gameObject.AddComponent<RadialResource>();
        // The radial image is set to run from 25% to 75%, with Amount 50.
        radial.StartPercent = 0.25f;
        radial.EndPercent = 0.75f;
        radial.Amount = 50;
    }

    // Level i (1-3) of the world; child 0 is the tree system, as MovingObject and Enemy find it.
    static GameObject Level(int world, int i, bool active, Button nextButton, out GameObject faeries)
    {
        // The level is named Level1 to Level3.
        var lv = Make.Obj("Level" + i);
        // Level i is turned -120 * (i - 1) degrees: 0, -120 and -240, which places the levels 120
        // degrees apart.
        lv.transform.localEulerAngles = new Vector3(0, 0, -120 * (i - 1));
        var t = lv.transform;
        // TreeSystem is created first so it is child 0 of the level, where the layout comment says
        // scripts expect it. Its local (0, 9) is the first root tip.
        var ts = Make.Obj("TreeSystem", t, 0, 9);
        // The pointer sprites exist only in the tutorial world.
        if (world == 1)
        {
            Spr(Make.Obj("DesktopPointer", ts.transform));
            Spr(Make.Obj("MobilePointer", ts.transform));
        }
        var rs = ts.AddComponent<RootSystem>();
        rs.RootPrefab = rootPrefab;
        rs.PointPrefab = pointPrefab;
        rs.RockSmashPointPrefab = smashPointPrefab;
        rs.RedXPrefab = redXPrefab;
        rs.TrajectoryArrowPrefab = arrowPrefab;
        rs.ParticleSpinPrefab = spinPrefab;
        rs.RockSmashPathColor = new Color(1f, 0.6f, 0.2f);
        // The vibration component sits on the same tree system object.
        rs.Vibrate = ts.AddComponent<VibrateDevice>();
        var rm = ts.AddComponent<ResourceManager>();
        rm.PersistentTokenObj = tokenPrefab;
        ts.AddComponent<TurnController>().ID = i;
        var rps = ts.AddComponent<RootParticleSystem>();
        rps.ParticlePrefab = particlePrefab;
        rps.Colors = new[] { new Color(0.4f, 0.8f, 1f), Color.white };
        rps.ColorProbabilities = new[] { 0.6f, 0.4f };
        ts.AddComponent<HoldToBranch>();
        var gh = ts.AddComponent<GrowHeight>();
        // The row counts levels across worlds from 0. For example, world 2 level 3 gives row 5,
        // and its three columns become the three tier costs.
        int row = (world - 1) * 3 + i - 1;
        gh.SetTierCosts(GameConstants.LEVEL_GROWTH_TARGETS[row, 0], GameConstants.LEVEL_GROWTH_TARGETS[row, 1], GameConstants.LEVEL_GROWTH_TARGETS[row, 2]);
        gh.TiersToUnlockNextLevel = 2;
        var trees = Make.Obj("Trees", ts.transform, 0, 1.3f); // at z 0, where TreeGrowthTrigger tests a tap
        var tiers = new GameObject[4];
        for (int k = 0; k < 4; k++)
        {
            // Four tree tiers. Only Tree0 starts active, and GrowHeight gets all four in order
            // below.
            tiers[k] = Make.Obj("Tree" + k, trees.transform);
            Spr(tiers[k]);
            tiers[k].AddComponent<Animator>();
            var type = tiers[k].AddComponent<TreeType>();
            type.fir = Make.Sprite("Fir" + k);
            type.cactus = Make.Sprite("Cactus" + k);
            tiers[k].AddComponent<BoxCollider2D>().size = new Vector2(1.6f, 1.6f);
            tiers[k].AddComponent<TreeGrowthTrigger>();
            tiers[k].SetActive(k == 0);
        }
        gh.T0_treeSprite = tiers[0];
        gh.T1_treeSprite = tiers[1];
        gh.T2_treeSprite = tiers[2];
        gh.T3_treeSprite = tiers[3];
        trees.AddComponent<TreeSquishy>();
        // This Btn overload takes 1.5 and 1.3 as the button's x and y. The button pans to the tree
        // and starts non-interactable.
        gh.nextLevelButton = Btn("NextLevelButton", ts.transform, () => rm.PanToTree(true), 1.5f, 1.3f);
        gh.nextLevelButton.interactable = false;
        // The faerie folder is returned to Build for the win screen's FaeriesFolders.
        faeries = Make.Obj("FaeriesFolder", ts.transform);
        var fm = ts.AddComponent<FaerieManager>();
        fm.FaeriePrefab = faeriePrefab;
        // Each level in world 1 gets its own tutorial components. They share the single box,
        // helper, finger, platform, goal panels and gauge kept by Build.
        if (world == 1)
        {
            var tc = ts.AddComponent<TutorialController>();
            var wt = ts.AddComponent<WaterTutorial>();
            wt.TreeSystem = ts;
            wt.TrainingPlayButtonFinger = finger;
            wt.handPref = platform;
            wt.GoalsLeft = goalsLeft;
            wt.GoalsRight = goalsRight;
            wt.ButtonGauge = gauge;
            var bt = ts.AddComponent<BranchingTutorial>();
            var ri = ts.AddComponent<RockSmashIntro>();
            ri.TreeSystem = ts;
            // The chained assignment gives all three tutorials the same box.
            wt.TutorialMessageBox = bt.TutorialMessageBox = ri.TutorialMessageBox = box;
            wt.HelperButt = bt.HelperButt = ri.HelperButt = helper;
            tc.branchingTut = bt;
            tc.rockSmashingTut = ri;
            // The level-completion transition reuses the win screen's next button.
            tc.TransitionToNextLevel = nextButton;
        }

        var water = Make.Obj("WaterFolder", t).transform;
        Res("Water1", water, 0, 8.45f, ResourceTypes.Water, 3, 0.35f);
        Res("Water2", water, 0, 7.3f, ResourceTypes.Water, 2, 0.35f);
        Res("Water3", water, 0, 6.4f, ResourceTypes.Water, 1, 0.35f);
        Res("Water4", water, 0, 3.6f, ResourceTypes.Water, 3, 0.35f);
        // x steps by 0.65 and y by 0.375 across a row, and k / 3 drops the second row 0.8. For
        // example, k = 0 gives (0.75, 7.7), k = 2 gives (2.05, 6.95) and k = 5 gives (2.05, 6.15).
        for (int k = 0; k < 6; k++)
            Res("Water" + (5 + k), water, 0.75f + 0.65f * (k % 3), 7.7f - 0.375f * (k % 3) - 0.8f * (k / 3), ResourceTypes.Water, 3, 0.35f);
        var rocks = Make.Obj("Rocks", t).transform;
        var breakable = Circle("BreakableRock", rocks, 0, 4.7f, 0.45f);
        // The breakable rock is told apart by its tag. Both rocks share layer 9.
        breakable.tag = "Breakable";
        breakable.layer = 9;
        breakable.AddComponent<Animator>();
        breakable.AddComponent<RockFader>();
        var swap = breakable.AddComponent<RockBiomeSwapper>();
        // The world number minus one selects the enum value, so world 1 maps to value 0.
        swap.RockType = (RockBiomeSwapper.rockVariations)(world - 1);
        swap.TundraVersion = tundraRock;
        swap.DesertVersion = desertRock;
        Circle("Rock", rocks, 1.3f, 5.6f, 0.45f).layer = 9;
        var powerups = Make.Obj("Powerups", t).transform;
        // The rock-smash powerup also gets a shine component.
        Res("RockSmashPowerup", powerups, 0, 5.6f, ResourceTypes.BreakRock, 1, 0.3f).gameObject.AddComponent<RockSmashShine>();
        Res("ProtectPowerup", powerups, -1.2f, 7.6f, ResourceTypes.Protect, 1, 0.3f);

        // Enemies sit three levels below the level, as Enemy and MovingObject find the tree system.
        var enemies = Make.Obj("EnemyFolder", Make.Obj("Enemies", t).transform).transform;
        var mole = Foe<RootKiller>("Mole", enemies, 2.8f, 8.5f, 0.3f);
        mole.EnemyType = Enemy.EnemyTypes.Mole;
        mole.NotificationColor = Color.red;
        mole.gameObject.AddComponent<Animator>();
        var tunnelLine = mole.gameObject.AddComponent<LineRenderer>();
        // The tunnel line starts with no points.
        tunnelLine.positionCount = 0;
        tunnelLine.material = tunnel;
        // Nine points from y 8.5 down to 4.5, 0.5 apart, at x 2.8.
        var pts = new Vector2[9];
        for (int k = 0; k < 9; k++)
            pts[k] = new Vector2(2.8f, 8.5f - 0.5f * k);
        // The path is placed under the enemy folder, beside the mole.
        mole.gameObject.AddComponent<MovingObject>().Path = Path("MolePath", enemies, true, pts);
        var fungus = Foe<RootKiller>("Fungus", enemies, -2.5f, 5.2f, 0.4f);
        fungus.EnemyType = Enemy.EnemyTypes.Fungus;
        fungus.NotificationColor = new Color(0.6f, 0, 0.6f);
        // The fungus is set to grow by 0.15 on each axis, up to 2 by 2.
        fungus.GrowthRate = new Vector2(0.15f, 0.15f);
        fungus.MaxSize = new Vector2(2, 2);
        Spr(Make.Obj("FungusShadow", fungus.transform));
        Foe<Instadeath>("Instadeath", enemies, -2.5f, 7.6f, 0.35f).NotificationColor = Color.black;
        var corruption = Foe<Corruption>("Corruption", enemies, -1.1f, 3.6f, 0.4f);
        // Corruption is set to grow by 1 on each axis, up to 2.5. By the layout comment, this lets
        // it reach Water4 at the first turn.
        corruption.GrowthRate = new Vector2(1, 1);
        corruption.MaxSize = new Vector2(2.5f, 2.5f);

        // Each entry path starts off to the side at x -4 or 4 and walks in. The second path is
        // marked right to left.
        fm.EntryPaths = new[]
        {
            Path("FaerieEntry1", t, true, new Vector2(-4, 9.8f), new Vector2(-1.2f, 9.8f), new Vector2(-0.8f, 9.8f)),
            Path("FaerieEntry2", t, false, new Vector2(4, 9.8f), new Vector2(1.2f, 9.8f), new Vector2(0.8f, 9.8f)),
            Path("FaerieEntry3", t, true, new Vector2(-4, 10.1f), new Vector2(-2, 10.1f), new Vector2(-1.6f, 10.1f))
        };
        // The level is deactivated only after all its children exist. Inactive levels are then
        // skipped by the GameObject.Find call in Build.
        lv.SetActive(active);
        return ts;
    }

    static void MakePrefabs()
    {
        // The gradient and tunnel materials are shared by the root line, the mole tunnel and
        // RecenterGradient.
        gradient = new Material { name = "GradientLine" };
        tunnel = new Material { name = "MoleTunnel" };
        heads = new Sprite[8];
        for (int k = 0; k < 8; k++)
            heads[k] = Make.Sprite("FaerieHead" + k);

        // The collider prefab is handed to each Root's RootPath rather than placed in the scene.
        var rootCollider = Host.CreatePrefab("RootCollider");
        rootCollider.AddComponent<CircleCollider2D>().radius = 0.25f;
        rootCollider.AddComponent<RootCollider>();
        rootPrefab = Host.CreatePrefab("Root");
        var line = rootPrefab.AddComponent<LineRenderer>();
        // The root line starts with one point.
        line.positionCount = 1;
        line.material = gradient;
        rootPrefab.AddComponent<CircleCollider2D>().radius = 0.25f;
        rootPrefab.AddComponent<RootPath>().ColliderPrefab = rootCollider;

        pointPrefab = Prefab("PathPoint");
        smashPointPrefab = Prefab("RockSmashPathPoint");
        redXPrefab = Prefab("RedX");
        redXPrefab.AddComponent<CircleCollider2D>().radius = 0.2f;
        redXPrefab.AddComponent<DeleteSinglePath>();
        arrowPrefab = Prefab("TrajectoryArrow");
        // The arrow prefab is set 0.03 toward the camera.
        arrowPrefab.transform.position = new Vector3(0, 0, -0.03f);
        arrowPrefab.AddComponent<CircleCollider2D>().radius = 0.25f;
        arrowPrefab.AddComponent<TrajectoryControl>();
        spinPrefab = Prefab("ParticleSpin");
        spinPrefab.AddComponent<Spin>();
        particlePrefab = Prefab("RootParticle");
        particlePrefab.AddComponent<RootParticle>();

        faeriePrefab = Prefab("Faerie");
        faeriePrefab.AddComponent<Animator>();
        var walk = faeriePrefab.AddComponent<MovingObject>();
        // Faeries are set to move outside the turn system and not to leave tunnels.
        walk.TurnBased = false;
        walk.LeavesTunnel = false;
        faeriePrefab.AddComponent<FaerieHeadSelector>().FairyHeadSprites = heads;
        Spr(Make.Obj("Head", faeriePrefab.transform));

        // The token prefab has no sprite, unlike those made through Prefab.
        tokenPrefab = Host.CreatePrefab("PersistentToken");
        tokenPrefab.AddComponent<Resource>().Type = ResourceTypes.Water;
        tundraRock = Prefab("TundraRock");
        // Each rock variant gets its own named animator controller.
        tundraRock.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "TundraRock" };
        desertRock = Prefab("DesertRock");
        desertRock.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "DesertRock" };
    }

    /// <summary>
    /// Prefab creates a prefab that has a sprite named after the prefab itself.
    /// </summary>
    static GameObject Prefab(string name)
    {
        var p = Host.CreatePrefab(name);
        Spr(p);
        return p;
    }

    static SpriteRenderer Spr(GameObject go)
    {
        var r = go.AddComponent<SpriteRenderer>();
        // The sprite is looked up by the object's own name, so renaming an object changes its
        // sprite.
        r.sprite = Make.Sprite(go.name);
        return r;
    }

    static GameObject Circle(string name, Transform parent, float x, float y, float radius)
    {
        // Circles sit at z 0.01. The radius sets only the collider and does not scale the sprite.
        var go = Make.Obj(name, parent, x, y, 0.01f);
        Spr(go);
        go.AddComponent<CircleCollider2D>().radius = radius;
        return go;
    }

    // A water or powerup: Resource reads its Animator and ParticleSystem when drunk.
    static Resource Res(string name, Transform parent, float x, float y, ResourceTypes type, int size, float radius)
    {
        // Animator and ParticleSystem are added before Resource, so both exist on the object
        // before Resource is added.
        var go = Circle(name, parent, x, y, radius);
        go.AddComponent<Animator>();
        go.AddComponent<ParticleSystem>();
        var res = go.AddComponent<Resource>();
        res.Type = type;
        res.SizeOfResource = size;
        return res;
    }

    static T Foe<T>(string name, Transform parent, float x, float y, float radius) where T : Component
    {
        return Circle(name, parent, x, y, radius).AddComponent<T>();
    }

    static GameObject Path(string name, Transform parent, bool leftToRight, params Vector2[] points)
    {
        // The points list is created here, and each point is added in the given order.
        var path = Make.Obj<DrawEnemyPath>(name, parent);
        path.PathGoesLeftToRight = leftToRight;
        path.PathPoints = new List<GameObject>();
        foreach (var p in points)
        {
            // Points take z 0.01 and are positioned in the path's local space.
            var point = Make.Obj("Point", path.transform, p.x, p.y, 0.01f);
            Spr(point);
            path.PathPoints.Add(point);
        }
        return path.gameObject;
    }

    static GameObject Goals(string name, string arrow, Transform parent, List<GoalsUI> all)
    {
        var panel = Make.Obj(name, parent);
        var g = Make.Obj<GoalsUI>("Goals", panel.transform);
        // The tutorial arrow sits beside the Goals object and starts hidden.
        Img(arrow, panel.transform).gameObject.SetActive(false);
        var coins = new Image[3];
        var shines = new GameObject[3];
        string[] medal = { "Bronze", "Silver", "Gold" };
        // Index 0 to 2 stands for Bronze, Silver and Gold. Each coin gets a water image, a cost
        // text and a hidden shine.
        for (int k = 0; k < 3; k++)
        {
            coins[k] = Img(medal[k] + "Coin", g.transform);
            coins[k].gameObject.AddComponent<Animator>();
            Img("Water", coins[k].transform);
            Make.Obj<Text>("Cost", coins[k].transform);
            shines[k] = Img(medal[k] + "Shine", coins[k].transform).gameObject;
            shines[k].SetActive(false);
        }
        g.BronzeCoin = coins[0];
        g.SilverCoin = coins[1];
        g.GoldCoin = coins[2];
        g.BronzeShine = shines[0];
        g.SilverShine = shines[1];
        g.GoldShine = shines[2];
        // The panel's GoalsUI is added to the shared list, and the panel is returned for the
        // platform and tutorial fields.
        all.Add(g);
        return panel;
    }

    static Image Img(string name, Transform parent, float x = 0, float y = 0)
    {
        // Img places the image at the given local x and y and gives it a sprite named after it.
        var img = Make.Obj<Image>(name, parent, x, y);
        img.sprite = Make.Sprite(name);
        return img;
    }

    static Button Btn(string name, Transform parent, UnityAction click, float x = 0, float y = 0)
    {
        // Each button sits on an Image, and a null click leaves it with no listener.
        var b = Img(name, parent, x, y).gameObject.AddComponent<Button>();
        if (click != null)
            b.onClick.AddListener(click);
        return b;
    }
}
