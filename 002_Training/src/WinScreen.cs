/*
 * Shows or hides the win screen together with its parent's first child and the UI visuals, and
 * fills in the text only when the screen is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinScreen : MonoBehaviour
{
    [SerializeField] private SaveScript AMD;

    public void SetWinScreenActive(bool active, int tierLevel, int neededToAdvance)
    {
        GameUtilities.SetUIVisualsActive(active);
        gameObject.SetActive(active);
        gameObject.transform.parent.GetChild(0).gameObject.SetActive(active);
        if (active)
        {

            GetComponent<WinScreenText>().UpdateWinScreen(tierLevel, neededToAdvance);
        }
    }
    public void SetWinScreenActive()
    {
        int tier = SaveScript.AMD.GetCurrentTierOfLevel();
        // A requirement of 0 means any tier of 0 or above counts as advancing.
        SetWinScreenActive(true, tier, 0);
    }
    
}
