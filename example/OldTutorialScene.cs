using UnityEngine;
using UnityEngine.UI;

// Scene "OldTutorial": the older tutorial over world 2's first level, a live tree system without the newer
// tutorials, plus the objects OldTutorial finds by name, Banner's cost label (it hides the "RootCollider"-tagged
// root line while it shows) and the tree cards, which read an older tree layout's child order.
public static class OldTutorialScene
{
    public static void Build()
    {
        SaveScript.AMD.SetLevel(2, 1);
        WorldScene.Build(2);
        var ts = GameObject.Find("TreeSystem");
        var rs = ts.GetComponent<RootSystem>();
        rs.RootPrefab.tag = "RootCollider";
        rs.RootPrefab.AddComponent<CapsuleCollider2D>().enabled = false; // the detection collider phase 1 switches on
        var old = Make.Obj<OldTutorial>("OldTutorial");

        // The tree cards' layout: child 0 the art, 1 the tree holding "GrowHeight", 2 a tree system with its water.
        // Its GrowHeight and ResourceManager are switched off: this layout has none of what their Start looks up.
        var tree = Make.Obj("WholeTreeSystem");
        var art = Make.Obj("Art", tree.transform, 0, 10.3f).transform;
        var gh = Make.Obj<GrowHeight>("GrowHeight", Make.Obj("Tree", tree.transform, 0, 10.3f).transform); // phase 7's target: the tree, tapped to grow
        var rm = Make.Obj<ResourceManager>("CardTreeSystem", tree.transform);
        gh.enabled = rm.enabled = false;
        gh.SetTierCosts(6, 7, 8);
        rm.PersistentTokenObj = Host.CreatePrefab("PersistentToken");
        rm.PersistentTokenObj.AddComponent<Resource>().Type = ResourceTypes.Water;
        Make.Obj<Button>("CardTokenButton").onClick.AddListener(rm.UsePersistentToken);

        // The tutorial's objects: the target above the tree; "1" and "2" both on Water1, the one water a first
        // path (its free first point) reaches; the branch point on the root's way down; the undo button beside
        // the play button.
        old.Tree0 = Make.Obj("Tree0", art);
        Make.Obj("tree2_2 (1)", art);
        old.WaterTokens = Make.Obj("WaterTokens");
        old.WaterTokens.SetActive(false);
        Make.Obj("Target", null, 0, 11.5f);
        Make.Obj("RootStart", null, 0, 9);
        Make.Obj("1", null, 0, 8.45f);
        Make.Obj("2", null, 0, 8.45f);
        Make.Obj("BranchPredict", null, 0, 8);
        Make.Obj<Button>("UndoButton", GameObject.Find("UIVisuals").transform, 1600, 150).onClick.AddListener(rs.ClearEvent.Invoke);
        // Child 0 the mouse hint, child 1 the touch hint.
        foreach (var n in new[] { "MouseMovement", "CameraMovement" })
        {
            var cursor = Make.Obj(n, null, 0, 9).transform;
            Make.Obj("Mouse", cursor);
            Make.Obj("Touch", cursor);
        }
        Make.Obj<Text>("TutorialText");

        // The cost label's child 0 is the banner the tutorial shows when the tree starts growing.
        old.CostLabel = Make.Obj<GrowHeight>("CostLabel").gameObject;
        old.CostLabel.GetComponent<GrowHeight>().enabled = false;
        old.CostLabel.GetComponent<GrowHeight>().SetTierCosts(6, 7, 8);
        old.CostLabel.AddComponent<TextMesh>();
        var banner = Make.Obj<Banner>("Banner", old.CostLabel.transform);
        for (int i = 0; i < 3; i++)
            Make.Obj<TextMesh>("Cost", banner.transform).gameObject.AddComponent<MeshRenderer>();
        banner.gameObject.SetActive(false);

        var cards = Make.Obj("Cards");
        cards.SetActive(false);
        cards.AddComponent<CardTokenController>().CardPrefab = CardPrefab();
        cards.SetActive(true);
    }

    // A tree card as TreeUI reads it: four levels down the gain and need bars with four water bars, child 1 the open button.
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
            Make.Obj<Image>("Bar", bars).color = new Color(0.2f, 0.4f, 1f);
        var a = Make.Obj("A", Make.Obj<Button>("Open", card.transform).transform).transform;
        Make.Obj("A0", a);
        var b = Make.Obj("B", a).transform;
        Make.Obj("C", b);
        Make.Obj<Text>("Smash", b);
        return card;
    }
}
