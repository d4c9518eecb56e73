using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Training
{
    /// <summary>
    /// Abstract class for any method of tutorialization to inherit from.
    /// </summary>
    public abstract class AbstractTutorial : MonoBehaviour
    {
        /// <summary>
        /// The root tree
        /// </summary>
        public GameObject TreeSystem,
            TutorialMessageBox,
            HelperButt;
            
        /// <summary>
        /// Play button UI element
        /// </summary>
        protected GameObject playButton, medalButton, nextTutorialMsgArrow, prevTutorialMsgArrow;

        /// <summary>
        /// Tutorial Message Text object
        /// </summary>
        protected Text tutorialText;

        /// <summary>
        /// Root system resource manger
        /// </summary>
        protected ResourceManager resourceMan;

        /// <summary>
        /// A boolean value determining whether the player has touch abilities
        /// </summary>
        protected bool mobileDevice;

        /// <summary>
        /// The prompt number for the last prompt
        /// </summary>
        protected int lastPrompt;

        /// <summary>
        /// The number of the last message displayed
        /// </summary>
        protected int lastMessage;

        /// <summary>
        /// Array of prompts shown by the tutorial.
        /// </summary>
        protected string[] prompts;
        
        /// <summary>
        /// Array of flags to indentify whether prompts are allowed
        /// </summary>
        protected bool[] promptEnabled;

        /// <summary>
        /// Describes whether or not the camera is currently in panning mode.
        /// </summary>
        protected bool panning;

        /// <summary>
        /// Describes whether or not the tutorial was started by a level transition.
        /// </summary>
        protected bool transitioning;

        /// <summary>
        /// Getter/Setter for tutorialActive boolean
        /// </summary>
        public bool tutorialActive { get; protected set; }

        /// <summary>
        /// Initializes tutorial variables.
        /// </summary>
        protected void Init()
        {
            // Always set to true here, so changeTextBox always swaps "Click" for "Tap" in every
            // prompt shown.
            mobileDevice = true;
            playButton = GameUtilities.GetPlayButton().gameObject;
            // The listener is added on each call to Init and never removed, so calling Init twice
            // makes handlePlay run twice per click.
            GameUtilities.GetPlayButton().onClick.AddListener(handlePlay);
            
            medalButton = GameUtilities.GetMedalButton().gameObject;
            GameUtilities.GetMedalButton().onClick.AddListener(handleMedal);

            //Initialize tutorial variables
            tutorialText = TutorialMessageBox.transform.GetChild(0).GetComponent<Text>();
            // Subclasses must assign TreeSystem and TutorialMessageBox before calling Init, or
            // these lookups throw.
            resourceMan = TreeSystem.GetComponent<ResourceManager>();

            // Start the tutorial if it isn't another tutorial's responsibility to do so.
            if (!transitioning)
            {
                // When started by a transition, StartTutorialFromTransition has already set
                // tutorialActive, so it is left untouched here.
                tutorialActive = true;
            }

            // Subscribes without unsubscribing, so the camera keeps a reference to this tutorial
            // after it is destroyed.
            GameObject.Find("Main Camera").GetComponent<CameraController>().PanFinished += PanHandler;

        }

        /// <summary>
        /// Sets up onClick listenters for tutorial textbox buttons
        /// </summary>
        public void SetUpListeners()
        {
            // Child names must match the prefab exactly; Find returns null for a missing child and
            // the GetComponent call then throws.
            Button button = TutorialMessageBox.transform.Find("ShrinkButt").GetComponent<Button>();
            nextTutorialMsgArrow = TutorialMessageBox.transform.Find("NextTutorialText").gameObject;
            prevTutorialMsgArrow = TutorialMessageBox.transform.Find("PrevTutorialText").gameObject;
            
            //clear previous listeners
            //remove all tutorial listeners
            button.onClick.RemoveAllListeners();
            // Only the three textbox buttons are cleared; HelperButt keeps its old listeners, so
            // running this again stacks more calls on it.
            nextTutorialMsgArrow.GetComponent<Button>().onClick.RemoveAllListeners();
            prevTutorialMsgArrow.GetComponent<Button>().onClick.RemoveAllListeners();

            //Config listeners
            HelperButt.GetComponent<Button>().onClick.AddListener(handleHelperButt);
            button.onClick.AddListener(handleShrinkButton);
            nextTutorialMsgArrow.GetComponent<Button>().onClick.AddListener(handleUpChangeText);
            nextTutorialMsgArrow.SetActive(false);
            prevTutorialMsgArrow.GetComponent<Button>().onClick.AddListener(handleDownChangeText);
            prevTutorialMsgArrow.SetActive(false);
            // This adds handleHelperButt to HelperButt a second time in the same call, so each
            // click runs it twice. TurnOnMsgArrows is idempotent, so the visible result is the
            // same.
            HelperButt.GetComponent<Button>().onClick.AddListener(handleHelperButt);

        }

        private void TurnOnMsgArrows(){
            // Both -1 sentinels (nothing shown yet) fail both tests, so no arrows appear before
            // the first prompt.
            if(lastMessage>0)
            {
                prevTutorialMsgArrow.SetActive(true);
            }
            if(lastMessage<lastPrompt)
            {
                nextTutorialMsgArrow.SetActive(true);
            }
        }

        private void TurnOffMsgArrows(){
            // Looks the arrows up again instead of relying on the fields, so this works even if
            // SetUpListeners has not run yet.
            nextTutorialMsgArrow = TutorialMessageBox.transform.Find("NextTutorialText").gameObject;
            prevTutorialMsgArrow = TutorialMessageBox.transform.Find("PrevTutorialText").gameObject;
            
            //hide both arrows
            prevTutorialMsgArrow.SetActive(false);
            nextTutorialMsgArrow.SetActive(false);

        }

        /// <summary>
        /// A listener for Play button shrink events 
        /// </summary>
        protected virtual void handlePlay()
        {
            // Hides the paging arrows before minimizing, so a minimized box never shows them.
            handleShrinkButton();
            if (tutorialActive)
            {
                TutorialMessageBox.GetComponent<TextboxPopup>().MinimizeTextbox();
            }
        }

        /// <summary>
        /// A listener for Medal button shrink events
        /// </summary>
        protected virtual void handleMedal()
        {
            // Set before minimizing; PanHandler clears it when the camera reports PanFinished.
            // RockSmashIntro.Update keeps the box minimized while this is true.
            panning = true;
            handleShrinkButton();
            if (tutorialActive)
            {
                TutorialMessageBox.GetComponent<TextboxPopup>().MinimizeTextbox();
            }
        }

        /// <summary>
        /// A listener for camera panning completion, sets panning bool to false
        /// </summary>
        protected virtual void PanHandler()
        {
            panning = false;
        }

        /// <summary>
        /// A listener for helper button click events
        /// </summary>
        protected virtual void handleHelperButt()
        {
            TurnOnMsgArrows();
        }

        /// <summary>
        /// A listener for shrink button click events
        /// </summary>
        protected virtual void handleShrinkButton()
        {
            prevTutorialMsgArrow.SetActive(false);
            nextTutorialMsgArrow.SetActive(false);
        }

        /// <summary>
        /// A listener for UP tutorial message textbox button
        /// </summary>
        protected virtual void handleUpChangeText()
        {
            // lastPrompt is the furthest prompt reached, so paging forward never goes past what
            // the player has unlocked.
            if (lastMessage < lastPrompt)
            {
                // Skips disabled prompts. This relies on promptEnabled[lastPrompt] being true, or
                // the loop runs off the array end. Example: at 3 with [4] false, lastMessage
                // becomes 4 and prompt 5 is shown.
                while (!promptEnabled[lastMessage + 1])
                {
                    lastMessage++;
                }
                changeTextBox(lastMessage + 1);

            }
            // Checked after the move so the forward arrow hides as soon as the newest prompt is on
            // screen.
            if (lastMessage >= lastPrompt)
            {
                nextTutorialMsgArrow.SetActive(false);
            }
            if (lastMessage > 0)
            {
                prevTutorialMsgArrow.SetActive(true);
            }
        }

        /// <summary>
        /// A listener for DOWN tutorial message textbox button
        /// </summary>
        protected virtual void handleDownChangeText()
        {
            if (lastMessage > 0)
            {
                // Mirror of the forward skip. Index 0 must stay enabled, or this reads
                // promptEnabled[-1] and throws.
                while (!promptEnabled[lastMessage - 1])
                {
                    lastMessage--;
                }
                changeTextBox(lastMessage - 1);
            }
            // Same rule in reverse: the arrows are re-evaluated against the index just shown.
            if (lastMessage < lastPrompt)
            {
                nextTutorialMsgArrow.SetActive(true);
            }
            if (lastMessage == 0)
            {
                prevTutorialMsgArrow.SetActive(false);
            }
        }
        /// <summary>
        /// Maximizes the prompt and displays information provided.
        /// </summary>
        protected void showPrompt(int promptIndex)
        {
            // When inactive, the text is not changed, but lastPrompt below still advances, so
            // progress keeps being tracked while hidden.
            if (tutorialActive)
            {
                changeTextBox(promptIndex);
                TutorialMessageBox.GetComponent<TextboxPopup>().MaximizeTextbox();
                HelperButt.SetActive(false);
                // The back arrow only appears once an earlier prompt exists.
                if (promptIndex > 0)
                {
                    prevTutorialMsgArrow.SetActive(true);
                }
            }
           
            // Progress can move backwards: BranchingTutorial's Update calls showPrompt(2) even
            // after prompt 3 or later has been reached.
            lastPrompt = promptIndex;
        }

        /// <summary>
        /// Highlights a certain message/prompt to be displayed
        /// </summary>
        /// <param name="promptIndex"></param>
        protected void changeTextBox(int promptIndex)
        {
            if (tutorialActive)
            {
                // The box is only re-enabled while active. Text and lastMessage still update, so
                // paging stays in step while hidden.
                TutorialMessageBox.gameObject.SetActive(true);
            }
            if (!mobileDevice)
            {
                tutorialText.text = prompts[promptIndex];
            }
            else
            {
                // Simple case-sensitive swap, so "click" in lowercase would not change.
                tutorialText.text = prompts[promptIndex].Replace("Click", "Tap");
            }
            lastMessage = promptIndex;
        }

        /// <summary>
        /// Changes the value of the tutorialActive boolean
        /// </summary>
        public virtual void ToggleTutorialActiveState()
        {
            // Turning off minimizes the box and hides the arrows and the optional MaxWaterSizes
            // child. Turning on only reveals HelperButt; the box stays minimized until the next
            // prompt.
            tutorialActive = !tutorialActive;
            if (!tutorialActive)
            {
                TutorialMessageBox.GetComponent<TextboxPopup>().MinimizeTextbox();
                TurnOffMsgArrows();
                // MaxWaterSizes may not exist in every textbox, so it is null-checked before use.
                if (TutorialMessageBox.transform.Find("MaxWaterSizes") != null)
                {

                    TutorialMessageBox.transform.Find("MaxWaterSizes").gameObject.SetActive(false);
                }

            }
            else
            {
                HelperButt.SetActive(true);
            }
        }
    }
}
