using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs L11-L21, then the rules they rest on.
public class LevelMoreTests : GameTest
{
    /// <summary>
    /// Run hands the scripted input commands (drags, button presses, taps, touches, keys, waits and
    /// single frames) to the game and returns a short report of what it did, which some tests
    /// compare with strings such as "clicked NextTutorialText". Each test starts a level with
    /// StartLevel, or loads the MainMenu scene, and may first seed SaveScript.AMD. It then reads
    /// state back through FindObjectOfType, GameObject.Find and Time.timeScale, so renaming a scene
    /// object breaks these lookups. Turn(string) and Grown are shared setup: Grown plays two fixed
    /// drags, then presses GrowButton once per tier, and several win-screen tests start from its
    /// result.
    /// </summary>
    static void Turn(string drag) { Run("drag " + drag); Turn(); }

    // Tiers cost one water each; two turns bring three (Water1 to Water3), then the tree grows.
    static GrowHeight Grown(int world, int tiers)
    {
        // Both drags use fixed coordinates, so Grown depends on worlds 1 and 2 sharing this
        // opening layout. The second drag starts at 8.99, just below the first path's end at 8.5.
        StartLevel(world, 1, 1);
        Turn("0 9 0 8.5");
        Turn("0 8.99 0 6.2");
        for (int i = 0; i < tiers; i++)
            Run("button GrowButton", "wait 6");
        return Object.FindObjectOfType<GrowHeight>();
    }

    /// <summary>
    /// Child 1 of WinFailScreensCanvas is the screen that carries WinScreenText.
    /// </summary>
    static Transform Screen(int child) { return GameObject.Find("WinFailScreensCanvas").transform.GetChild(child); }

