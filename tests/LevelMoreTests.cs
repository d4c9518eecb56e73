using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs L11-L21 of shared/JOBS.md, then the rules they rest on.
public class LevelMoreTests : GameTest
{
    static readonly Color Blue = new Color(0.2f, 0.4f, 1f);

    // Loads world w at level l (cost > 0: every tier costs that much) and waits out the camera intro.
    static void Level(int w, int l, int cost = 0)
    {
        SaveScript.AMD.SetLevel(w, l);
        Host.LoadScene(w);
        if (cost > 0)
            Object.FindObjectOfType<GrowHeight>().SetTierCosts(cost, cost, cost);
        Run("wait 3.5");
    }

    static void Turn(string drag) { Run("drag " + drag); Turn(); }

    // Tiers cost one water each; two turns bring three (Water1 to Water3), then the tree grows.
    static GrowHeight Grown(int world, int tiers)
    {
        Level(world, 1, 1);
        Turn("0 9 0 8.5");
        Turn("0 8.99 0 6.2");
        for (int i = 0; i < tiers; i++)
            Run("button GrowButton", "wait 6");
        return Object.FindObjectOfType<GrowHeight>();
    }

    static Transform Screen(int child) { return GameObject.Find("WinFailScreensCanvas").transform.GetChild(child); }

