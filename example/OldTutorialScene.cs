using UnityEngine;
using UnityEngine.UI;

// Scene "OldTutorial": the older one-tree layout, as OldTutorial finds its objects by name, Banner reads the
// cost label and the "RootCollider"-tagged root, and the tree cards read the WholeTreeSystem's child order.
// Its GrowHeights and ResourceManager are switched off: this layout has none of what their Start looks up.
public static class OldTutorialScene
{
    public static void Build()
    {
        // The tutorial starts first: it switches the camera controller off before that one's Start.
        var old = Make.Obj<OldTutorial>("OldTutorial");
        // The camera controller, on from phase 4, orbits the camera's parent and fades the shadow and UI visuals.
        var cam = Make.Obj<Camera>("Main Camera", Make.Obj("WorldCenter").transform, 0, 0, -10);
        cam.tag = "MainCamera";
        cam.orthographic = true;
        cam.gameObject.AddComponent<CameraController>();
        Make.Obj<SpriteRenderer>("Dirt_Shadow");
        var loc = Make.Obj<ObjectLocator>("ObjectLocator");
        loc.UIVisuals = Make.Obj("UIVisuals", loc.transform);

        // Child 0 the art, 1 the tree holding "GrowHeight", 2 the tree system with its water, as TreeUI reads them.
        var tree = Make.Obj("WholeTreeSystem");
        var art = Make.Obj("Art", tree.transform).transform;
        var gh = Make.Obj<GrowHeight>("GrowHeight", Make.Obj("Tree", tree.transform).transform);
        var rm = Make.Obj<ResourceManager>("TreeSystem", tree.transform);
        gh.enabled = rm.enabled = false;
        gh.SetTierCosts(6, 7, 8);
        rm.PersistentTokenObj = Host.CreatePrefab("PersistentToken");
        rm.PersistentTokenObj.AddComponent<Resource>().Type = ResourceTypes.Water;
        Make.Obj<Button>("PersistentTokenButton").onClick.AddListener(rm.UsePersistentToken);

        // The tutorial's objects; the target starts at (0, 0), the trace path passes the waters "1" and "2".
        old.Tree0 = Make.Obj("Tree0", art);
        Make.Obj("tree2_2 (1)", art);
        old.WaterTokens = Make.Obj("WaterTokens");
        old.WaterTokens.SetActive(false);
        foreach (var n in new[] { "RootColliders", "Target", "UndoButton", "BranchPredict" })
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
        var root = Make.Obj<LineRenderer>("Root(Clone)");
        root.tag = "RootCollider";
        root.gameObject.AddComponent<CapsuleCollider2D>();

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
