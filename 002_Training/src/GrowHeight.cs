using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the tree's growth state: four tier sprites, the water cost of each step, and how many
/// tiers unlock the next level.
/// </summary>
public class GrowHeight : MonoBehaviour
{
    // amount of player energy to grow to next big stage
    public int T1Cost;              // energyX
    public int T2Cost;              // energyY
    public int T3Cost;
    public int TiersToUnlockNextLevel;   // number tiers needed to unlock the next level
    public GameObject T0_treeSprite; // to disableing then enabling
    public GameObject T1_treeSprite; // to disableing then enabling
    public GameObject T2_treeSprite; // to disableing then enabling
    public GameObject T3_treeSprite; // to disableing then enabling

    private TextMesh costLabel;
    private Slider levelEditorTierSlider;
    public Button nextLevelButton;
    private GoalsUI[] goals;

    private WinScreen winScreen;
    private bool readyForNextLevel;
    private List<GameObject> tierSprites;

    private List<int> nextTierCosts;
    public int CostToNextTier { get { return nextTierCosts[currTierIndex]; } }
    public int currTierIndex { get; private set; } // start with first index

    void Start()
    {
        // set up list of sprites and costs
        tierSprites = new List<GameObject>() { T0_treeSprite, T1_treeSprite, T2_treeSprite, T3_treeSprite };
        // The trailing 0 marks the final tier; a cost of 0 at currTierIndex means the tree is
        // fully grown, so index 3 never reads past the list.
        nextTierCosts = new List<int>() { T1Cost, T2Cost, T3Cost, 0 };
        currTierIndex = 0;

        // Child 1 of the canvas must hold the WinScreen; reordering its children breaks this
        // lookup.
        winScreen = GameObject.Find("WinFailScreensCanvas").transform.GetChild(1).GetComponent<WinScreen>();

        goals = GameUtilities.GetGoalsUIs();
        foreach (GoalsUI goalsUI in goals) { goalsUI.SetTierCosts(this); }

        nextLevelButton.GetComponent<Image>().enabled = false;
        readyForNextLevel = false;


        try {
            // Outside the level editor Find returns null, so GetComponent throws and the slider
            // stays null.
            levelEditorTierSlider = GameObject.Find("LevelEditorTeirSlider").GetComponent<Slider>();
        } catch {
            // not in editor
        }
    }

    public void SetTierCosts(int T1, int T2, int T3)
    {
        T1Cost = T1;
        T2Cost = T2;
        T3Cost = T3;
        // Rebuilt because Start copied the old field values into the list; changing the fields
        // alone would not change CostToNextTier.
        nextTierCosts = new List<int>() { T1Cost, T2Cost, T3Cost, 0 };
    }

    public void UpdateTiersToWin()
    {
        // b/t 0 min/max levels
        TiersToUnlockNextLevel = Mathf.Clamp((int)levelEditorTierSlider.value, 0, 3);
    }

    public bool TryShowBanners(bool earlyBanners = false, bool force = false)
    {
        // Shows the win screen when forced, when early banners are asked for after the unlock tier
        // was reached, or once the last tier is grown.
        if (force || ((readyForNextLevel && earlyBanners) || (nextTierCosts[currTierIndex] == 0)))
        {
            winScreen.SetWinScreenActive(true, currTierIndex, TiersToUnlockNextLevel);
            return true;
        }
        return false;
    }

    public bool TryShowNextLevelButton()
    {
        // Only an exact match counts, so it fires once as the tree reaches the unlock tier and not
        // on later tiers.
        if (TiersToUnlockNextLevel == currTierIndex)
        {
            readyForNextLevel = true;
            nextLevelButton.interactable = true;
            nextLevelButton.GetComponent<Image>().enabled = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// increases the trees growth level to the next max state
    /// </summary>
    public void IncreaseTier()
    {
        AudioPlayer.instance.PlaySFX(AudioPlayer.InGameSFX.GrowTree);
        GetComponent<FaerieManager>().SpawnFaerie();

        // Hide the old sprite before advancing the index; calling this at tier 3 would index past
        // the four sprites.
        tierSprites[currTierIndex].SetActive(false);
        ++currTierIndex;
        tierSprites[currTierIndex].SetActive(true);

        // Passing the new tier marks earlier medals as shining and this one as next.
        foreach (GoalsUI goalsUI in goals) { goalsUI.SetNextMedal(currTierIndex); }

        // finish growing tree
        SaveScript.AMD.IncreaseTierInfo(currTierIndex);
        // A cost of 0 only ever sits at index 3, the last tier.
        if (nextTierCosts[currTierIndex] == 0)
        {
            // all growth complete; stop the trees from taking further clicks
            foreach (Collider2D col in transform.Find("Trees").GetComponentsInChildren<Collider2D>())
            {
                col.enabled = false;
            }
            SaveScript.AMD.Win();
        }
        else if (TiersToUnlockNextLevel == currTierIndex)
        {
            // Reaching the unlock tier also counts as a win, even though the tree can still grow.
            SaveScript.AMD.Win();
        }

        // Saved after every tier so progress survives leaving mid-level.
        SaveScript.Save();
    }
}
