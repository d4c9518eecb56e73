/*
 * Drives the bronze, silver and gold goal coins: it gathers each coin's water image and cost text,
 * fills the texts with a tree's tier costs, and recolors the coins as tiers are reached. Setup
 * runs lazily from whichever of Start or SetTierCosts comes first, so costs can be set before
 * Start has run. Index 0, 1 and 2 stand for bronze, silver and gold in every array.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoalsUI : MonoBehaviour
{
    public GameObject BronzeShine;
    public GameObject SilverShine;
    public GameObject GoldShine;
    public Image BronzeCoin;
    public Image SilverCoin;
    public Image GoldCoin;

    private Image[] coinBases;
    private Image[] waterImages;
    private Text[] tierTexts;
    private GameObject[] coinShines;
    private Color32 originalTextColor;

    // Use this for initialization
    void Start()
    {
        if (waterImages == null || tierTexts == null)
        {
            setupUI();
        }
    }

    private void setupUI()
    {
        coinBases = new Image[] { BronzeCoin, SilverCoin, GoldCoin };
        // Each coin's water image is its first child, and its cost text is the first Text found on
        // the coin or below it.
        waterImages = new Image[] {
            BronzeCoin.transform.GetChild(0).GetComponent<Image>(),
            SilverCoin.transform.GetChild(0).GetComponent<Image>(),
            GoldCoin.transform.GetChild(0).GetComponent<Image>()
        };
        tierTexts = new Text[] {
            BronzeCoin.GetComponentInChildren<Text>(),
            SilverCoin.GetComponentInChildren<Text>(),
            GoldCoin.GetComponentInChildren<Text>()
        };
        // The bronze text color is kept so SetNextMedal can restore it on a coin it grayed
        // earlier.
        originalTextColor = tierTexts[0].color;
        coinShines = new GameObject[] { BronzeShine, SilverShine, GoldShine };

        foreach (var img in coinBases) { img.enabled = true; }
        foreach (var img in waterImages) { img.enabled = true; }
        foreach (var txt in tierTexts) { txt.enabled = true; }
    }

    public void SetTierCosts(GrowHeight tierCosts)
    {
        if (waterImages == null || tierTexts == null)
        {
            setupUI();
        }
        tierTexts[0].text = tierCosts.T1Cost.ToString();
        tierTexts[1].text = tierCosts.T2Cost.ToString();
        tierTexts[2].text = tierCosts.T3Cost.ToString();
    }

    /// <summary>
    /// This method has no lazy setup of its own, so Start or SetTierCosts must have run first. For
    /// nextMedalIndex 1, bronze shines, silver shows in full color without shine, and gold is
    /// grayed; for 3, all three shine.
    /// </summary>
    public void SetNextMedal(int nextMedalIndex)
    {
        for (int i = 0; i < 3; i++) // iterating through the three different UI elements
        {
            if (i > nextMedalIndex) // if its moved past the completed medal, it should be gray and not shining
            {
                coinBases[i].color = new Color32(0, 0, 0, 150);
                waterImages[i].color = new Color32(255, 255, 255, 100);
                tierTexts[i].color = new Color32(231, 222, 206, 125);
                coinShines[i].SetActive(false);
            }
            else if (i == nextMedalIndex) // and if it's the next medal set it to Active
            {
                coinBases[i].color = Color.white;
                waterImages[i].color = Color.white;
                tierTexts[i].color = originalTextColor;
                coinShines[i].SetActive(false);
            }
            else // any medal before the current one should just be shining instead
            {
                coinShines[i].SetActive(true);
            }
        }

    }

}
