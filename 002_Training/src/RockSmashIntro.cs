/*
 * Shows three powerup prompts in order through showNextPrompt, advancing each time the camera
 * finishes zooming in or a world phase ends. Start calls the base Init before filling the prompts,
 * resets both prompt counters to -1 and wires the textbox buttons. StartTutorialFromTransition
 * instead hides the box and waits for the camera's next-level rotation. Update keeps the textbox
 * minimized during a medal-triggered pan until PanHandler clears panning.
 */
using Assets.Scripts.Training;
using UnityEngine;
using UnityEngine.UI;

public class RockSmashIntro : AbstractTutorial
{
    
    // Use this for initialization
    void Start()
    {

        //Config through code to enable access to lastMessage field
        Init();
        prompts = new string[]
        {
            "These green icons are powerups. Try growing a root through one of them!",
            "While your root is touching a powerup, your superpowered tree can smash through rocks.", 
            "But powerups are consumed at the end of your turn. Don't waste them!"
        };
        // All three prompts stay enabled, so the paging arrows never need to skip one.
        promptEnabled = new bool[] {true,true,true};
        lastPrompt = -1;
        lastMessage = -1;
        SetUpListeners();

        GameObject.Find("Main Camera").GetComponent<CameraController>().ZoomInFinished += showNextPrompt;
        GetComponent<TurnController>().EndWorldPhase.AddListener(showNextPrompt);
    }

    /// <summary>
    /// Hides prompts for transitions. Used when prompts are hidden during transition to next
    /// </summary>
    public void StartTutorialFromTransition()
    {
        tutorialActive = true;
        HelperButt.SetActive(false);
        TutorialMessageBox.SetActive(false);
        transitioning = true;

        // Make the first prompt visible. 
        lastPrompt = -1;
        lastMessage = -1;
        GameObject.Find("Main Camera").GetComponent<CameraController>().RotateToNextLevelFinished += showNextPrompt;
    }
    
    void Update()
    {
        // If the camera is panning, hide the textbox
        if (panning && !TutorialMessageBox.GetComponent<TextboxPopup>().IsMinimized)
        {
            TutorialMessageBox.GetComponent<TextboxPopup>().MinimizeTextbox();
        }
    }

    /// <summary>
    /// Counts up from -1, so the first call shows prompt 0, and calls after prompt 2 do nothing.
    /// </summary>
    public void showNextPrompt()
    {
        if ( lastPrompt < prompts.Length-1)
        {
            lastPrompt++;
            showPrompt(lastPrompt);
        }
    }

    private bool hasPlannedPath()
    {
        Transform rootTracesTf = transform.Find("RootTraces_auto_gen");
        for (int i = 0; i < rootTracesTf.childCount; i++)
        {
            Transform rootTrace = rootTracesTf.GetChild(i);
            if (rootTrace.childCount > 0)
            {
                return true;
            }
        }
        return false;
    }
}
