/*
 * Plays world 2 levels through typed drags, taps and button presses, checking root paths, water
 * tokens, the gauge, branches, powerups, enemies and the fail screen. FirstTurn and DownToWater2
 * build known starting states on top of GameTest's StartLevel and Turn, and most tests begin from
 * one of them. The Water, Gauge, Roots and FailScreen helpers look up scene objects again on every
 * use, so they follow loads, splits and destroyed roots. Each test runs on a fresh program with
 * its own save folder.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A level of world 2 (no tutorial); level 1's layout is in world space (see WorldScene.Build).
public class LevelTests : GameTest
{
    /// <summary>
    /// Each access runs a fresh FindObjectOfType, so the result always refers to the current scene.
    /// </summary>
    static ResourceManager Water => UnityEngine.Object.FindObjectOfType<ResourceManager>();
    static ButtonGauge Gauge => UnityEngine.Object.FindObjectOfType<ButtonGauge>();
    /// <summary>
    /// Collects every RootPath on RootSystem's parent and below, so branches and split-off heirs
    /// are counted as well. Roots[0] is the first in hierarchy order.
    /// </summary>
    static RootPath[] Roots => RootSystem.transform.parent.GetComponentsInChildren<RootPath>();
    /// <summary>
    /// Taken by position as the third child of WinFailScreensCanvas, so reordering that canvas's
    /// children changes what this returns.
    /// </summary>
    static GameObject FailScreen => GameObject.Find("WinFailScreensCanvas").transform.GetChild(2).gameObject;

    // Drags on from the end of the root's drawn path, or from its tip.
    static void DrawTo(float x, float y)
    {
        var r = Roots[0];
        // With no drawn points the drag starts at the tip; otherwise it continues from the last
        // point. For example, after a path to (-3, 8.99) the next DrawTo starts there.
        Drag(r.pathPoints.Count > 0 ? r.pathPoints.Last().transform.position : r.transform.position, new Vector3(x, y));
    }

    static void TapRedX()
    {
        // Taps the first child of DeleteButtons at its world position, written with invariant
        // formatting.
        var p = GameObject.Find("DeleteButtons").transform.GetChild(0).position;
        Run(FormattableString.Invariant($"tap {p.x} {p.y}"));
    }

    // Level 2-1 after its first turn: the tip at (0, 8.99) on Water1, one token (5 units of root) to spend.
    static void FirstTurn()
    {
        StartLevel(2, 1);
        Run("drag 0 9 0 8.4");
        Turn();
    }

    // Then a turn down through Water2: one root from (0, 9) to (0, 7.41), two tokens.
    static void DownToWater2()
    {
        FirstTurn();
        Run("drag 0 8.99 0 7.3");
        Turn();
    }

    /// <summary>
    /// Counts FixedUpdate calls, so the tree test can see which frames ran a physics step.
    /// </summary>
    class FixedSteps : MonoBehaviour { public int Count; void FixedUpdate() { Count++; } }

    [Fact]
    public void L1_LevelStartZoomsInWithControlsLockedFacingTheLevel()
    {
        SaveScript.AMD.SetLevel(2, 3);
        Host.LoadScene(2);
        Run("wait 1");
        var cam = Camera.main;
        Assert.True(GameUtilities.GameControlsLocked);
        // One second into the zoom the camera is still out at size 16.8 with controls locked. By
        // 3.5 s it has reached 5 and controls are unlocked.
        Assert.Equal(16.8f, cam.orthographicSize, 2);
        Run("wait 2.5");
        Assert.False(GameUtilities.GameControlsLocked);
        Assert.Equal(5f, cam.orthographicSize, 2);
        // For this level the camera and Dirt_Shadow both end turned 120° about z.
        Assert.Equal(120f, cam.transform.eulerAngles.z, 1);
        Assert.Equal(120f, GameObject.Find("Dirt_Shadow").transform.eulerAngles.z, 1);
        var tree = GameObject.Find("Tree0");
        // Checks reference identity: the tree must show its TreeType's fir sprite object itself.
        Assert.Same(tree.GetComponent<TreeType>().fir, tree.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(new[] { "2", "3", "3" }, GameObject.Find("Goals").GetComponentsInChildren<Text>().Select(t => t.text));
    }

    [Fact]
    public void L2_DraggingFromTheTipDrawsAPathAsFarAsTheWaterGoes()
    {
        FirstTurn();
        var root = Roots[0];
        WithASecondFinger("press 0 8.99"); // which refuses the press at the tip
        Run("move -3 8.99", "release");
        // A press that was refused leaves no path, even after the move and release.
        Assert.Empty(root.pathPoints);
        Run("drag 0 8.99 -6 8.99");
        // A 17th paid step would need 17 × 0.3 = 5.1 units, more than the 5 one token gives.
        Assert.Equal(17, root.pathPoints.Count); // the first point is free, then 16 of 0.3 from 5 units
        Assert.InRange(root.pathPoints.Last().transform.position.x, -5.2f, -5f);
        // Once the token goes into this path the count shows empty; L3 shows it back at "1" after
        // a refund.
        Assert.Equal("", Gauge.NumberTokens.text);
        Assert.True(Gauge.PlayButton.interactable);
        Assert.Equal(1, GameObject.Find("DeleteButtons").transform.childCount);
        Assert.NotNull(root.trajectoryControlArrow);
    }

    [Fact]
    public void L2_AnUnbreakableRockStopsThePath()
    {
        FirstTurn();
        // The drag aims past the Rock towards (1.3, 5). The path must stop above y 6.1 and more
        // than 0.45 from the rock's centre.
        Run("drag 0 8.99 1.3 5");
        var end = Roots[0].pathPoints.Last().transform.position;
        Assert.True(end.y > 6.1f, "path went on to " + end);
        Assert.True(Vector2.Distance(end, GameObject.Find("Rock").transform.position) > 0.45f);
    }

    [Fact]
    public void L3_RedXAndClearButtonUndoPathsAndRefundTheirWater()
    {
        FirstTurn();
        var root = Roots[0];
        Run("drag 0 8.99 -3 8.99");
        TapRedX();
        Assert.Empty(root.pathPoints);
        // Both undo routes must restore the full 5 units, to three decimals.
        Assert.Equal(5f, Water.previewDistRemaining, 3);
        Assert.Equal("1", Gauge.NumberTokens.text);
        Run("drag 0 8.99 -3 8.99", "button ClearPathsButton");
        Assert.Empty(root.pathPoints);
        Assert.Equal(5f, Water.previewDistRemaining, 3);
    }

    [Fact]
    public void L4_PlayRunsAWorldPhaseGrowingTheRootMovingTheMoleAndCollectingWater()
    {
        StartLevel(2, 1);
        var mole = GameObject.Find("Mole").transform;
        // WorldPhase is true right after Play and false after the 6 s wait. One turn adds one root
        // point, moves the mole to y 6.5 and collects one token.
        Run("drag 0 9 0 8.4", "button WaterMeterCenter", "button PlayButton");
        Assert.True(TurnController.WorldPhase);
        Run("wait 6");
        Assert.False(TurnController.WorldPhase);
        Assert.Equal(1, RootSystem.GetComponent<TurnController>().TurnNumber);
        Assert.Equal(2, Roots[0].GetRootPoints().Length);
        Assert.Equal(6.5f, mole.position.y, 2);
        Assert.Equal(1, Water.waterTokens);
        Assert.Equal("1", Gauge.NumberTokens.text);
    }

    [Fact]
    public void L4_L5_L11_WaterShrinksEachTurnAndVanishesWhenEmptyThenADryTurnAtTierZeroShowsTheFailScreen()
    {
        FirstTurn();
        var water1 = GameObject.Find("Water1").GetComponent<Resource>();
        // Each pass draws 0.6 left of the current tip and plays a turn. Water1's size must read 2,
        // 1 and then 0, and the fail screen must stay hidden before each play.
        for (int size = 2; size >= 0; size--)
        {
            DrawTo(Roots[0].transform.position.x - 0.6f, 8.99f);
            Assert.False(FailScreen.activeSelf);
            Turn();
            Assert.Equal(size, water1.SizeOfResource);
        }
        Assert.False(water1.gameObject.activeSelf);
        Assert.Equal(0, Water.waterTokens);
        // With Water1 gone and no tokens left, the last turn must bring up the fail screen
        // together with a DialogHolder.
        Assert.True(FailScreen.activeSelf && GameObject.Find("DialogHolder") != null);
        var lose = FailScreen.GetComponent<LoseScreenText>();
        // The shown loss text must be one of the screen's options, and the tree Animator's integer
        // "tree" must read 1.
        Assert.Contains(lose.TextBox.text, lose.TextOptions);
        Assert.Equal(1, lose.tree.GetInteger("tree"));
    }

    [Fact]
    public void L5_ARootGrowingIntoWaterAndAProtectPowerupCollectsThem()
    {
        FirstTurn();
        Run("drag 0 8.99 0 7");
        // The first drag reaches (0, 7). DrawTo continues from that end towards (-1.5, 7.4), so
        // one turn yields a second token and the protect powerup.
        DrawTo(-1.5f, 7.4f);
        Turn();
        Assert.Equal(2, Water.waterTokens);
        Assert.True(Water.isProtected);
    }

    [Fact]
    public void L6_ATapOnTheTreeSpendsTheWaterRaisesTheTreeAndSavesTheTier()
    {
        DownToWater2();
        // At 60 frames a second, one frame in six runs no 0.02 s physics step; the tap lands on one.
        var probe = new GameObject("Probe").AddComponent<FixedSteps>();
        // steps starts at -1, so the body runs at least once. The loop then advances one frame at
        // a time and stops on the first frame that added no FixedUpdate.
        for (int steps = -1; steps != probe.Count; Run("frames 1"))
            steps = probe.Count;
        // Counting five frames on from that stepless frame puts the tap at a fixed point in the
        // six-frame cycle.
        Run("frames 5", "tap 0 10.3", "wait 2"); // the grow button does the same (LevelMoreTests)
        var tree = RootSystem.GetComponent<GrowHeight>();
        Assert.Equal(1, tree.currTierIndex);
        Assert.Equal(0f, Water.previewDistRemaining);
        Assert.True(tree.T1_treeSprite.activeSelf);
        Assert.False(tree.T0_treeSprite.activeSelf);
        Assert.Equal(1, GameObject.Find("FaeriesFolder").transform.childCount);
        Assert.True(GameObject.Find("BronzeShine").activeSelf);
        // Restart drops everything in memory and reads the save back from the same folder, so the
        // 1 here comes from disk.
        Restart();
        Assert.Equal(1, SaveScript.AMD.Levels[3]);
    }

    [Fact]
    public void L7_ABranchPlannedFromARootsMiddleSplitsItAtPlayAndBothEndsGrow()
    {
        DownToWater2();
        // y 8.2 lies between the root's start at 9 and its tip at 7.41, so this drag plans a
        // branch from the middle, heading left.
        Run("drag 0 8.2 -1 8.2");
        var branch = RootSystem.GetFirstPlannedBranch();
        var split = branch.transform.position;
        Turn();
        // At play the root splits. The part above freezes and ends at the split, an unfrozen heir
        // carries on downward from it, and the branch makes a third root.
        var old = Roots.Single(r => r.IsFrozen);
        var heir = Roots.Single(r => !r.IsFrozen && r != branch);
        Assert.Equal(3, Roots.Length);
        Assert.Equal(split, old.GetRootPoints().Last());
        Assert.Equal(split, heir.GetRootPoints()[0]);
        Assert.True(heir.transform.position.y < 7.3f);
        Assert.True(branch.transform.position.x < -0.8f);
    }

    [Fact]
    public void L7_ASecondBranchInATurnAndABranchFromAFrozenRootAreRefused()
    {
        DownToWater2();
        // The second drag in the same turn must add no root.
        Run("drag 0 8.2 -1 8.2", "drag 0 8.6 1 8.6");
        Assert.Equal(2, Roots.Length);
        Turn();
        // After the turn, y 8.8 lies on the frozen part above the split at 8.2, so no branch is
        // planned there.
        Run("drag 0 8.8 -1 8.8");
        Assert.Equal(3, Roots.Length);
        Assert.Null(RootSystem.GetFirstPlannedBranch());
    }

    [Fact]
    public void L7_CancellingABranchReturnsItsWaterAndTheFreeBranch()
    {
        DownToWater2();
        Run("drag 0 8.2 -1 8.2");
        // Two tokens give 10 units; planning the branch spends some of them, and the red X must
        // bring all 10 back.
        Assert.True(Water.previewDistRemaining < 9.5f);
        TapRedX();
        Assert.Equal(10f, Water.previewDistRemaining, 3);
        Assert.Single(Roots);
        // Towards the unbreakable rock: no path, the red X on the branch's start.
        Run("press 0 8.2", "move 2.6 3", "release");
        // Even with no path drawn the branch exists, and the red X then sits on its start.
        Assert.NotNull(RootSystem.GetFirstPlannedBranch());
        TapRedX();
        Assert.Single(Roots);
    }

    [Fact]
    public void L8_DraggingTheTrajectoryArrowTurnsThePathsEnd()
    {
        FirstTurn();
        var root = Roots[0];
        Run("drag 0 8.99 -1.5 8.99");
        var end = root.pathPoints.Last().transform;
        Assert.Equal(8.99f, end.position.y, 2);
        var arrow = root.trajectoryControlArrow.transform.position;
        WithASecondFinger(FormattableString.Invariant($"press {arrow.x} {arrow.y}")); // which refuses the press on the arrow
        Run("move -3 10.5", "release");
        // The refused press leaves the end at y 8.99; only the ordinary drag of the arrow below
        // lifts it above 9.1.
        Assert.Equal(8.99f, end.position.y, 2);
        Drag(arrow, new Vector3(-3f, 10.5f));
        Assert.True(end.position.y > 9.1f, "end at " + end.position);
    }

    [Fact]
    public void L9_ARockSmashPowerupLetsTheRootThroughTheBreakableRock()
    {
        FirstTurn();
        Run("drag 0 8.99 0 5.25");
        Turn();
        // A path down to y 5.25 picks up the rock smash powerup, whose countdown then reads 1; the
        // next turn through the rock spends it.
        Assert.Equal(1, Water.BreakRocksCountDown);
        var rock = GameObject.Find("BreakableRock");
        DrawTo(0, 3.6f);
        Turn();
        Assert.True(Roots[0].transform.position.y < 4.2f);
        // The rock's Animator must have received the PlayRockSmash trigger, and the rock must then
        // be gone.
        Assert.Contains("PlayRockSmash", rock.GetComponent<Animator>().Triggers);
        Assert.True(rock == null);
        Assert.Equal(0, Water.BreakRocksCountDown);
    }

    [Fact]
    public void L10_FungusTintsAndRemovesTheRootItTouches()
    {
        FirstTurn();
        var line = Roots[0].GetComponent<LineRenderer>();
        Run("drag 0 8.99 -2.5 5.2");
        Turn();
        // A path to (-2.5, 5.2) runs into the Fungus. The line's end colour takes the fungus's
        // NotificationColor, and no root is left.
        Assert.Equal(GameObject.Find("Fungus").GetComponent<RootKiller>().NotificationColor, line.endColor);
        Assert.Empty(Roots);
    }

    [Fact]
    public void L10_ARootTheMoleTouchesGoesAtTheEndOfGrowthWithItsBranchesAndItsWater()
    {
        FirstTurn();
        var water1 = GameObject.Find("Water1").GetComponent<Resource>();
        Run("drag 0 8.99 4.3 6.6");
        Turn();
        var trunk = Roots[0];
        // Starts on the trunk drawn towards (4.3, 6.6) and plans a branch to the right.
        Run("drag 3.5 6.8 5.3 6.8");
        Run("button WaterMeterCenter", "button PlayButton", "wait 1.85"); // the mole reaches the trunk, the branch still grows
        Assert.Equal(Color.red, trunk.GetComponent<LineRenderer>().endColor);
        // At 1.85 s the trunk is already red, but the frozen part, its heir and the branch still
        // exist. By the end of growth all are gone, Water1 is still active, and the token count is
        // 0.
        Assert.Equal(3, Roots.Length);
        Run("wait 4");
        Assert.Empty(Roots);
        Assert.True(water1.gameObject.activeSelf);
        Assert.Equal(0, Water.waterTokens);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void L10_InstadeathFailsTheLevelUnlessTheRootIsProtected(bool protect)
    {
        FirstTurn();
        if (protect)
        {
            Run("drag 0 8.99 -1.2 7.6"); // the powerup is reached only at the very end of growth
            Turn();
            Assert.True(Water.isProtected);
        }
        DrawTo(-2.5f, 7.6f);
        Turn();
        // Without protection, the path to (-2.5, 7.6) must bring both the fail screen and an
        // Instadeath object; with protection, neither appears.
        Assert.Equal(!protect, FailScreen.activeSelf);
        Assert.Equal(!protect, GameObject.Find("Instadeath") != null);
    }
}
