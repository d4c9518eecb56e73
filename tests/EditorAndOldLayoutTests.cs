/*
 * Drives the OldTutorial and LevelEditor scenes through the same typed commands a player would
 * use, by way of GameTest's Run, Turn and Text helpers. It then checks what the scene shows:
 * tutorial text and phase, card bars and fill, Animator parameters, placed editor tokens, and the
 * banner's texts. Each test gets a fresh program and save folder from GameTest's constructor, so
 * no state carries over between tests. Each step reads live scene objects by name or type at the
 * moment it runs.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs L17-L20 on the example's OldTutorial scene (old tutorial, tree card, banner) and LevelEditor scene.
public class EditorAndOldLayoutTests : GameTest
{
    /// <summary>
    /// Reads the Target's world position when called, so each tap follows wherever the tutorial has
    /// moved it. Invariant formatting writes the numbers with a dot in every culture.
    /// </summary>
    static void TapTarget() { var t = GameObject.Find("Target").transform.position; Run(FormattableString.Invariant($"tap {t.x} {t.y}")); }

    [Fact]
    public void L17_OldTutorialChecksTheDrawnPathThenFollowsTheLiveTreeSystemsWater()
    {
        Run("scene OldTutorial", "wait 2");
        var old = UnityEngine.Object.FindObjectOfType<OldTutorial>();
        Assert.Equal("Grow your tree to win.", Text("TutorialText"));
        Run("tap 0 11.5", "tap 0 9", "wait 3"); // the second tap lands where the hidden target went
        Assert.Equal("Draw a path to collect the most water.", Text("TutorialText"));
        Run("drag 0 9 1 9"); // sideways, away from Water1
        Assert.Equal("Let's draw a better path, press the undo button.", Text("TutorialText"));
        TapTarget();
        Run("button UndoButton", "drag 0 9 0 8");
        Assert.Equal("Nice path. Press play to grow.", Text("TutorialText"));
        TapTarget();
        Turn(); // one water token
        // Text and phase are compared as one tuple, so a failure reports both values together.
        Assert.Equal(("Keep collecting water.", 4), (Text("TutorialText"), old.phaseNumber));
        Run("drag 0 8.99 0 6.3");
        Turn(); // Water1 to Water3: three tokens
        Assert.Equal("Use arrow keys to move the camera.", Text("TutorialText"));
        // Waits 3.5 s, the span StartLevel allows for the camera intro, before the arrow key is
        // sent.
        Run("wait 3.5", "key RightArrow");
        Assert.True(GameObject.Find("Dirt_Shadow").GetComponent<SpriteRenderer>().enabled); // the camera controller's intro ran
        Assert.Equal("Draw from the middle of a root to branch", Text("TutorialText"));
        // The Target must sit within one unit of BranchPredict at this step.
        Assert.InRange(Vector3.Distance(GameObject.Find("Target").transform.position, GameObject.Find("BranchPredict").transform.position), 0, 1);
        TapTarget();
        Assert.Equal("Keep collecting water. Watch out for bad fungi.", Text("TutorialText"));
        Run("drag 0 7.6 1.9 6.55");
        Turn(); // a branch through Water5-10
        Assert.Equal("Great moves. Grow your tree to win", Text("TutorialText"));
        TapTarget();
        // After the last tap the text is empty and the phase is 7, three on from the 4 seen at the
        // water step.
        Assert.Equal(("", 7), (Text("TutorialText"), old.phaseNumber));
    }

    [Fact]
    public void L18_TreeCardShowsTheTreesWaterAndOpensAndCloses()
    {
        // The token count goes into the save before the scene loads, so the card is built with 2
        // tokens.
        SaveScript.AMD.NoOfTokens = 2;
        Host.LoadScene("OldTutorial");
        // After two presses, the first child's Animator must hold T1 true, and the Open button
        // sets it false again.
        Run("button CardTokenButton", "button CardTokenButton");
        var cards = UnityEngine.Object.FindObjectOfType<CardTokenController>();
        // Maps each Bar, in hierarchy order, to whether it is grey. With 2 tokens the first two
        // keep their colour and the last two are grey.
        var bars = cards.GetComponentsInChildren<Image>().Where(im => im.name == "Bar").Select(im => im.color.Equals(Color.grey));
        Assert.Equal(new[] { false, false, true, true }, bars);
        Assert.Equal(0.25f, GameObject.Find("NeedFill").GetComponent<Image>().fillAmount);
        var anim = cards.transform.GetChild(0).GetComponent<Animator>();
        Assert.True(anim.GetBool("T1"));
        Run("button Open");
        Assert.False(anim.GetBool("T1"));
    }

    [Fact]
    public void L19_PaletteTokenFollowsThePointerUntilARightClickDropsItAndTheSliderSetsTheTiersToWin()
    {
        // Selects world 2 level 1 in the save before the editor loads, as StartLevel does for a
        // world scene.
        SaveScript.AMD.SetLevel(2, 1);
        Host.LoadScene("LevelEditor");
        Run("wait 3.5");
        var layout = GameObject.Find("Content").transform;
        // The palette's Content holds one entry per token kind, named by index.
        Assert.Equal(new[] { "0", "1" }, Enumerable.Range(0, layout.childCount).Select(k => layout.GetChild(k).name));
        // Pressing palette button 1 makes a Rock, and the move carries it to the pointer at (2, 3,
        // 0).
        Run("button 1", "move 2 3");
        var holder = GameObject.Find("PlacedTokens").transform;
        var token = holder.GetChild(0);
        Assert.Equal("Rock(Clone)", token.name);
        Assert.Equal(new Vector3(2, 3, 0), token.position);
        // The right click drops the token, so the later move to (-1, -1) leaves it where it was.
        Run("rclick 2 3", "move -1 -1");
        Assert.Equal(new Vector3(2, 3, 0), token.position);
        // After these three buttons the Rock is still child 0, and a child 1 must exist.
        Run("button 0", "button DeleteSelectedOobbject", "button RandomGen");
        Assert.Equal("Rock(Clone)", holder.GetChild(0).name);
        // InverseTransformPoint gives child 1's position in PlaceAbleArea's local space. The
        // bounds |x| < 1.7 and |y| < 2.7 are therefore measured from the area's centre, whatever
        // its rotation or scale.
        var area = GameObject.Find("PlaceAbleArea").transform.InverseTransformPoint(holder.GetChild(1).position);
        Assert.True(Mathf.Abs(area.x) < 1.7f && Mathf.Abs(area.y) < 2.7f, "placed at " + area);
        // Setting the slider to 3 must carry through to GrowHeight.TiersToUnlockNextLevel.
        Run("slider LevelEditorTeirSlider 3");
        Assert.Equal(3, UnityEngine.Object.FindObjectOfType<GrowHeight>().TiersToUnlockNextLevel);
    }

    [Fact]
    public void L20_BannerShowsTheTierCostsWithTheRootLineHiddenUntilItCloses()
    {
        Host.LoadScene("OldTutorial");
        // One frame after the tap the banner is up, and its TextMesh texts read 6 7 8 in child
        // order.
        Run("tap 0 11.5", "frames 1");
        var banner = UnityEngine.Object.FindObjectOfType<Banner>();
        // The root's LineRenderer is found by the RootCollider tag; it must stay disabled while
        // the banner shows.
        var root = GameObject.FindGameObjectWithTag("RootCollider").GetComponent<LineRenderer>();
        Assert.Equal("6 7 8", string.Join(" ", banner.GetComponentsInChildren<TextMesh>().Select(t => t.text)));
        Assert.False(root.enabled);
        // After 3.5 s the banner is inactive and the root line is enabled again.
        Run("wait 3.5");
        Assert.False(banner.gameObject.activeSelf);
        Assert.True(root.enabled);
    }
}
