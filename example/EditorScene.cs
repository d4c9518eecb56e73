using UnityEngine;
using UnityEngine.UI;

// Scene "LevelEditor": a world scene (the saved world, at the saved level) as a level designer uses it:
// the token palette with its random and delete buttons, a placeable area, the tiers-to-win slider, the
// mole's path recording a held mouse, and hold-to-branch on.
public static class EditorScene
{
    public static void Build()
    {
        WorldScene.Build(Mathf.Clamp(SaveScript.AMD.WhichWorld, 1, 3));
        var ts = GameObject.Find("TreeSystem");
        var level = ts.transform.parent;
        ts.GetComponent<RootSystem>().HoldToBranch = true;
        GameObject.Find("MolePath").GetComponent<DrawEnemyPath>().Drawing = true;
        var gh = ts.GetComponent<GrowHeight>();
        var slider = Make.Obj<Slider>("LevelEditorTeirSlider");
        slider.maxValue = 3;
        slider.wholeNumbers = true;
        slider.value = gh.TiersToUnlockNextLevel;
        slider.onValueChanged.AddListener(v => gh.UpdateTiersToWin());
        // Right of the tree, clear of the Corruption, which would take a water placed on it.
        Make.Obj("PlaceAbleArea", level, 1.5f, 5.5f, 0.02f).AddComponent<BoxCollider2D>().size = new Vector2(3, 5);

        // The palette's layout is the first child four levels down; its placeholder slot is cleared at start.
        var ed = Make.Obj("LevelEditor");
        var layout = Make.Obj("Content", Make.Obj("Viewport", Make.Obj("ScrollView", Make.Obj("Palette", ed.transform).transform).transform).transform);
        Make.Obj("Slot", layout.transform);
        var le = ed.AddComponent<LevelEditor>();
        Make.Field(le, "resourceHolder", Make.Obj("PlacedTokens", level).transform);
        Make.Field(le, "treeBase", ts.transform);
        le.LayoutPrefab = Host.CreatePrefab("Slot");
        le.LayoutPrefab.AddComponent<Image>();
        le.LayoutPrefab.AddComponent<Button>();
        var water = Host.CreatePrefab("Water");
        water.AddComponent<SpriteRenderer>().sprite = Make.Sprite("Water");
        water.AddComponent<CircleCollider2D>().radius = 0.35f;
        water.AddComponent<Animator>();
        water.AddComponent<ParticleSystem>();
        water.AddComponent<Resource>().SizeOfResource = 1;
        var rock = Host.CreatePrefab("Rock");
        rock.AddComponent<SpriteRenderer>().sprite = Make.Sprite("Rock");
        rock.AddComponent<CircleCollider2D>().radius = 0.45f;
        rock.layer = 9;
        le.Icons = new[] { Make.Sprite("WaterIcon"), Make.Sprite("RockIcon") };
        le.Tokens = new[] { water, rock };
        le.TokenValue = new[] { 1, 0 };
        Make.Obj<Button>("RandomGen", ed.transform).onClick.AddListener(le.RandomGen);
        Make.Obj<Button>("DeleteSelectedOobbject", ed.transform).onClick.AddListener(le.DeleteSelectedOobbject);
    }
}
