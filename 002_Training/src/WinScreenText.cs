/*
 * Fills in the end-of-level screen. The tier is compared with the requirement to set the result
 * text and the next-level button. One victory faerie is shown per tier reached, and the medal,
 * tree and grass animators are set. Victory faeries take their heads from the current level's
 * faerie folder.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WinScreenText : MonoBehaviour
{
    public Animator tree;
    public Animator MedalAnimator;
    public Animator grassAnimator;
    public Text TextBox;
    public string AddableText;
    public bool ShowInputs;
    public bool ShowBronze, ShowSilver, ShowGold;
    public List<string> TextOptionsBronze = new List<string>();
    public List<string> TextOptionsSilver = new List<string>();
    public List<string> TextOptionsGold = new List<string>();
    public GameObject[] Faeries;
    public GameObject[] FaeriesFolders;
    private GameObject nextButton;

    public void UpdateWinScreen(int currTier, int neededToAdvance)
    {
        Transform toButton = transform.GetChild(1);
        // The next-level button is three levels below the second child of this object.
        Transform nextButton = toButton.GetChild(0).GetChild(0).GetChild(0);
        // Meeting the requirement exactly counts as a pass: tier 2 with 2 needed shows VICTREE!
        // and enables the button.
        if (currTier >= neededToAdvance)
        {
            TextBox.text = "VICTREE!";
            nextButton.GetComponent<Image>().color = Color.white;
            nextButton.GetComponent<Button>().enabled = true;
        }
        else
        {
            // Any requirement other than 1 or 2 is reported as Gold.
            string medalColor = (neededToAdvance == 1) ? "Bronze" : (neededToAdvance == 2) ? "Silver" : "Gold";
            TextBox.text = string.Format("Keep trying! You need {0} to advance!", medalColor);
            nextButton.GetComponent<Image>().color = Color.grey;
            nextButton.GetComponent<Button>().enabled = false;
        }
        // Tier n shows the first n faeries, so tier 2 shows faeries 0 and 1 and hides faerie 2.
        switch (currTier)
        {
            case 1:
                showFaerie(0);
                Faeries[1].SetActive(false);
                Faeries[2].SetActive(false);
                break;
            case 2:
                showFaerie(0);
                showFaerie(1);
                Faeries[2].SetActive(false);
                break;
            case 0:
                Faeries[0].SetActive(false);
                Faeries[1].SetActive(false);
                Faeries[2].SetActive(false);
                break;
            // Tiers other than 0, 1 or 2 show all three faeries.
            default:
                showFaerie(0);
                showFaerie(1);
                showFaerie(2);
                break;
        }
        MedalAnimator.SetInteger("goal", currTier);
        // World numbers are one-based, so world 1 sets tree state 0 on both the tree and grass
        // animators.
        tree.SetInteger("tree", SaveScript.AMD.WhichWorld-1); 
        grassAnimator.SetInteger("tree", SaveScript.AMD.WhichWorld - 1);
        tree.SetInteger("goal", currTier);
    }

    void showFaerie(int faerieIndex)
    {
        Faeries[faerieIndex].SetActive(true);
        // WhichLevel is one-based, so level 1 reads FaeriesFolders[0]; each victory faerie uses
        // the head of the faerie at the same child index in that folder.
        int currentLevel = SaveScript.AMD.WhichLevel - 1;
        GameObject currLevelFaerieHeads = FaeriesFolders[currentLevel];
        int headToUse = currLevelFaerieHeads.transform.GetChild(faerieIndex).GetComponent<FaerieHeadSelector>().HeadToUse;
        Faeries[faerieIndex].GetComponent<FaerieHeadSelector>().SetFairyHead(headToUse);
        Faeries[faerieIndex].GetComponent<Animator>().SetBool("Victory", true);



    }


    public void AddTextBronze()
    {
        // Each call appends AddableText, so repeated calls add duplicates.
        TextOptionsBronze.Add(AddableText);
    }
    public void AddTextSilver()
    {
        TextOptionsSilver.Add(AddableText);
    }
    public void AddTextGold()
    {
        TextOptionsGold.Add(AddableText);
    }
}