    static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    // A private [SerializeField] as a scene file would set it.
    static void Set(object o, string field, object value) { o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value); }

    static Camera Cam()
    {
        var cam = Make.Obj<Camera>("Main Camera", null, 0, 0, -10);
        cam.tag = "MainCamera";
        cam.orthographic = true;
        return cam;
    }

    [Fact]
    public void L11_RunningDryAtTierZeroShowsTheFailScreen()
    {
        Level(2, 1);
        Turn("0 9 1 9.5");
        Turn("0.02 9 0.5 9.5");
        Turn("0.5 9.5 0.8 9.8");
        Assert.False(Screen(2).gameObject.activeSelf);
        Turn("0.67 9.67 0.9 9.9");
        var lose = Screen(2).GetComponent<LoseScreenText>();
        Assert.True(lose.gameObject.activeSelf && Screen(0).gameObject.activeSelf);
        Assert.Contains(lose.TextBox.text, lose.TextOptions);
        Assert.Equal(1, lose.tree.GetInteger("tree"));
    }

    [Fact]
    public void L12_PauseResumeAndQuit()
    {
        Level(2, 1);
        Run("button PauseButton");
        Assert.Equal(0, Time.timeScale);
        Run("button ResumeButton");
        Assert.Equal(1, Time.timeScale);
        GameObject.Find("GameManager").GetComponent<GameController>().QuitGame();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void L13_NextLevelButtonBringsTheWinScreenWhoseNextButtonLoadsLevelTwo()
    {
        Grown(1, 2);
        Run("button NextLevelButton", "wait 3");
        Assert.Equal("VICTREE!", Screen(1).GetComponent<WinScreenText>().TextBox.text);
        Run("button NextButton");
        var old = Object.FindObjectOfType<TutorialController>();
        Assert.True(old.branchingTut.enabled && !old.GetComponent<WaterTutorial>().enabled);
        Run("wait 1.5");
        Assert.Equal(2, SaveScript.AMD.WhichLevel);
        Assert.True(GameObject.Find("Level2") != null && GameObject.Find("Level1") == null);
    }

    [Fact]
    public void L14_ScrollZoomsWithinBoundsArrowsOrbitAltOneStoresTheView()
    {
        Level(2, 1);
        Host.SetAxis("Mouse ScrollWheel", 1);
        Run("wait 1");
        Host.SetAxis("Mouse ScrollWheel", 0);
        Assert.Equal(3, Camera.main.orthographicSize, 3);
        Host.SetAxis("Horizontal", 1);
        Run("wait 0.5");
        Host.SetAxis("Horizontal", 0);
        Assert.Equal(345, Camera.main.transform.eulerAngles.z, 0);
        var said = new List<string>();
        var print = Host.Output;
        Host.Output = said.Add;
        Host.SetKey(KeyCode.LeftAlt, true);
        Run("key Alpha1");
        Host.Output = print;
        Assert.Contains("Saved!", said);
    }

    [Fact]
    public void L15_PersistentTokenBecomesWaterThisTurn()
    {
        SaveScript.AMD.NoOfTokens = 2;
        Level(2, 1);
        Run("button PersistentTokenButton");
        var rm = Object.FindObjectOfType<ResourceManager>();
        Assert.Equal(new[] { 1, 1, 1 }, new[] { rm.waterTokens, rm.previewWaterTokensRemaining, SaveScript.AMD.NoOfTokens });
    }

    [Fact]
    public void L16_WaterTutorialPromptsAndTextboxMinimiseMaximiseAndToggle()
    {
        Level(1, 1);
        var tc = Object.FindObjectOfType<TutorialController>();
        Assert.True(tc.GetComponent<WaterTutorial>().enabled && !tc.branchingTut.enabled && !tc.rockSmashingTut.enabled);
        Assert.StartsWith("Tap and drag", Text("TutorialText"));
        Run("button ShrinkButt");
        Assert.StartsWith("The more water", Text("TutorialText"));
        Run("button ShrinkButt");
        var box = Object.FindObjectOfType<TextboxPopup>();
        Assert.True(box.IsMinimized);
        Run("button CloseButton");
        Assert.False(box.IsMinimized);
        Run("toggle TutorialToggle");
        Assert.True(box.IsMinimized && !tc.GetComponent<WaterTutorial>().tutorialActive);
    }

    // The objects OldTutorial finds by name; the trace path passes the waters "1" and "2".
    static OldTutorial OldTutorialScene()
    {
        var old = Make.Obj<OldTutorial>("OldTutorial");
        Cam().gameObject.AddComponent<CameraController>();
        Make.Obj("Root(Clone)").AddComponent<CapsuleCollider2D>();
        foreach (var n in new[] { "RootColliders", "Target", "UndoButton", "GrowHeight", "BranchPredict", "tree2_2 (1)" })
            Make.Obj(n);
        foreach (var n in new[] { "MouseMovement", "CameraMovement" })
        {
            var cursor = Make.Obj(n).transform;
            Make.Obj("Touch", cursor);
            Make.Obj("Mouse", cursor);
        }
        Make.Obj("PlayButton", null, 1300, 700);
        Make.Obj("RootStart", null, 0, -1);
        var trace = Make.Obj("Trace Path").transform;
        for (int i = 1; i <= 2; i++)
        {
            Make.Obj(i.ToString(), null, 0, -1 - i);
            Make.Obj("Point", trace, 0, -1 - i);
        }
        Make.Obj<Text>("TutorialText");
        Make.Obj<ResourceManager>("TreeSystem").enabled = false;
        old.CostLabel = Make.Obj<GrowHeight>("CostLabel").gameObject;
        old.CostLabel.GetComponent<GrowHeight>().enabled = false;
        Make.Obj<TextMesh>("Cost", old.CostLabel.transform);
        old.Tree0 = Make.Obj("Tree0");
        old.WaterTokens = Make.Obj("WaterTokens");
        old.WaterTokens.SetActive(false);
        return old;
    }

    static void TapTarget() { var t = GameObject.Find("Target").transform.position; Run("tap " + t.x + " " + t.y); }

    [Fact]
    public void L17_OldTutorialLeadsFromTheTargetToDrawingAndPlaying()
    {
        var old = OldTutorialScene();
        Run("frames 1");
        Assert.Equal("Grow your tree to win.", Text("TutorialText"));
        Run("tap 0 0", "wait 1.6");
        Assert.Equal(1, old.phaseNumber);
        Assert.True(old.WaterTokens.activeSelf && GameObject.Find("Root(Clone)") != null);
        Run("wait 0.5");
        Assert.Equal("Draw a path to collect the most water.", Text("TutorialText"));
        TapTarget();
        Assert.Equal("Nice path. Press play to grow.", Text("TutorialText"));
        TapTarget();
        Assert.Equal("Keep collecting water.", Text("TutorialText"));
        Assert.Equal(4, old.phaseNumber);
    }

    // A tree card laid out as TreeUI reads it, with four water bars.
    static GameObject CardPrefab()
    {
        var card = Host.CreatePrefab("TreeCard");
        card.AddComponent<Animator>();
        var z = Make.Obj("Z", Make.Obj("Y", Make.Obj("X", Make.Obj("W", card.transform).transform).transform).transform).transform;
        Make.Obj("Back", z);
        Make.Obj<Image>("Gain", z);
        var need = Make.Obj("Need", z).transform;
        Make.Obj<Image>("NeedFill", need);
        var bars = Make.Obj("Bars", need).transform;
        for (int i = 0; i < 4; i++)
            Make.Obj<Image>("Bar", bars).color = Blue;
        var a = Make.Obj("A", Make.Obj<Button>("Open", card.transform).transform).transform;
        Make.Obj("A0", a);
        var b = Make.Obj("B", a).transform;
        Make.Obj("C", b);
        Make.Obj<Text>("Smash", b);
        return card;
    }

    [Fact]
    public void L18_TreeCardShowsTheTreesWaterAndOpensAndCloses()
    {
        var tree = Make.Obj("WholeTreeSystem");
        Make.Obj("Art", tree.transform);
        var gh = Make.Obj<GrowHeight>("GrowHeight", Make.Obj("Tree", tree.transform).transform);
        var rm = Make.Obj<ResourceManager>("Resources", tree.transform);
        gh.enabled = rm.enabled = false;
        gh.SetTierCosts(6, 7, 8);
        rm.PersistentTokenObj = Host.CreatePrefab("Token");
        rm.PersistentTokenObj.AddComponent<Resource>().Type = ResourceTypes.Water;
        SaveScript.AMD.NoOfTokens = 2;
        rm.UsePersistentToken();
        rm.UsePersistentToken();
        var cards = Make.Obj("Cards");
        cards.SetActive(false);
        cards.AddComponent<CardTokenController>().CardPrefab = CardPrefab();
        cards.SetActive(true);
        Run("frames 1");
        var bars = cards.GetComponentsInChildren<Image>().Where(im => im.name == "Bar").Select(im => im.color);
        Assert.Equal(new[] { Blue, Blue, Color.grey, Color.grey }, bars);
        Assert.Equal(0.25f, GameObject.Find("NeedFill").GetComponent<Image>().fillAmount);
        var anim = cards.transform.GetChild(0).GetComponent<Animator>();
        Assert.True(anim.GetBool("T1"));
        Run("button Open");
        Assert.False(anim.GetBool("T1"));
    }

    [Fact]
    public void L18_TabActivationFlagsTheCardAndTheOnesAfterIt()
    {
        var tabs = Make.Obj<UiTabAnimatorActivation>("Tabs");
        var c = new[] { "One", "Two", "Three" }.Select(n => Make.Obj<Animator>(n)).ToArray();
        tabs.TreeCardOne = c[0];
        tabs.TreeCardTwo = c[1];
        tabs.TreeCardThree = c[2];
        tabs.Activate(2);
        Assert.Equal(new[] { false, true, true }, c.Select(a => a.GetBool("T2")));
        tabs.Activate(2);
        Assert.False(c[1].GetBool("T2") || c[2].GetBool("T2"));
    }

    // A level editor with a two-token palette four levels down, dropping tokens under Holder, above
    // ground with a narrow placeable area.
    static LevelEditor Editor(out Transform holder)
    {
        Cam();
        var ed = Make.Obj("LevelEditor");
        var layout = Make.Obj("Layout", Make.Obj("C", Make.Obj("B", Make.Obj("A", ed.transform).transform).transform).transform);
        Make.Obj("Stale", layout.transform);
        var le = ed.AddComponent<LevelEditor>();
        le.LayoutPrefab = Host.CreatePrefab("Slot");
        le.LayoutPrefab.AddComponent<Image>();
        le.LayoutPrefab.AddComponent<Button>();
        le.Icons = new[] { Make.Sprite("WaterIcon"), Make.Sprite("RockIcon") };
        le.Tokens = new[] { Host.CreatePrefab("Water"), Host.CreatePrefab("Rock") };
        le.TokenValue = new[] { 1, 2 };
        holder = Make.Obj("Holder", null, 0, 4).transform;
        Set(le, "resourceHolder", holder);
        Set(le, "treeBase", Make.Obj("Base").transform);
        Make.Obj("PlaceAbleArea", null, 5, 2).AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 4);
        Make.Obj("Ground", null, 0, 2).AddComponent<BoxCollider2D>().size = new Vector2(30, 4);
        return le;
    }

    [Fact]
    public void L19_PaletteTokenFollowsThePointerUntilARightClickDropsIt()
    {
        var le = Editor(out Transform holder);
        Run("frames 1");
        var layout = GameObject.Find("Layout").transform;
        Assert.Equal(new[] { "0", "1" }, Enumerable.Range(0, layout.childCount).Select(k => layout.GetChild(k).name));
        Run("button 1", "move 2 3");
        var token = holder.GetChild(0);
        Assert.Equal("Rock(Clone)", token.name);
        Assert.Equal(new Vector3(2, 3, 0), token.position);
        Run("rclick 2 3", "move -1 -1");
        Assert.Equal(new Vector3(2, 3, 0), token.position);
        Run("button 0");
        le.DeleteSelectedOobbject();
        Run("frames 1");
        Assert.Equal(1, holder.childCount);
        le.RandomGen();
        // Only x = 5 of the offsets -10..9 lies on the area.
        Assert.Equal(5, holder.GetChild(1).position.x);
    }

    [Fact]
    public void L20_RootParticlesRunAlongTheRootsOnceTheTreeCanGrow()
    {
        Level(2, 1);
        Turn("0 9 0 8.5");
        Assert.Null(Object.FindObjectOfType<RootParticle>());
        Turn("0 8.99 0 6.2");
        // Particles are fired 0.15-0.35 s apart and can all have run off the root.
        var particle = Object.FindObjectOfType<RootParticle>();
        for (int i = 0; i < 30 && particle == null; i++)
        {
            Run("frames 1");
            particle = Object.FindObjectOfType<RootParticle>();
        }
        Assert.Equal(0, particle.transform.position.x, 2);
        Assert.InRange(particle.transform.position.y, 6.2f, 9.01f);
    }

    [Fact]
    public void L20_SpinSquishAndCloudsMoveEachFrame()
    {
        var spin = Make.Obj<Spin>("Spin");
        var squish = Make.Obj<TreeSquishy>("Tree");
        var cc = Make.Obj<CloudController>("Clouds");
        cc.clouds = new[] { Host.CreatePrefab("Cloud") };
        cc.top = Make.Obj("Top", null, 0, 10);
        cc.bottom = Make.Obj("Bottom");
        cc.left = Make.Obj("Left", null, -30);
        cc.right = Make.Obj("Right", null, 30);
        cc.CloudCount = 3;
        Run("frames 1");
        // Away from the right marker, where a cloud wraps back to the left.
        cc.spawnedclouds.ForEach(c => c.transform.position = new Vector3(c.transform.position.x % 20f, 0, 0));
        var x = cc.spawnedclouds.Select(c => c.transform.position.x + 0.3f).ToArray();
        Run("frames 9");
        Assert.Equal(50, spin.transform.eulerAngles.z, 2);
        Assert.True(spin.transform.localScale.x >= 1.7f);
        // Up 0.003 a frame past 1.02, then back down.
        Assert.Equal(1.012f, squish.transform.localScale.x, 3);
        Assert.Equal(3, cc.transform.childCount);
        Assert.Equal(x, cc.spawnedclouds.Select(c => c.transform.position.x), (a, b) => System.Math.Abs(a - b) < 1e-3);
    }

    [Fact]
    public void L20_BannerOverlayMenuToggleCanvasAndFaerieBubble()
    {
        Cam();
        MenuScene.AddAudioPlayer();
        var gh = Make.Obj<GrowHeight>("Tree");
        gh.enabled = false;
        gh.SetTierCosts(2, 4, 6);
        var banner = Make.Obj<Banner>("Banner", gh.transform);
        for (int i = 0; i < 3; i++)
            Make.Obj<TextMesh>("Cost", banner.transform).gameObject.AddComponent<MeshRenderer>();
        var root = Make.Obj<LineRenderer>("Root");
        root.tag = "RootCollider";
        var overlay = Make.Obj<Overlay>("Overlay");
        overlay.WaterMeter = Make.Obj("WaterMeter");
        overlay.ShowOverlay();
        Assert.False(overlay.WaterMeter.activeSelf);
        var canvas = Make.Obj<Canvas>("Canvas");
        Make.Obj<ScreenToWorld>("ToWorld").screenCanvas = canvas;
        var menu = Make.Obj<MenuToggle>("Menu");
        menu.gameObject.AddComponent<Animator>();
        var faerie = Make.Obj<FairyNotificationController>("Faerie", null, 2, 2);
        faerie.gameObject.AddComponent<Animator>();
        faerie.gameObject.AddComponent<BoxCollider2D>();
        faerie.SpeechBubbleDeactivateInterval = 2;
        var bubble = Make.Obj("Bubble");
        bubble.SetActive(false);
        Set(faerie, "SpeechBubble", bubble);
        Run("frames 2");
        Assert.Equal("2 4 6", string.Join(" ", banner.GetComponentsInChildren<TextMesh>().Select(t => t.text)));
        Assert.False(root.enabled);
        Assert.Equal(RenderMode.WorldSpace, canvas.renderMode);
        menu.Slide();
        Assert.True(menu.GetComponent<Animator>().GetBool("Open"));
        Run("tap 2 2");
        Assert.True(bubble.activeSelf);
        Run("wait 3.5");
        Assert.False(bubble.activeSelf || banner.gameObject.activeSelf);
        Assert.True(root.enabled);
    }

    [Fact]
    public void L21_DebugHelpersAdvanceTheLevelAndClearTokensOnClick()
    {
        Cam();
        Make.Obj<ProgressScriptTest>("Progress", null, -2).gameObject.AddComponent<BoxCollider2D>();
        Make.Obj<ResetDeath>("ResetDeath", null, 2).gameObject.AddComponent<BoxCollider2D>();
        Run("tap -2 0", "tap -2 0");
        SaveScript.Reload();
        Assert.Equal(new[] { 3, 2, 2 }, new[] { SaveScript.AMD.WhichLevel, SaveScript.AMD.NoOfTokens, SaveScript.AMD.HighestCompletedLevel });
        Run("tap 2 0");
        SaveScript.Reload();
        Assert.Equal(new[] { 3, 0, 2 }, new[] { SaveScript.AMD.WhichLevel, SaveScript.AMD.NoOfTokens, SaveScript.AMD.HighestCompletedLevel });
    }

    [Fact]
    public void L11_OutOfWaterBelowTheUnlockTierShowsKeepTryingWithTheNextButtonOff()
    {
        Grown(2, 1);
        Turn("0 6.4 0.4 6.3");
        Turn("0.4 6.3 0.8 6.2");
        var win = Screen(1).GetComponent<WinScreenText>();
        Assert.Equal("Keep trying! You need Silver to advance!", win.TextBox.text);
        Assert.False(GameObject.Find("NextButton").GetComponent<Button>().enabled);
        Assert.Equal(new[] { true, false, false }, win.Faeries.Select(f => f.activeSelf));
    }

    [Fact]
    public void L12_MenuFromAPausedLevelResetsTheTimeScaleAndLoadsTheMenu()
    {
        Level(2, 1);
        Run("button PauseButton", "button MenuButton");
        Assert.Equal(1, Time.timeScale);
        Assert.True(GameObject.Find("LoadingScreen").activeSelf);
        Run("wait 1.1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void L12_RestartReloadsTheLevelOnTheNextFrame()
    {
        Level(2, 1);
        Turn("0 9 0 8.5");
        Assert.Equal(1, Object.FindObjectOfType<TurnController>().TurnNumber);
        Run("button RestartButton");
        Assert.Equal(0, Object.FindObjectOfType<TurnController>().TurnNumber);
    }

    [Fact]
    public void L13_NextLevelButtonOnlyAtTheUnlockTierAndWinScreenAtTheLast()
    {
        var gh = Grown(2, 1);
        Assert.False(gh.nextLevelButton.GetComponent<Image>().enabled || gh.nextLevelButton.interactable);
        Run("button GrowButton", "wait 6");
        Assert.True(gh.nextLevelButton.GetComponent<Image>().enabled && gh.nextLevelButton.interactable);
        Assert.False(Screen(1).gameObject.activeSelf);
        Run("button GrowButton", "wait 6");
        var win = Screen(1).GetComponent<WinScreenText>();
        Assert.True(win.gameObject.activeSelf);
        Assert.Equal(3, win.MedalAnimator.GetInteger("goal"));
        Assert.All(win.Faeries, f => Assert.True(f.activeSelf));
    }

    [Fact]
    public void L13_GoldInTheLastLevelShowsTheWinScreenWhoseNextButtonLoadsTheMenu()
    {
        // Level 3 is turned 120°: level-local (0, 9) to (0, 8.4), then on past Water2 to (0, 7.6)
        // and through Water5-10 to (1.9, 6.55), eight waters for two tiers; the last turn goes on
        // to (1.6, 6.1).
        Level(3, 3);
        Turn("-7.79 -4.5 -7.27 -4.2");
        Run("drag -7.79 -4.49 -6.58 -3.8");
        Turn("-6.58 -3.8 -6.62 -1.63");
        Run("button GrowButton", "wait 6", "button GrowButton", "wait 6");
        Turn("-6.62 -1.63 -6.08 -1.66");
        Run("button GrowButton", "wait 6");
        Assert.Equal(3, Screen(1).GetComponent<WinScreenText>().MedalAnimator.GetInteger("goal"));
        Run("button NextButton", "wait 1.5");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void L16_PagingForwardReachesTheLastOfTheTenWaterPrompts()
    {
        Grown(1, 2);
        Run("button PrevTutorialText");
        Assert.StartsWith("A fairy friend", Text("TutorialText"));
        Assert.Equal("clicked NextTutorialText", Run("button NextTutorialText"));
        Assert.StartsWith("Congratulations!", Text("TutorialText"));
        Assert.Null(GameObject.Find("NextTutorialText"));
    }

    [Fact]
    public void L19_TierSliderSetsTheTiersToWin()
    {
        SaveScript.AMD.SetLevel(2, 1);
        Host.LoadScene(2);
        Make.Obj<Slider>("LevelEditorTeirSlider").value = 1;
        Run("frames 1");
        var gh = Object.FindObjectOfType<GrowHeight>();
        gh.UpdateTiersToWin();
        Assert.Equal(1, gh.TiersToUnlockNextLevel);
    }
}
