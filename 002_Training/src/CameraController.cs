using UnityEngine;
using System.Collections;
using System;

// Controls the camera on the phone, so the user can rotate the level if they would like.
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Assigned from GetComponent in Start, so every method that touches it assumes Start has
    /// already run.
    /// </summary>
    private Camera camera;

    public event Action ZoomInFinished;
    public event Action PanFinished;
    public event Action RotateToNextLevelFinished;

    public float DelayBeforePanBackToDirt = 2f;

    public float PanOnGrowthSpeed = 0.8f;

    public float fastPanSpeed = 3f;

    public bool PanBackToDirtAfterGrowth;

    public bool InTutorialWorld;

    public bool cameraControls = true;

    // If the camera is on a PC, this is the speed at which the camera moves when the left and right arrow keys are pressed
    public float HorizontalSpeed = 1f;

    public float HorizontalAcceleration;
    public float MaxHorizontalSpeed;

    // If the camera is on a PC, this is the speed at which the camera moves when the up and down arrow keys are pressed
    public float VerticalSpeed = 1f;

    public float VerticalAcceleration;
    public float MaxVerticalSpeed;

    // Boundary on how far the camera can move vertically
    public float cameraBound = 30;

    // Boundaries on how far the camera can zoom in or out
    public float ZoomInBound = 1;
    public float ZoomOutBound = 2;

    // How fast the camera zooms in and out when the scroll wheel is turned
    public float ZoomSpeedPC = 1;

    // How fast the camera zooms in and out when two fingers get closer or farther apart from one another
    public float ZoomSpeedMobile = 4;

    private bool horizDrag;
    private float previousDistance;
    private float distance;
    private bool beganTouches;
    private bool isZooming;

    // This is the point that the level rotates around
    private Vector3 rotatePoint;

    // This stores where the camera is
    private Vector3[] storedPositions = new Vector3[10];
    private bool[] isSavedTo = new bool[10];

    // Where the world should return to after zooming
    private Vector3 cameraLevelDock;
    private float defaultZoom;

    // Shadow sprite that we're fading in when zooms end
    private SpriteRenderer levelShadow;

    // Allows Interruption to Pan to dirt state
    private bool interruptPanToDirt;

    // Used to slowly crank up the accelerations for keys
    public float currHorizontalSpeed;
    public float currVerticalSpeed;

    // Used to track how long since the moving keys started being held
    private float elapsedTimeHorizontal;
    private float elapsedTimeVertical;

    // Used to track if key was pressed last update
    private bool movingHoriz;
    private bool movingVert;

    [Tooltip("LARGER VALUE: More likely to interpret input as pinch than pan.\n(Pan and pinch work at different scales; this scales pinch for comparison with pan.")]
    public int ZoomPanBalancingFactor = 150;

    private void Start()
    {
        levelShadow = GameObject.Find("Dirt_Shadow").GetComponent<SpriteRenderer>();
        levelShadow.enabled = false;

        Application.targetFrameRate = 120;

        camera = GetComponent<Camera>();

        rotatePoint = this.gameObject.transform.parent.transform.position;

        int levelRotationNumber = SaveScript.AMD.WhichLevel;
        if (levelRotationNumber < 0)
            levelRotationNumber = 1;

        // Each level sits 120 degrees further clockwise, so level 1 needs no turn and level 3
        // turns -240 degrees.
        camera.transform.RotateAround(rotatePoint, Vector3.forward, -120 * (levelRotationNumber - GameConstants.LEVEL_OFFSET));

        // Recorded after the rotation so the dock belongs to the current level; zoomInOnLevel and
        // GoToTree both aim at it.
        cameraLevelDock = this.transform.position;
        defaultZoom = camera.orthographicSize;

        // Turned to face away from rotatePoint before the zoom coroutine starts, so the first
        // frame is already level.
        orientCamera();

        StartCoroutine(zoomInOnLevel());

        this.currVerticalSpeed = VerticalSpeed;
        this.currHorizontalSpeed = this.HorizontalSpeed;
    }

    private IEnumerator zoomInOnLevel()
    {
        this.cameraControls = false;
        GameUtilities.SetGameControlsLocked(true);
        GameUtilities.SetUIVisualsActive(false);

        // The intro starts from the world centre at a fixed wide zoom and eases in to the dock and
        // inspector zoom.
        Vector3 startPos = new Vector3(0f, 0f, this.transform.position.z);
        float startZoom = 16.8f;
        float targetZoom = camera.orthographicSize;

        Vector3 targetPos = this.cameraLevelDock;

        float lerpProgress = 0f;
        float lerpSpeed = 0.7f;

        GameObject TutorialMessageBox = null;
        if (InTutorialWorld)
        {
            TutorialMessageBox = GameObject.Find("TutorialMessageBox");
            TutorialMessageBox.SetActive(false);
        }

        // Forced to the start values before the wait, so the scene shows the wide view during the
        // 1.5 second pause.
        this.camera.orthographicSize = startZoom;
        this.transform.position = startPos;

        yield return new WaitForSeconds(1.5f);

        while (lerpProgress < 1f)
        {
            camera.orthographicSize = Mathf.Lerp(startZoom, targetZoom, lerpProgress);
            this.transform.position = Vector3.Lerp(startPos, targetPos, lerpProgress);

            // At speed 0.7 the lerp takes about 1.43 seconds; clamping to 1 keeps the last frame
            // exactly on the target.
            lerpProgress += Time.deltaTime * lerpSpeed;

            if (lerpProgress > 1f) {
                lerpProgress = 1f;
            }
            yield return null;
        }
        // Set exactly once more after the loop, so the end state does not depend on frame timing.
        camera.orthographicSize = targetZoom;
        this.transform.position = targetPos;

        GameUtilities.SetUIVisualsActive(true);
        if (TutorialMessageBox != null)
            TutorialMessageBox.SetActive(true);
        this.cameraControls = true;
        GameUtilities.SetGameControlsLocked(false);

        levelShadow.enabled = true;

        if (ZoomInFinished != null)
            ZoomInFinished.Invoke();
    }

    public IEnumerator RotateToNextLevel(Vector3 initialVerticalOffset)
    {
        this.cameraControls = false;
        GameUtilities.SetGameControlsLocked(true);
        GameUtilities.SetUIVisualsActive(false);
        levelShadow.enabled = false;

        int degrees = 120;
        float verticalExcess = Vector3.Magnitude(initialVerticalOffset);
        // The pull back is spread over 110 of the 120 steps. With an offset of 11, each step
        // removes 0.1, so the camera has returned to the dock radius about ten degrees before the
        // turn ends.
        float correctionPerDegree = verticalExcess / (degrees-10);
        float correctionSoFar = 0;

        for (int i = 0; i < degrees; i++) {
            yield return new WaitForSeconds(0.01f);
            camera.transform.RotateAround(rotatePoint, Vector3.forward, -1);

            if (correctionSoFar < verticalExcess) {
                // Min stops the last step from overshooting, so the total correction never exceeds
                // verticalExcess.
                float correction = Mathf.Min(correctionPerDegree, verticalExcess - correctionSoFar);
                Vector3 towardsRotatePoint = Vector3.Normalize(this.transform.position - rotatePoint);
                this.transform.position = this.transform.position - towardsRotatePoint * correction;
                correctionSoFar += correction;
            }
        }

        // The dock moves with the turn; later pans to the tree start from the new level.
        this.cameraLevelDock = this.transform.position;

        levelShadow.enabled = true;

        GameUtilities.SetUIVisualsActive(true);
        this.cameraControls = true;
        GameUtilities.SetGameControlsLocked(false);

        if (RotateToNextLevelFinished != null)
            RotateToNextLevelFinished.Invoke();
    }

    public IEnumerator GoToTree(GrowHeight tierTracker, bool tryShowBanner, bool proceedToNextLevel)
    {
        this.cameraControls = false;
        GameUtilities.SetGameControlsLocked(true);

        Vector3 initialPos = this.transform.position;
        float initialZoom = camera.orthographicSize;

        Vector3 offsetDir = Vector3.Normalize(cameraLevelDock - rotatePoint);
        // Tier index 1 gives 1 unit outward along the dock direction, and each higher tier adds
        // 2.5, so tier 3 gives 6 units.
        Vector3 offset = (2.5f * (tierTracker.currTierIndex-1) + 1f) * offsetDir;
        Vector3 targetPos = cameraLevelDock + offset;

        float panDist = Vector3.Magnitude(targetPos - initialPos);
        float zoomDist = Mathf.Abs(defaultZoom - initialZoom);

        // If there is nothing to pan or zoom, progress starts at 1 and the outward loop is
        // skipped.
        float lerpProgress = panDist + zoomDist > 0.001f ? 0 : 1;
        float lerpSpeed = PanOnGrowthSpeed;

        while (lerpProgress < 1f) {

            lerpProgress += Time.deltaTime * lerpSpeed;

            camera.orthographicSize = Mathf.Lerp(initialZoom, defaultZoom, lerpProgress);
            this.transform.position = Vector3.Lerp(initialPos, targetPos, lerpProgress);

            orientCamera();
            yield return null;

            // Input is read after the yield, so a click or touch speeds up the frames that follow,
            // not the current one.
            if (Input.GetMouseButtonDown(0) || Input.touchCount > 0) {
                lerpSpeed = fastPanSpeed;
            }

        }

        // Lands exactly on the target, because progress can pass 1 on the last step.
        camera.orthographicSize = Mathf.Lerp(initialZoom, defaultZoom, 1);
        this.transform.position = Vector3.Lerp(initialPos, targetPos, 1);
        orientCamera();
        lerpSpeed = PanOnGrowthSpeed;

        if (proceedToNextLevel)
        {
            // The offset is passed on so RotateToNextLevel can pull the camera back to the dock
            // radius while it turns.
            StartCoroutine(RotateToNextLevel(offset));
            yield break;
        }

        // Reset here so that only an interrupt arriving after the camera reaches the tree counts.
        interruptPanToDirt = false;
        tierTracker.TryShowNextLevelButton();

        float delay = (tryShowBanner)? 0.1f : DelayBeforePanBackToDirt;
        float delaySoFar = 0f;

        bool mouseDown = false;
        bool touched = false;
        // Releasing a click or touch that started during the wait ends the wait early and makes
        // the return pan fast.
        while (delaySoFar < delay) {
            if (mouseDown && Input.GetMouseButtonUp(0) ||
                touched && Input.touchCount == 0) {
                lerpSpeed = fastPanSpeed;
                yield return null;
                break;
            }
            mouseDown = mouseDown || Input.GetMouseButtonDown(0);
            touched = touched || Input.touchCount > 0;

            delaySoFar += Time.deltaTime;
            yield return null;
        }

        // TryShowBanners runs first and always gets called. When it returns true, or the return
        // pan is off or interrupted, the camera stays at the tree and cameraControls stays false.
        if (tierTracker.TryShowBanners(tryShowBanner, false) ||
            !PanBackToDirtAfterGrowth ||
            interruptPanToDirt)
        {
            if (PanFinished != null)
                PanFinished.Invoke();

            yield break;
        }

        // Runs the same lerp backwards from wherever the outward loop stopped, at least 1, back to
        // 0 at the start position.
        while (lerpProgress > 0f) {

            // Checked every frame so InterruptPanToDirt can stop the return halfway. Controls are
            // left locked in that case.
            if (interruptPanToDirt)
            {
                if (PanFinished != null)
                    PanFinished.Invoke();

                yield break;
            }

            lerpProgress -= Time.deltaTime * lerpSpeed;

            camera.orthographicSize = Mathf.Lerp(initialZoom, defaultZoom, lerpProgress);
            this.transform.position = Vector3.Lerp(initialPos, targetPos, lerpProgress);

            orientCamera();
            yield return null;

            if (Input.GetMouseButtonDown(0) || Input.touchCount > 0) {
                lerpSpeed = fastPanSpeed;
            }
        }

        // Snaps to the exact starting zoom and position, because progress can go below 0 on the
        // last step.
        camera.orthographicSize = Mathf.Lerp(initialZoom, defaultZoom, 0);
        this.transform.position = Vector3.Lerp(initialPos, targetPos, 0);
        orientCamera();

        this.cameraControls = true;
        GameUtilities.SetGameControlsLocked(false);

        if (PanFinished != null)
            PanFinished.Invoke();
    }

    public void InterruptPanToDirt()
    {
        interruptPanToDirt = true;
    }

    // This rotates the camera to it looks directly at the point of rotation from its position when either the level or the camera are rotated
    private void orientCamera()
    {
        // The angle is taken from the offset to rotatePoint, so the camera's up axis always points
        // away from the centre.
        this.transform.eulerAngles = GameUtilities.EulersFromVect3(this.transform.position - rotatePoint);
    }

    // Pressing left alt and 1 (top key) saves the current camera position
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1) && Input.GetKey(KeyCode.LeftAlt))
        {
            // Only slot 0 is ever written here.
            this.storedPositions[0] = this.gameObject.transform.position;
            isSavedTo[0] = true;
            Debug.Log("Saved!");
        }
    }


    void LateUpdate()
    {
        // Cleared every frame before the early return, so these flags are never left set while
        // controls are off.
        movingVert = false;
        movingHoriz = false;

        if (!cameraControls)
            return;

        #region Mouse Input

        // translates scroll wheel back and forth into zooming
        if (Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            // Scrolling up makes the orthographic size smaller, which zooms in.
            this.zoomCamera(-ZoomSpeedPC * 0.1f);
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            this.zoomCamera(ZoomSpeedPC * 0.1f);
        }
        #endregion

        #region Key Input

        if (Input.GetAxis("Horizontal") > 0f)
        {
            // Horizontal movement is an orbit around rotatePoint, not a translation.
            camera.transform.RotateAround(rotatePoint, Vector3.forward, -currHorizontalSpeed * Time.deltaTime);
            movingHoriz = true;
        }
        else if (Input.GetAxis("Horizontal") < 0f)
        {
            camera.transform.RotateAround(rotatePoint, Vector3.forward, currHorizontalSpeed * Time.deltaTime);
            movingHoriz = true;
        }

        if (Input.GetAxis("Vertical") > 0f)
        {
            // vertical rotation
            this.moveCameraVertical(currVerticalSpeed * Time.deltaTime);
            movingVert = true;
        }
        else if (Input.GetAxis("Vertical") < 0f)
        {
            this.moveCameraVertical(-1f * currVerticalSpeed * Time.deltaTime);
            movingVert = true;
        }
        #endregion

        #region Mobile Input

        // if there are 2 or more touches
        if (Input.touchCount >= 2)
        {   
	        // begin pinch or pan
            Vector2 firstTouch = Input.GetTouch(0).position;
            Vector2 secondTouch = Input.GetTouch(1).position;
            this.distance = Vector2.Distance(firstTouch, secondTouch);
            
            // On the first frame with two touches the previous distance is seeded, so the pinch
            // delta starts at zero.
            if (!this.beganTouches)
            {
                this.previousDistance = this.distance;
                this.beganTouches = true;
            }

            // A positive value means the fingers moved apart, and the negated value passed to
            // zoomCamera zooms in.
            float zoomSpeed = (this.distance-this.previousDistance) * 0.2f * Time.deltaTime;

            Vector2 averageTouchDelta = (Input.GetTouch(0).deltaPosition + Input.GetTouch(1).deltaPosition) / 2;

            this.zoomCamera(-zoomSpeed * ZoomSpeedMobile);
            // The pan rotation is not scaled by deltaTime, so the turn depends on pixels moved per
            // frame.
            camera.transform.RotateAround(rotatePoint, Vector3.forward, averageTouchDelta.x / 20f);
            this.moveCameraVertical(-1f * averageTouchDelta.y * Time.deltaTime / 2);

            this.previousDistance = this.distance;
        }
        else
        {
            // Dropping below two touches re-arms the seed, so the next pinch does not jump.
            this.beganTouches = false;
        }

        #endregion
    }

    // Expands the zoom bounds by a specified amount
    private void ExpandBoundaries(float expandBy)
    {
        this.camera.orthographicSize += expandBy;
        this.ZoomOutBound += expandBy;
    }

    // This function moves the camera vertically when the up and down arrow keys are pressed
    private void moveCameraVertical(float amount)
    {
        // The distance is taken in 2D, so it ignores z.
        float dist = Vector2.Distance(this.camera.transform.position, rotatePoint);

        // don't move if the furthest edge of the camera would pass the cameraBound, or the closest edge would come too near the central point
        if (dist + amount + this.camera.orthographicSize > this.cameraBound && amount > 0 ||
            dist + amount - this.camera.orthographicSize < 1 && amount < 0)
            return;

        // Moves along the main camera's up axis, which orientCamera keeps pointed away from
        // rotatePoint.
        this.camera.transform.position += Camera.main.transform.up * amount;
    }

    // This function zooms the camera view in an out so the player can go farther or less far along the vine. This also makes the level look smaller or larger
    private void zoomCamera(float amount)
    {
        // The zoom is clamped first, then the position is corrected so the view stays inside the
        // radial bounds.
        this.camera.orthographicSize = Mathf.Clamp(this.camera.orthographicSize + amount, this.ZoomInBound, this.ZoomOutBound);

        float dist = Vector2.Distance(this.rotatePoint, this.camera.transform.position);

        if (dist + this.camera.orthographicSize > this.cameraBound)
        {
            // undo the amount that it overhung by
            float overhang = dist + this.camera.orthographicSize - this.cameraBound;
            // moveCameraVertical still applies its own bound check, so this correction can be
            // refused.
            this.moveCameraVertical(-overhang);
        }
        else if (dist - this.camera.orthographicSize < 1f)
        {
            float toMoveBy = 1f - (dist - this.camera.orthographicSize);
            moveCameraVertical(toMoveBy);
        }
    }
}
