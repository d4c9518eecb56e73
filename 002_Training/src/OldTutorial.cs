/*
 * Runs a scripted first-play walkthrough as a frame-by-frame state machine keyed on phaseNumber.
 * Start finds scene objects by name and hides the root, its colliders, both guide cursors and the
 * second tree. Each Update then runs only the branch for the current phase: it moves a spinning
 * target marker to whatever the player should touch next, and it advances or sends the player back
 * to phase 1 based on click distance to that marker, the drawn path, arrow keys or touches, and
 * the water token count. Wait advances the phase after a delay, and phases 1 and 5 animate the
 * guide cursors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OldTutorial : MonoBehaviour
{
    /// <summary>
    /// CostLabel's first child and WaterTokens are revealed once the first target is hit, and Tree0
    /// is the tree scaled up during phase 0.
    /// </summary>
    public GameObject CostLabel,
        Tree0,
        WaterTokens;

    private GameObject undoButton,
        playButton, 
        growButton,
        target,
        rootPath,
        rootColliders,
        branchPredict,
        trainingCursor,
        cameraCursor,
        tree1,
        tree2;

    /// <summary>
    /// Origins are read in Start and the end points are fixed offsets from them; zoomOut is where
    /// phase 1 slides the camera, at z -10.
    /// </summary>
    private Vector3 cursorOrigin,
        cursorEndPoint,
        cameraCursorOrigin,
        cameraCursorEndPoint,
        point,
        undoLocation,
        playLocation,
        zoomOut = new Vector3(1.06f, 7.98f, -10);

    private Text tutorialText;

    private ResourceManager resourceMan;

    /// <summary>
    /// Delay used by Wait; phase 0 raises it to 1.5 seconds just before starting the coroutine.
    /// </summary>
    private float waitSeconds = 1;

    /// <summary>
    /// Current tutorial step, 0 to 7; Update handles only the matching step, and phases 2 and 3 can
    /// reset it to 1.
    /// </summary>
    public int phaseNumber;

    /// <summary>
    /// Becomes true once the camera reaches zoomOut, which stops the phase 1 camera slide and swaps
    /// tree1 for tree2.
    /// </summary>
    private bool cameraControls;

    private bool growTree;

    /// <summary>
    /// Set when a press starts on the target, or in phase 2 anywhere else; phase 2 judges the drawn
    /// path only on a release that follows such a press.
    /// </summary>
    private bool mouseDown;

    /// <summary>
    /// Chooses touch or desktop cursor visuals, the phase 4 camera hint and whether phase 5
    /// animates the pan cursor.
    /// </summary>
    private bool mobileDevice;

    private void Awake()
    {
        // Camera input stays off until phase 4 re-enables it. Switched off in Awake, before the
        // camera controller's Start begins its intro.
        Camera.main.GetComponent<CameraController>().enabled = false;
    }

    private void Start()
    {
        // Objects are found by name before being hidden, because GameObject.Find skips inactive
        // objects and would return null afterwards.
        rootPath = GameObject.Find("Root(Clone)");
        rootPath.SetActive(false);
        rootColliders = GameObject.Find("RootColliders_auto_gen");
        rootColliders.SetActive(false);

        trainingCursor = GameObject.Find("MouseMovement");
        cursorOrigin = trainingCursor.transform.position;
        // The drag guide runs one unit right and one unit down from its start, for example from
        // (0,0) to (1,-1), at z 0.
        cursorEndPoint = new Vector3(cursorOrigin.x + 1, cursorOrigin.y - 1, 0f);

        trainingCursor.SetActive(false);
    
        cameraCursor = GameObject.Find("CameraMovement");
        cameraCursorOrigin = cameraCursor.transform.position;
        cameraCursorEndPoint = new Vector3(cameraCursorOrigin.x - 2, cameraCursorOrigin.y, 0f);

        cameraCursor.SetActive(false);

        // Each cursor holds two visuals: child 1 stays visible for touch devices, and child 0
        // stays visible for mouse input.
        if (mobileDevice)
        {
            trainingCursor.transform.GetChild(0).gameObject.SetActive(false);
            cameraCursor.transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            trainingCursor.transform.GetChild(1).gameObject.SetActive(false);
            cameraCursor.transform.GetChild(1).gameObject.SetActive(false);
        }

        target = GameObject.Find("Target");
        undoButton = GameObject.Find("UndoButton");
        playButton = GameObject.Find("PlayButton");
        growButton = GameObject.Find("GrowHeight");
        tree1 = GameObject.Find("Tree0");
        tree2 = GameObject.Find("tree2_2 (1)");
        tree2.SetActive(false);
        tutorialText = GameObject.Find("TutorialText").GetComponent<Text>();
        tutorialText.text = "Grow your tree to win.";
        branchPredict = GameObject.Find("BranchPredict");
        resourceMan = GameObject.Find("TreeSystem").GetComponent<ResourceManager>();

        CostLabel.GetComponent<GrowHeight>().gameObject.GetComponentInChildren<TextMesh>().text =
            string.Empty;
    }
    /// <summary>
    /// Advances phaseNumber once after waitSeconds; phase 0 starts it when the first target is hit
    /// and hides that target, so a second hit cannot start it again.
    /// </summary>
    IEnumerator Wait()
    {

        yield return new WaitForSeconds(waitSeconds);
        phaseNumber++;
    }
    private void Update()
    {
        if (phaseNumber == 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // The mouse position is converted to world space and z is dropped, so
                // Vector3.Distance compares only the 2D position; later phases repeat the same
                // conversion.
                point = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));

                point.z = 0;
                // Clicks within 0.5 world units of the shown target count as hits.
                if (target.activeSelf && Vector3.Distance(point, target.transform.position) < .5f)
                {

                    // The hit target is shrunk and parked, hidden, at RootStart; phase 1 shows it
                    // there once the zoom-out finishes.
                    target.transform.localScale = .1f * Vector3.one;
                    target.transform.position = GameObject.Find("RootStart").transform.position;
                    target.SetActive(false);
                    growTree = true;
                    tutorialText.text = string.Empty;
                    waitSeconds = 1.5f;
                    StartCoroutine(Wait());
                    rootPath.SetActive(true);
                    CostLabel.transform.GetChild(0).gameObject.SetActive(true);
                    WaterTokens.SetActive(true);

                }
            }

            if (growTree)
            {
                // Grows Tree0 by 2% per frame until its x scale reaches 2; starting from scale 1,
                // it stops after 36 frames at about 2.04.
                if (Tree0.transform.localScale.x < 2)
                {
                    Tree0.transform.localScale *= 1.02f;
                }
            }

            target.transform.Rotate(Vector3.forward, 1);
        }
        else if (phaseNumber == 1)
        {
       
            // Enable Root Detection Collider
            rootPath.GetComponent<CapsuleCollider2D>().enabled = true;
            rootColliders.SetActive(true);

            // Zooms out by 0.05 per frame; only once the size reaches 5.9 is the target shown, and
            // the activeSelf check keeps this from repeating every frame.
            if (Camera.main.orthographicSize < 5.9f)
            {
                Camera.main.orthographicSize += 0.05f;
            }
            else if (!target.activeSelf)
            {
                target.SetActive(true);
				tutorialText.text = "Draw a path to collect the most water.";
				trainingCursor.SetActive(true);
            }
            if (!cameraControls)
            {
                // Vector3.MoveTowards lands exactly on zoomOut on its last step, so the equality
                // check does end the slide.
                Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, zoomOut, .036f);
                if (Camera.main.transform.position == zoomOut)
                {
                    cameraControls = true;
                    tree1.SetActive(false);
                    tree2.SetActive(true);
                }
            }

            moveTrainingCursor();

            target.transform.Rotate(Vector3.forward, 1);

            if (Input.GetMouseButtonDown(0))
            {
                point = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));

                point.z = 0;
                // Here a press must start within 0.3 units of the target at the root tip; that
                // press begins the drag that phase 2 judges on release.
                if (Vector3.Distance(point, target.transform.position) < .3f)
                {
                    target.SetActive(false);
                    trainingCursor.SetActive(false);
                    mouseDown = true;
                    // Converts the undo and play buttons' transform positions into world points,
                    // treating them as screen coordinates, so later targets and the phase 3 undo
                    // check can use world distances.
                    undoLocation = Camera.main.ScreenToWorldPoint(undoButton.transform.position);
                    undoLocation.z = 0;
                    playLocation = Camera.main.ScreenToWorldPoint(playButton.transform.position);
                    playLocation.z = 0;
                    phaseNumber++;
                }
            }
        }
        else if (phaseNumber == 2)
        {
            // On a release after a press, the drawn path is judged: if it misses water point 1 or
            // 2 the target moves to the undo button, otherwise it moves to the play button and
            // phase 3 begins.
            if (Input.GetMouseButtonUp(0) && mouseDown)
            {
                mouseDown = false;
                Vector3 mouse = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));

                mouse.z = 0;
                if (!checkFirstTwo())
                {
                    tutorialText.text = "Let's draw a better path, press the undo button.";
                    target.SetActive(true);
                    target.transform.localScale = .13f*Vector3.one;
                    target.transform.position = undoLocation;
                }
                else
                {
                    tutorialText.text = "Nice path. Press play to grow.";
                    target.SetActive(true);
                    target.transform.localScale = .13f * Vector3.one;
                    target.transform.position = playLocation;
                    phaseNumber++;
                }
            }
            // A press within 0.5 of the target, which sits on the undo button after a failed path,
            // resets to phase 1; any other press counts as a new drag, to be judged on release.
            if (Input.GetMouseButtonDown(0))
            {
                point = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
                point.z = 0;
                if (Vector3.Distance(point, target.transform.position) < .5f)
                {
                    target.SetActive(true);
                    target.transform.position = rootPath.transform.position;

                    target.transform.localScale = .1f * Vector3.one;

                    tutorialText.text = "Draw a path to collect the most water.";
                    phaseNumber = 1;
                }
                else
                {
                    mouseDown = true;
                }
            }
            target.transform.Rotate(Vector3.forward, 1);
        }
        else if (phaseNumber == 3)
        {
            // Pressing the play target moves on, while pressing near the stored undo point sends
            // the player back to redraw.
            if (Input.GetMouseButtonDown(0))
            {
                point = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));

                point.z = 0;
                if (Vector3.Distance(point, target.transform.position) < .5f)
                {
                    target.SetActive(false);
                    tutorialText.text = "Keep collecting water.";
                    phaseNumber++;
                }
                else if (Vector3.Distance(point, undoLocation) < .5f)
                {
                    phaseNumber = 1;
                    tutorialText.text = "Draw a path to collect the most water.";
                    target.SetActive(true);
                    target.transform.position = rootPath.transform.position;
                    target.transform.localScale = .1f * Vector3.one;
                }
            }

            target.transform.Rotate(Vector3.forward, 1);
        }
        else if (phaseNumber == 4)
        {
            // Waits for 3 or more water tokens, then hands camera input back to the player and
            // shows the pan hint.
            if (resourceMan.waterTokens >= 3)
            {
                Debug.Log("GreatMoves");
                Camera.main.GetComponent<CameraController>().enabled = true;
                if (mobileDevice)
                {
                    tutorialText.text = "Use two fingers to pan and zoom the camera";
                }
                else
                {
                    tutorialText.text = "Use arrow keys to move the camera.";
                }

                cameraCursor.SetActive(true);
                phaseNumber++;
            }
        }
        else if (phaseNumber == 5)
        {
            if (mobileDevice)
            {
                moveCameraPanTraining();
            }
            Camera.main.GetComponent<CameraController>().enabled = true;
            // Any multi-touch, or a right or down arrow press, counts as camera use and points the
            // target at a branch point.
            if (Input.touchCount > 1)
            {
                targetBranchPoint();
                tutorialText.text = "Draw from the middle of a root to branch";
                cameraCursor.SetActive(false);
                phaseNumber++;
            }
            if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.DownArrow))
            {
                targetBranchPoint();
                tutorialText.text = "Draw from the middle of a root to branch";
                cameraCursor.SetActive(false);
                phaseNumber++;
            }

        }
        else if (phaseNumber == 6)
        {

            target.transform.Rotate(Vector3.forward, 1);
            // Any press replaces the text, but only a press within 0.5 of the target also hides
            // it.
            if (Input.GetMouseButtonDown(0))
            {


                point = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));

                point.z = 0;
                if (Vector3.Distance(point, target.transform.position) < .5f)
                {
                    target.SetActive(false);
                }

                tutorialText.text = "Keep collecting water. Watch out for bad fungi.";
            }

            // More than 5 water tokens moves the target, at a smaller scale, onto the grow button
            // for the last step.
            if (resourceMan.waterTokens > 5)
            {
                target.transform.localScale = .07f * Vector3.one;
                target.transform.position = growButton.transform.position;
                target.SetActive(true);
                tutorialText.text = "Great moves. Grow your tree to win";
                phaseNumber++;
            }
        }
        else if (phaseNumber == 7)
        {
            target.transform.Rotate(Vector3.forward, 1);
            // Pressing the grow target hides it and clears the text; no later phase follows, so
            // Update keeps rotating the hidden target.
            if (Input.GetMouseButtonDown(0))
            {
                point = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));

                point.z = 0;
                if (Vector3.Distance(point, target.transform.position) < .5f)
                {
                    target.SetActive(false);
                    tutorialText.text = string.Empty;
                }
            }
        }
    }
    /// <summary>
    /// Hides the target, then shows it on any root collider child within 1 unit of the branch
    /// prediction marker; when several match, the last child in order wins, and when none match,
    /// the target stays hidden.
    /// </summary>
    private void targetBranchPoint()
    {
        target.SetActive(false);
        for (int i = 0; i < rootColliders.transform.childCount; i++)
        {
            if (Vector3.Distance(rootColliders.transform.GetChild(i).position, branchPredict.transform.position) <1f)
            {
                target.SetActive(true);
                target.transform.position =
                    rootColliders.transform.GetChild(i).position;
            }
        }
    }
    private void Restart()
    {
    }
       /// <summary>
    /// Makes the pointer blink along the camera move line
    /// </summary>

    private void moveTrainingCursor()
    {
        
        // Steps 0.017 units per frame toward the end point and snaps back to the origin once
        // within 0.2, so the cursor sweeps repeatedly; the 1.414 unit diagonal takes 72 frames per
        // sweep.
        if (Vector3.Distance(trainingCursor.transform.position, cursorEndPoint) < .2)
        {
            trainingCursor.transform.position = cursorOrigin;
        }
        else
        {
            trainingCursor.transform.position = Vector3.MoveTowards(trainingCursor.transform.position, cursorEndPoint, .017f);
        }
    }
       /// <summary>
    /// Makes the pointer blink along camera pan line
    /// </summary>

    private void moveCameraPanTraining()
    {
        // Uses the same sweep along the 2 unit leftward pan line: (2 - 0.2) / 0.017 rounds up to
        // 106 frames before the cursor snaps back.
        if (Vector3.Distance(cameraCursor.transform.position, cameraCursorEndPoint) < .2)
        {
            cameraCursor.transform.position = cameraCursorOrigin;
        }
        else
        {
            cameraCursor.transform.position = Vector3.MoveTowards(cameraCursor.transform.position, cameraCursorEndPoint, .017f);
        }
    }
    /// <summary>
    /// Checks whether the traced path passes near the first two water points.
    /// </summary>
    private bool checkFirstTwo()
    {
        bool hasFirst = false;
        bool hasSecond = false;

        // Uses the objects named Trace Path, 1 and 2, so all three must be active in the scene for
        // Find to return them.
        GameObject trace = GameObject.Find("Trace Path");
        GameObject first = GameObject.Find("1");
        GameObject second = GameObject.Find("2");

        // Each child of the trace is a point on the drawn path; the two checks are independent, so
        // different points may satisfy each one, and a trace with no children returns false.
        for (int i = 0; i < trace.transform.childCount; i++)
        {
            if (Vector3.Distance(first.transform.position, trace.transform.GetChild(i).transform.position) < .5)
            {
                hasFirst = true;
            }
            if (Vector3.Distance(second.transform.position, trace.transform.GetChild(i).transform.position) < .5)
            {
                hasSecond = true;
            }
        }

        return hasFirst && hasSecond;
    }
}
