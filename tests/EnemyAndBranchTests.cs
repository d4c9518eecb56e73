using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Hold-to-branch, branching in a turned level, growing enemies and Corruption, recording an enemy path.
public class EnemyAndBranchTests : GameTest
{
    static void Turn(Vector3 from, Vector3 to) { Drag(from, to); Turn(); }

    // A level-local point of level 2, which is turned -120° about the world centre.
    static Vector3 Level2(float x, float y) { return Quaternion.Euler(0, 0, -120) * new Vector3(x, y); }

    [Fact]
    public void L7_HoldToBranchPlansOnlyAfterAHoldThenDrawsTheBranchWhileHeld()
    {
        SaveScript.AMD.SetLevel(2, 1);
        Host.LoadScene("LevelEditor");
        Run("wait 3.5");
        Turn(new Vector3(0, 9), new Vector3(0, 8.4f));
        Turn(new Vector3(0, 8.99f), new Vector3(0, 7.3f));
        Run("drag 0 8.2 -1 8.2");
        Assert.Null(RootSystem.GetFirstPlannedBranch());
        Run("press 0 8.2", "wait 1", "move -0.6 8.2", "move -1.5 8.2", "release");
        var branch = RootSystem.GetFirstPlannedBranch();
        Assert.InRange(branch.pathPoints.Last().transform.position.x, -1.3f, -1.1f);
        Assert.True(branch.deletePathButton.activeSelf);
        Assert.NotNull(branch.trajectoryControlArrow);
        Assert.True(Camera.main.GetComponent<CameraController>().cameraControls);
        Run("press 0 8.2", "wait 0.3");
        WithASecondFinger("release"); // as the first lets go
        Run("wait 1", "press 0 8.2", "frames 2");
        Assert.True(Camera.main.GetComponent<CameraController>().cameraControls); // the next press starts a new hold
        Run("release");
        Turn();
        Run("press -3 7", "wait 1", "move -3.5 7", "release"); // a hold away from the roots plans nothing
        Assert.Null(RootSystem.GetFirstPlannedBranch());
        Run("press 0 8.14", "wait 1", "move 0.8 8.3", "release"); // the next turn's hold at the same split plans a new branch
        Assert.NotNull(RootSystem.GetFirstPlannedBranch());
    }

    [Fact]
    public void L7_ABranchInATurnedLevelHeadsWhereThePlayerDragged()
    {
        StartLevel(1, 2);
        Turn(Level2(0, 9), Level2(0, 8.4f));
        Turn(RootSystem.transform.parent.GetComponentInChildren<RootPath>().transform.position, Level2(0, 7.3f));
        Vector3 split = Level2(0, 8.19f), left = Level2(-1, 0);
        Drag(split + 0.2f * left, split + 1.5f * left);
        var branch = RootSystem.GetFirstPlannedBranch();
        Assert.True(Vector3.Dot(branch.transform.up, left) > 0.95f, "planned heading " + branch.transform.up);
        Turn();
        Assert.True(Vector3.Distance(branch.transform.position, split) > 1f);
        Assert.True(Vector3.Dot((branch.transform.position - split).normalized, left) > 0.95f, "grew to " + branch.transform.position);
    }

    [Fact]
    public void L10_EnemiesGrowEachTurnUpToTheirMaxTheFungusShadowShowsTheNextSizeAndCorruptionDestroysWater()
    {
        StartLevel(2, 1);
        GameObject.Find("Mole").GetComponent<MovingObject>().StepsPerTurn = 0; // the mole stays: only roots and growing enemies hold the turn
        var fungus = GameObject.Find("Fungus").transform;
        var shadow = fungus.GetChild(0);
        var corruption = GameObject.Find("Corruption").transform;
        var water4 = GameObject.Find("Water4");
        Assert.Equal(1.15f, shadow.lossyScale.x, 3);
        Drag(new Vector3(0, 9), new Vector3(0, 8.4f));
        Run("button WaterMeterCenter", "button PlayButton", "frames 5");
        Assert.True(TurnController.WorldPhase); // the roots are done, the enemies still grow
        Run("wait 6");
        Assert.Equal(1.15f, fungus.localScale.x, 3);
        Assert.Equal(1.3f, shadow.lossyScale.x, 3);
        Assert.Equal(2f, corruption.localScale.x, 3);
        Assert.True(water4 == null);
        Turn(new Vector3(0, 8.99f), new Vector3(0, 8.5f));
        Assert.Equal(1.45f, shadow.lossyScale.x, 3);
        Assert.Equal(2f, corruption.localScale.x, 3); // a third size would pass its MaxSize of 2.5
    }

    [Fact]
    public void L10_AMoleSetToRunBackwardsFromItsStartOrOnFromItsEndStaysOnItsPath()
    {
        SaveScript.AMD.SetLevel(2, 1);
        Host.LoadScene(2);
        var mole = GameObject.Find("Mole").GetComponent<MovingObject>();
        mole.TraverseBackwards = true; // up from the path's last point, (2.8, 4.5)
        Run("wait 3.5");
        Assert.Equal(new Vector2(2.8f, 4.5f), (Vector2)mole.transform.position);
        Assert.True(mole.transform.right.y > 0.99f || mole.transform.right.y < -0.99f);
        Turn(new Vector3(0, 9), new Vector3(0, 8.4f));
        Assert.Equal(6.5f, mole.transform.position.y, 2); // five steps, the first onto the point it stands on
        Host.LoadScene(2);
        GameObject.Find("Mole").GetComponent<MovingObject>().StartProgressPercentage = 1;
        Run("wait 3.5");
        Assert.Equal(5f, GameObject.Find("Mole").transform.position.y, 2); // one point short of the end
    }

    [Fact]
    public void L10_DrawEnemyPathRecordsANewPathHalfAUnitApartWhileTheButtonIsHeld()
    {
        SaveScript.AMD.SetLevel(2, 1);
        Host.LoadScene("LevelEditor");
        var path = GameObject.Find("MolePath").GetComponent<DrawEnemyPath>();
        Run("wait 3.5", "press 3 6", "wait 0.05", "move 3 5.7", "wait 0.05", "move 3 5.3", "wait 0.05", "release", "move 3 4", "wait 0.05");
        Assert.Equal(new[] { 6.0, 5.3 }, path.PathPoints.Select(p => Math.Round(p.transform.position.y, 2)));
        Assert.Equal(2, path.transform.childCount);
    }
}
