using Assets.Scripts.Training;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial that focuses on the resource/water systems and default branching functions.
/// </summary>
public class BranchingTutorial : AbstractTutorial
{
    /// <summary>
    /// A counter to track how many turns have passed
    /// </summary>
    private int turn;

    private RootSystem rootSys;

    /// <summary>
    /// A Boolean tracking whether the user has portioned branches yet.
    /// </summary>
    private bool hasBranched;

    /// <summary>
    /// A Boolean tracking whether the user has tried pressing the play button without planning a path for every root.
    /// </summary>
    private bool hasTriedPassiveGrowth;

    /// <summary>
    /// Initialize gameobjects and prompts.
    /// </summary>
    private void Start()
    {
        prompts = new string[] {
            "Try branching off a new root! Click anywhere on your roots, then drag out a new path.",
            "Seriously, try branching. It'll make your life better.",
            "Nice! You can do that once each turn.",
            "Now you can draw paths for both your roots at once!",
            "Try drawing a path for just ONE of your roots. \nOther branches will keep growing on their own!",
            "This time try making a path for just ONE of them. \nWatch how the one you didn't touch grows automatically.",
            "TIP: Make your roots work for you. \nWhen you draw a path, move the arrow to fine-tune how the root will automatically grow."
        };
        
        // Eight flags for seven prompts. [1] and [4] start disabled, so paging skips them. [1] is
        // enabled when prompt 1 first shows; [4] is never enabled here, so prompt 4 can only
        // appear through showPrompt.
        promptEnabled = new bool[] { true, false, true, true, false, true, true,true };
        // Overrides the inspector value so Init reads ResourceManager from this object.
        TreeSystem = gameObject;
        rootSys = GetComponent<RootSystem>();
        GetComponent<TurnController>().EndWorldPhase.AddListener(handleEndWorldPhase);

        // Must run before SetUpListeners, and after prompts and promptEnabled are set.
        Init();
        SetUpListeners();

        //When first initialized we want prompts on
        lastMessage = -1;
        // -1 marks "nothing shown", which handleEndWorldPhase uses to pick prompt 0.
        lastPrompt = -1;

        TutorialMessageBox.transform.Find("TutorialText").GetComponent<Text>().text = "Thank you for helping the faeries grow new homes :)";

    }

    /// <summary>
    /// Hides prompts for transitions. Used when prompts are hidden during transition to next
    /// </summary>
    public void StartTutorialFromTransition()
    {
        tutorialActive = true;
        HelperButt.SetActive(false);
        TutorialMessageBox.SetActive(false);
        // Set after Init would already have run from Start. Init only reads this flag on its first
        // run.
        transitioning = true;

        // Make the first prompt visible. 
        lastMessage = -1;
        lastPrompt = -1;
        TutorialMessageBox.transform.Find("TutorialText").GetComponent<Text>().text = "Thank you for helping the faeries grow new homes :)";
    }

    private void Update()
    {
        //Check if the use has chosen a path
        if (!hasBranched)
        {
            RootPath branch = rootSys.GetFirstPlannedBranch();
            // A planned branch counts only once ParticleSpin is set, meaning its path is drawn.
            if (branch != null && branch.ParticleSpin != null)
            {
                hasBranched = true;
                // Fires once, whatever the current lastPrompt is.
                showPrompt(2);
            }
        }
    }

    /// <summary>
    /// Handles the EndWorldPhase event of TurnController
    /// </summary>
    private void handleEndWorldPhase()
    {
        //player has not been introduced to world phase yet
        if(lastPrompt < 0)
        {
            showPrompt(0);
        }
        // Prompts user to continue play once the first prompt has been reached
        else if (lastPrompt < 1)
        {
            showPrompt(1);
            // Unlocked only after being shown, so paging can reach it from then on.
            promptEnabled[1] = true;
        }
        else if (hasBranched)
        {
            if (lastPrompt < 3)
            {
                showPrompt(3);
            } else if (lastPrompt == 3)
            {
                showPrompt(4);
            }
            else if (lastPrompt == 4 && !hasTriedPassiveGrowth)
            {
                // Shown only if the player didn't leave a root ungrown during the turn after
                // prompt 4.
                showPrompt(5);
                promptEnabled[5] = true;
            } else if (lastPrompt < 6 && hasTriedPassiveGrowth)
            {
            showPrompt(6);
            }
        }
    }
    protected override void handlePlay()
    {
        base.handlePlay();
        //check whether a root was left to grow without a planned path
        if (!hasTriedPassiveGrowth && lastMessage > 2)
        {
            var pathTraces = GameObject.FindGameObjectsWithTag("Trace Path");
            int pathTracesWithChildren = 0;
            foreach (var path in pathTraces)
            {
                if (path.transform.childCount > 0)
                {
                    pathTracesWithChildren += 1;
                }
            }
            // Fewer traced paths than root tips means at least one root grew on its own.
            if (pathTracesWithChildren < rootSys.GetNumRootTips())
            {
                hasTriedPassiveGrowth = true;
            }
        }
    }
}
