using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{
    public BranchingTutorial branchingTut;
    public RockSmashIntro rockSmashingTut;
    public Button TransitionToNextLevel;

    private WaterTutorial wt;

	/// <summary>
	/// Turns off all three tutorials, then turns on the one for level 1, 2 or 3.
	/// </summary>
	void Start ()
    {
        wt = this.GetComponent<WaterTutorial>();
        wt.enabled = false;
        branchingTut.enabled = false;
        rockSmashingTut.enabled = false;
            
        if(SaveScript.AMD.WhichLevel == 1)
        {
            wt.enabled = true;
        } else if(SaveScript.AMD.WhichLevel == 2)
        {
            branchingTut.enabled = true;
        } else if(SaveScript.AMD.WhichLevel == 3)
        {
            rockSmashingTut.enabled = true;
        }

        // Moving to the next level in the same scene starts the next tutorial here rather than in
        // Start.
        TransitionToNextLevel.onClick.AddListener(delegate { handleTransition(); });
     }

    void handleTransition()
    {
        if(SaveScript.AMD.WhichLevel == 2)
        {
            wt.enabled = false;
            branchingTut.enabled = true;
            branchingTut.StartTutorialFromTransition();
            // Toggled only when the earlier tutorial's flag is off, so the new tutorial's flag
            // ends up matching.
            if(!wt.tutorialActive)
            {
                // this is sloppy, but sometimes the flag for the first tutorial is still off (rarely)
                // so this ensures that it is turned back on to make sure that the next listener is turned off
                branchingTut.ToggleTutorialActiveState();
            }
        } else if(SaveScript.AMD.WhichLevel == 3)
        {
            branchingTut.enabled = false;
            rockSmashingTut.enabled = true;
            rockSmashingTut.StartTutorialFromTransition();
            if (!branchingTut.tutorialActive)
            {
                // this is sloppy, but sometimes the flag for the first tutorial is still off (rarely)
                // so this ensures that it is turned back off (only attempt to turn off when tut active, not init)
                rockSmashingTut.ToggleTutorialActiveState();
            }
        }
    }

    void Update ()
    {
		
	}

    /// <summary>
    /// Flips the state of the level's tutorial, the one enabled; the transition hands its state on.
    /// </summary>
    public void ToggleTutorialsOnOff()
    {
        if (wt.enabled) wt.ToggleTutorialActiveState();
        if (branchingTut.enabled) branchingTut.ToggleTutorialActiveState();
        if (rockSmashingTut.enabled) rockSmashingTut.ToggleTutorialActiveState();
    }
}