    [Fact]
    public void L12_PauseResumeAndQuit()
    {
        StartLevel(2, 1);
        Drag(new Vector3(0, 9), new Vector3(0, 8.4f));
        Turn();
        Drag(new Vector3(0, 8.99f), new Vector3(0, 7.3f));
        // The water meter is pressed first, then PlayButton starts the turn, and the pause lands
        // half a second into it. Pausing must set the time scale to 0.
        Run("button WaterMeterCenter", "button PlayButton", "wait 0.5", "button PauseButton");
        Assert.Equal(0, Time.timeScale);
        var root = Object.FindObjectOfType<RootPath>();
        // The root's point count is sampled before a three-second wait so it can be compared after
        // it.
        int points = root.GetRootPoints().Length;
        Run("wait 3");
        Assert.Equal(points, root.GetRootPoints().Length); // a paused turn grows nothing
        Run("button ResumeButton");
        Assert.Equal(1, Time.timeScale);
        // Quitting is observed through Host.QuitRequested, so the test run keeps going.
        Run("button QuitButton");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void L13_NextLevelButtonBringsTheWinScreenWhoseNextButtonLoadsLevelTwo()
    {
        Grown(1, 2);
        Run("button NextLevelButton", "wait 3");
        Assert.Equal("VICTREE!", Screen(1).GetComponent<WinScreenText>().TextBox.text);
        Assert.Equal(1, SaveScript.AMD.HighestCompletedLevel); // level 1-2 unlocked
        Run("button NextButton");
        // Straight after NextButton the old level's TutorialController is still found: branching
        // tutorial on, water tutorial off. The new level is only checked after the 1.5 s wait.
        var old = Object.FindObjectOfType<TutorialController>();
        Assert.True(old.branchingTut.enabled && !old.GetComponent<WaterTutorial>().enabled);
        Run("wait 1.5");
        Assert.Equal(2, SaveScript.AMD.WhichLevel);
        Assert.True(GameObject.Find("Level2") != null && GameObject.Find("Level1") == null);
    }

    [Fact]
    public void L14_ScrollAndPinchZoomWithinBoundsArrowsAndTwoFingersOrbitAltOneStoresTheView()
    {
        StartLevel(2, 1);
        Host.SetAxis("Mouse ScrollWheel", 1);
        Run("wait 1");
        Host.SetAxis("Mouse ScrollWheel", 0);
        // One second of scroll input at 1 brings orthographicSize to 3, checked to three decimals.
        // The axis is set back to 0 first so later frames stop zooming.
        Assert.Equal(3, Camera.main.orthographicSize, 3);
        Run("key RightArrow 0.5");
        // Half a second of RightArrow turns the view to 345°, that is 15° one way from 0, checked
        // to whole degrees.
        Assert.Equal(345, Camera.main.transform.eulerAngles.z, 0);
        Run("touch -1 9 1 9", "touch -0.5 9 0.5 9"); // pinched in by 180 pixels
        // The two fingers close from 2 units apart to 1 unit, and the view zooms out from 3 to
        // 5.4: 2.4 units for the 180 pixels.
        Assert.Equal(5.4f, Camera.main.orthographicSize, 3);
        Run("frames 1", "touch -1 9 1 9", "touch 0 9 2 9"); // both fingers sideways
        Assert.Equal(349.8f, Camera.main.transform.eulerAngles.z, 1); // 97 pixels across the turned view, 1° per 20
        var said = new List<string>();
        var print = Host.Output;
        // Host.Output is swapped for a list collector around the key press and restored at once,
        // so the "Saved!" line can be checked.
        Host.Output = said.Add;
        Run("key LeftAlt+Alpha1");
        Host.Output = print;
        Assert.Contains("Saved!", said);
        // The root grows into the boundary trigger left of the tip.
        Run("drag 0 9 0 8.8");
        Turn();
        Run("drag 0 9 -1.5 9.4");
        Turn();
        // The check only needs the zoom-out bound above 8 after the two turns that reach the
        // trigger.
        Assert.True(Camera.main.GetComponent<CameraController>().ZoomOutBound > 8);
    }

    [Fact]
    public void L15_PersistentTokenBecomesWaterThisTurn()
    {
        // Two tokens are written to the save before the level loads, so PersistentTokenButton
        // exists.
        SaveScript.AMD.NoOfTokens = 2;
        StartLevel(2, 1);
        Run("button PersistentTokenButton");
        var rm = Object.FindObjectOfType<ResourceManager>();
        // One press moves a token from the save into this turn: waterTokens and the preview count
        // both become 1, and the save drops from 2 to 1.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { rm.waterTokens, rm.previewWaterTokensRemaining, SaveScript.AMD.NoOfTokens });
        Assert.Equal("1", Text("TokenCount"));
        Run("button PersistentTokenButton");
        Assert.Null(GameObject.Find("PersistentTokenButton")); // no tokens left
        Restart();
        // After Restart the saved count is still 0, so the second spend reached the save and the
        // reload does not undo it.
        Assert.Equal(0, SaveScript.AMD.NoOfTokens);
    }

    [Fact]
    public void L16_WaterTutorialPromptsAndTextboxMinimiseMaximiseAndToggle()
    {
        StartLevel(1, 1);
        var tc = Object.FindObjectOfType<TutorialController>();
        Assert.True(tc.GetComponent<WaterTutorial>().enabled && !tc.branchingTut.enabled && !tc.rockSmashingTut.enabled);
        Assert.StartsWith("Tap and drag", Text("TutorialText"));
        // The first ShrinkButt press pages from the "Tap and drag" prompt to "The more water"; the
        // second minimises the box.
        Run("button ShrinkButt");
        Assert.StartsWith("The more water", Text("TutorialText"));
        Run("button ShrinkButt");
        var box = Object.FindObjectOfType<TextboxPopup>();
        Assert.True(box.IsMinimized);
        Run("button CloseButton");
        Assert.False(box.IsMinimized);
        // Toggling the tutorial off minimises the box, stops the water tutorial and hides the
        // branching helper button.
        Assert.Equal("toggled TutorialToggle off", Run("toggle TutorialToggle"));
        Assert.True(box.IsMinimized && !tc.GetComponent<WaterTutorial>().tutorialActive && !tc.branchingTut.HelperButt.activeSelf);
        StartLevel(1, 2);
        Assert.StartsWith("Thank you", Text("TutorialText")); // the box hidden for the intro is back
        // Off then on again reactivates the branching tutorial of level 1-2.
        Run("toggle TutorialToggle", "toggle TutorialToggle");
        Assert.True(Object.FindObjectOfType<TutorialController>().branchingTut.tutorialActive);
    }

    [Fact]
    public void L18_TabActivationFlagsTheCardAndTheOnesAfterIt()
    {
        StartLevel(2, 1);
        var c = GameObject.Find("TreeCards").GetComponentsInChildren<Animator>();
        Run("button TreeCardTab2");
        // The second tab sets T2 on its own card and on every card after it, not on the first. A
        // second press clears it.
        Assert.Equal(new[] { false, true, true }, c.Select(a => a.GetBool("T2")));
        Run("button TreeCardTab2");
        Assert.False(c[1].GetBool("T2") || c[2].GetBool("T2"));
    }

    [Fact]
    public void L20_RootParticlesRunAlongTheRootsOnceTheTreeCanGrow()
    {
        StartLevel(2, 1);
        Turn("0 9 0 8.5");
        // No particle exists after the first short turn. They appear only after the second turn.
        Assert.Null(Object.FindObjectOfType<RootParticle>());
        Turn("0 8.99 0 6.2");
        // Particles are fired 0.15-0.35 s apart; each one seen in two frames has moved up the root, towards the tree.
        int moved = 0;
        for (int i = 0; i < 30; i++)
        {
            var particle = Object.FindObjectOfType<RootParticle>();
            // A frame without a particle records y as 0 and is skipped. A particle must stay on x
            // 0, the straight vertical root, and rise between the two frames.
            float y = particle == null ? 0 : particle.transform.position.y;
            Run("frames 1");
            if (particle == null)
                continue;
            Assert.Equal(0, particle.transform.position.x, 2);
            Assert.True(particle.transform.position.y > y);
            moved++;
        }
        Assert.True(moved > 0);
        // Restarting the glow while it runs keeps a single spawner.
        Object.FindObjectOfType<RootParticleSystem>().FireIntervalJitter = 0;
        int once = Fired(1);
        Run("button ClearPathsButton");
        // The second count must lie between half and one and a half times the first. With once at
        // 8 that is 4 to 12, and a second spawner doubling the rate would fail it.
        Assert.InRange(Fired(1), once / 2, once * 3 / 2);
    }

    // The root particles seen over the given seconds.
    static int Fired(float seconds)
    {
        var seen = new HashSet<RootParticle>();
        // There are seconds * 60 single-frame steps. The set counts a particle once, however many
        // frames it lives.
        for (int i = 0; i < seconds * 60; i++, Run("frames 1"))
            seen.UnionWith(Object.FindObjectsOfType<RootParticle>());
        return seen.Count;
    }

    [Fact]
    public void L20_SpinSquishAndCloudsMoveEachFrame()
    {
        StartLevel(2, 1);
        // A drag short of a pretrace step keeps the tip particles shown; with water, letting go
        // of the next path puts a new spin particle at its end.
        Run("drag 0 9 0 8.8");
        Turn();
        Run("drag 0 9 0 8", "frames 1");
        var spin = Object.FindObjectOfType<Spin>().transform;
        float angle = spin.eulerAngles.z;
        var squish = Object.FindObjectOfType<TreeSquishy>().transform;
        var cc = Object.FindObjectOfType<CloudController>();
        // Away from the right marker, where a cloud wraps back to the left.
        cc.spawnedclouds.ForEach(c => c.transform.position = new Vector3(c.transform.position.x % 10f, 0, 0));
        // The expected x is each cloud's start plus 0.3, the drift over nine frames.
        var x = cc.spawnedclouds.Select(c => c.transform.position.x + 0.3f).ToArray();
        Run("frames 9");
        // Nine frames turn the spin particle by 45°, which is 5° a frame, and scale it to at least
        // 1.7.
        Assert.Equal(45, spin.eulerAngles.z - angle, 2);
        Assert.True(spin.localScale.x >= 1.7f);
        // The three clouds beside the four markers.
        Assert.Equal(7, cc.transform.childCount);
        // The positions are matched pairwise in spawn order within 1e-3.
        Assert.Equal(x, cc.spawnedclouds.Select(c => c.transform.position.x), (a, b) => System.Math.Abs(a - b) < 1e-3);
        // Up or down 0.003 a frame between 0.98 and 1.02.
        float s = squish.localScale.x;
        Run("frames 1");
        Assert.Equal(0.003f, System.Math.Abs(squish.localScale.x - s), 4);
    }

    [Fact]
    public void L20_OverlayMenuToggleCanvasRadialAndFaerieBubble()
    {
        StartLevel(2, 1);
        Run("button ShowOverlayButton");
        // ShowOverlayButton hides ButtonGauge and HideOverlayButton brings it back.
        Assert.Null(GameObject.Find("ButtonGauge"));
        Run("button HideOverlayButton");
        Assert.NotNull(GameObject.Find("ButtonGauge"));
        Assert.Equal(RenderMode.WorldSpace, GameObject.Find("WorldCanvas").GetComponent<Canvas>().renderMode);
        // The radial water gauge starts half full in level 2-1.
        Assert.Equal(0.5f, GameObject.Find("RadialWater").GetComponent<Image>().fillAmount);
        var menu = GameObject.Find("SlideMenu").GetComponent<Animator>();
        Run("toggle SlideMenuToggle");
        Assert.True(menu.GetBool("Open"));
        Run("button CloseMenuButton");
        Assert.False(menu.GetBool("Open"));
        // The tap at (-3, 11) opens the faerie's SpeechBubble, and it is gone again within 3.5 s.
        Run("tap -3 11");
        Assert.NotNull(GameObject.Find("SpeechBubble"));
        Run("wait 3.5");
        Assert.Null(GameObject.Find("SpeechBubble"));
    }

    [Fact]
    public void L21_DebugHelpersAdvanceTheLevelAndClearTokensOnClick()
    {
        Run("scene MainMenu", "tap -15 -8", "tap -15 -8");
        // Two taps at (-15, -8) on the menu leave the save at level 3, two tokens and highest
        // completed level 2.
        Assert.Equal(new[] { 3, 2, 2 }, new[] { SaveScript.AMD.WhichLevel, SaveScript.AMD.NoOfTokens, SaveScript.AMD.HighestCompletedLevel });
        Run("tap -12 -8");
        Restart();
        // The tap at (-12, -8) clears only the tokens, and the restart shows the cleared count
        // stayed in the save.
        Assert.Equal(new[] { 3, 0, 2 }, new[] { SaveScript.AMD.WhichLevel, SaveScript.AMD.NoOfTokens, SaveScript.AMD.HighestCompletedLevel });
    }

    [Fact]
    public void L11_OutOfWaterBelowTheUnlockTierShowsKeepTryingWithTheNextButtonOff()
    {
        Grown(2, 1);
        // Grown(2, 1) reaches the first tier only. The two short turns then exhaust the water
        // below the unlock tier, so the screen urges Silver, disables NextButton and shows only
        // the first faerie.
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
        StartLevel(2, 1);
        Run("button PauseButton", "button MenuButton");
        // MenuButton puts the time scale back to 1 at once although pause had set it to 0. The
        // menu scene is active after 1.1 s.
        Assert.Equal(1, Time.timeScale);
        Assert.True(GameObject.Find("LoadingScreen").activeSelf);
        Run("wait 1.1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void L12_RestartReloadsTheLevelOnTheNextFrame()
    {
        StartLevel(2, 1);
        Turn("0 9 0 8.5");
        Assert.Equal(1, Object.FindObjectOfType<TurnController>().TurnNumber);
        Run("button PauseButton", "button RestartButton");
        // Straight after RestartButton the TurnController found reports turn 0.
        Assert.Equal(0, Object.FindObjectOfType<TurnController>().TurnNumber);
        Run("wait 3.5");
        // After 3.5 s time runs again and the game controls are unlocked.
        Assert.True(Time.timeScale == 1 && !GameUtilities.GameControlsLocked);
    }

    [Fact]
    public void L13_NextLevelButtonOnlyAtTheUnlockTierAndWinScreenAtTheLast()
    {
        var gh = Grown(2, 1);
        // One tier is below the unlock tier, so the next-level button is hidden and not
        // interactable. The second tier shows it, and only the third brings up the win screen.
        Assert.False(gh.nextLevelButton.GetComponent<Image>().enabled || gh.nextLevelButton.interactable);
        Run("button GrowButton", "wait 6");
        Assert.True(gh.nextLevelButton.GetComponent<Image>().enabled && gh.nextLevelButton.interactable);
        Assert.False(Screen(1).gameObject.activeSelf);
        Run("button GrowButton", "wait 6");
        var win = Screen(1).GetComponent<WinScreenText>();
        Assert.True(win.gameObject.activeSelf);
        // Reaching the last tier gives medal goal 3 and every faerie.
        Assert.Equal(3, win.MedalAnimator.GetInteger("goal"));
        Assert.All(win.Faeries, f => Assert.True(f.activeSelf));
        Run("tap 0 10.3", "wait 2"); // the grown tree's colliders are off and take no tap
        // The tier index stays 3 after the tap.
        Assert.Equal(3, gh.currTierIndex);
    }

    [Fact]
    public void L13_GoldInTheLastLevelShowsTheWinScreenWhoseNextButtonLoadsTheMenu()
    {
        // Level 3 is turned 120°: level-local (0, 9) to (0, 8.4), then on past Water2 to (0, 7.6)
        // and through Water5-10 to (1.9, 6.55), eight waters for two tiers; the last turn goes on
        // to (1.6, 6.1).
        StartLevel(3, 3);
        Turn("-7.79 -4.5 -7.27 -4.2");
        Run("drag -7.79 -4.49 -6.58 -3.8");
        Turn("-6.58 -3.8 -6.62 -1.63");
        // Two grows spend the eight waters. The last turn and grow reach the top tier, so the win
        // screen shows goal 3 and its NextButton leads to the menu.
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
        // One step back from where Grown leaves the tutorial shows "A fairy friend". One step
        // forward returns to "Congratulations!", and the Next button is then gone.
        Run("button PrevTutorialText");
        Assert.StartsWith("A fairy friend", Text("TutorialText"));
        Assert.Equal("clicked NextTutorialText", Run("button NextTutorialText"));
        Assert.StartsWith("Congratulations!", Text("TutorialText"));
        Assert.Null(GameObject.Find("NextTutorialText"));
    }
}
