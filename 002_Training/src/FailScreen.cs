/*
 * Shows or hides the fail screen, its parent's first child and the shared UI visuals together; the
 * parameterless overload looks up the current tier first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FailScreen : MonoBehaviour
{
    private SaveScript AMD;

    public void SetFailScreenActive(bool active, int tierLevel)
    {
        GameUtilities.SetUIVisualsActive(active);
        this.gameObject.SetActive(active);
        this.gameObject.transform.parent.GetChild(0).gameObject.SetActive(active);
    }

    public void SetFailScreenActive()
    {
        int currTierLevel = SaveScript.AMD.GetCurrentTierOfLevel();
        SetFailScreenActive(true, currTierLevel);
    }
}
