/*
 * A root tip that the player drags to plan a path of trace points, then grows along that path
 * frame by frame, extending its LineRenderer and dropping colliders as it goes. The mouse handlers
 * feed CalculatePath. CalculatePath rejects segments through rocks that can't be broken, charges
 * the resource manager per point, and spawns trace points under tracePath. GrowRoot then steers
 * the tip toward pathPoints[0], removing each point it reaches, and reports to RootSystem when
 * none are left. The planned distance is returned through CancelPath when the path is cleared. The
 * split helpers slice the line's points and hand the trailing colliders, trace points and
 * resources to an heir root.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(LineRenderer))]
public class RootPath : MonoBehaviour {
    public GameObject ColliderPrefab;
    public GameObject tracePath;

    /// <summary>
    /// Read only while HasPlannedBranch is true; GrowRoot clears that flag whenever it runs.
    /// </summary>
    public RootSystem.UnconfirmedBranch PlannedBranch;
    public bool HasPlannedBranch = false;

    // This is used for root tips, anywhere else used, it will not work
    [HideInInspector]
    public RootSystem RootsRootSystem;

    [HideInInspector]
    public ResourceManager RootsResourceManager;

    /// <summary>
    /// Speeds are divided by 100 per second in GrowRoot, so 80 moves the tip 0.8 world units a
    /// second. ActiveSpeed applies once a path is planned, and PassiveSpeed applies after growth
    /// ends.
    /// </summary>
    public float ActiveSpeed = 80.0f, PassiveSpeed = 40.0f;
    public GameObject ParticleSpin;
    private float speed;

    private Vector3 clickedPoint;
    /// <summary>
    /// Planned trace points in travel order: index 0 is the next target and the last entry is the
    /// end of the path. TransferData appends to an heir's list directly.
    /// </summary>
    public List<GameObject> pathPoints;
    public Vector3 Direction { get; private set; }
    private LineRenderer lr;
    private GameObject branchRoot;
    private int count;
    private Transform rootColliders;
    private Transform rootTraces;
    /// <summary>
    /// Colliders in spawn order, so list order follows the root from base to tip; TransferData
    /// relies on this to cut the list at a split collider.
    /// </summary>
    private List<RootCollider> thisRootsColliders;
    /// <summary>
    /// World distance charged through TryPreviewPath while planning; CancelPath is given this
    /// amount and it is zeroed when growth ends.
    /// </summary>
    private float pathDistanceDrawn;

    /// <summary>
    /// With spacing at 1.6 times the radius, neighbouring collider circles overlap: for a radius of
    /// 0.5, a new circle is placed once the tip is more than 0.8 from the last one.
    /// </summary>
    private float ColliderSpacing;
    private bool growing;
    private bool frozen = false;
    public bool IsFrozen { get { return frozen; } }
    /// <summary>
    /// World position of the most recently spawned collider, used by GrowRoot to measure spacing.
    /// </summary>
    private Vector2 lastCircle;
    private Ray mouseRay;
    private RaycastHit2D hit;
    public ButtonGauge WaterIndicator { get; private set; } //On screen water indicator

    private Dictionary<string, float> terrainToCost;

    private int layerMask;

    private bool rootTipParticleEnabled = true;

    /// <summary>
    /// The drag handle. Its offset is moved to the end of the planned path so a later drag can
    /// continue from there.
    /// </summary>
    private Collider2D rootHandle;
    private Vector2 defaultRootHandleOffset;

    public GameObject deletePathButton;

    public GameObject trajectoryControlArrow;

    /// <summary>
    /// Rounded start of the line; GrowRoot adds no line point while the tip still sits on it.
    /// </summary>
    private Vector3 firstLinePoint;

    private void Awake() {
        // Don't do any fancy initialization for the first root in the pool
        // SetUpNewInstance will be called after pool is resized
        Direction = Vector3.down;
        // All line and tip positions share COLLIDER_Z_POSITION, so the exact-equality lookups in
        // SplitRootAtPosition and GetRootPointsBefore also compare equal z values.
        transform.position = new Vector3(transform.position.x, transform.position.y, GameConstants.COLLIDER_Z_POSITION);
        UpdateGrowthDirection(Vector3.down);
        lr = GetComponent<LineRenderer>();
        firstLinePoint = transform.position.RoundVec();
        lr.SetPosition(0, firstLinePoint); //MAKE SURE STARTING POINT CANNOT BE MOVED BY USER OR BY MOVING PLANT

        rootHandle = GetComponent<Collider2D>();
        defaultRootHandleOffset = rootHandle.offset;
        // The radius of the CircleCollider2D is doubled once here, so instances that are reused
        // keep the enlarged radius.
        GetComponent<CircleCollider2D>().radius *= 2; //Give some extra room for drag handle

        pathPoints = new List<GameObject>();
        thisRootsColliders = new List<RootCollider>();

        count = 0;
        pathDistanceDrawn = 0;

        // Spacing is derived from the prefab's collider so that it scales with the prefab.
        ColliderSpacing = ColliderPrefab.GetComponent<CircleCollider2D>().radius * 1.6f;
    }

    // Use this for initialization
    void Start () {
        // ClearEvent from RootSystem clears this root's path like a press of its delete button.
        RootsRootSystem.ClearEvent.AddListener(handleClearEvent);
        GetComponent<LineRenderer>().sortingLayerName = "Default";
        GetComponent<LineRenderer>().sortingOrder = -2;
        layerMask = 512; //Breakable rocks are tagged as impassable
        // RootsRootSystem and RootsResourceManager must already be assigned before Start, because
        // the subscription above and this call both dereference them.
        SetUpNewInstance(RootsRootSystem, RootsResourceManager);
    }

    public void SetUpNewInstance(RootSystem rootSystem, ResourceManager resourceManager) {
        RootsRootSystem = rootSystem;
        RootsResourceManager = resourceManager;
        WaterIndicator = RootsResourceManager.WaterIndicator;
        // Containers are found by child name under the RootSystem; spawned colliders and traces
        // are parented to them.
        rootColliders = RootsRootSystem.transform.Find("RootColliders_auto_gen");
        rootTraces = RootsRootSystem.transform.Find("RootTraces_auto_gen");
        speed = RootsRootSystem.PassiveGrowthOn ? PassiveSpeed : ActiveSpeed;

        //Spawn tracePath prefab at branch root if it is null
        if (tracePath == null) {
            tracePath = new GameObject("Trace Path"); 
            tracePath.tag = "Trace Path";
            tracePath.transform.SetParent(rootTraces);
        }
    }

    /// <summary>
    /// Trace points live under a separate container, not under this object, so they have to be
    /// destroyed explicitly.
    /// </summary>
    private void OnDestroy() {
        // Remove the traces together with the root
        if (tracePath != null) {
            Destroy(tracePath.gameObject);
        }
    }

    /// <summary>
    /// A frozen root never starts growing. When growth starts, the handle snaps back to the tip
    /// because the tip is about to move; when it stops, the tip particle is shown again.
    /// </summary>
    public void SetGrow(bool val) {
        growing = frozen ? false : val;
        if (val) {
            rootHandle.offset = defaultRootHandleOffset;
        } else {
            SpawnRootTipParticle();
        }
    }

    /// <summary>
    /// Freezing mid-growth ends growth the same way GrowRoot does at the last point: the distance
    /// is zeroed, the root returns to passive speed and RootSystem is told it has finished.
    /// </summary>
    public void FreezeRoot(bool status) {
        frozen = status;
        if (frozen && growing) {
            growing = false;
            pathDistanceDrawn = 0;
            speed = PassiveSpeed;
            RootsRootSystem.RegisterRootGrowthFinished(this);
        }
    }

    private void handleClearEvent() {
        ClearPath();
    }

    /// <summary>
    /// The refund and the removal of buttons happen in every case; the planned points are dropped
    /// only while the root is idle, so a growing root keeps following its path.
    /// </summary>
    public void ClearPath() {
        RootsResourceManager.CancelPath(pathDistanceDrawn);
        Destroy(deletePathButton);
        Destroy(trajectoryControlArrow);
        if (!growing) {
            foreach (GameObject particle in pathPoints) {
                Destroy(particle);
            }
            rootHandle.offset = defaultRootHandleOffset;
            pathPoints.Clear();
            pathDistanceDrawn = 0;
            if (RootsRootSystem.PassiveGrowthOn) {
                speed = PassiveSpeed;
            }
            RootsRootSystem.RegisterRootGrowthFinished(this);
        }
    }

    /// <summary>
    /// Used to rebuild a root point by point. Unlike GrowRoot, every call appends a line point and
    /// spawns a collider, whatever the spacing.
    /// </summary>
    public void GrowToPoint(Vector3 newPoint) {
        //We need the lastCircle variable in world coordinates becasue its position is going to be relative to its parent
        Vector3 newPos = new Vector3(newPoint.x, newPoint.y, GameConstants.COLLIDER_Z_POSITION);

        lr.positionCount++;
        lr.SetPosition(lr.positionCount - 1, newPos.RoundVec());
        transform.position = newPos;

        spawnCollider();
        lastCircle = transform.position;
    }

    /// <summary>
    /// Per-frame growth step. The planning UI is torn down before the growing check, so it
    /// disappears even on frames when the root doesn't move.
    /// </summary>
    public void GrowRoot() {
        if (ParticleSpin != null) {
            Destroy(ParticleSpin);
        }
        if (trajectoryControlArrow != null) {
            Destroy(trajectoryControlArrow);
        }
        Destroy(deletePathButton);
        HasPlannedBranch = false;

        if (!growing) {
            return;
        }

        // Step length is deltaTime times speed/100 along the tip's up vector; at 80 speed and 60
        // fps that is about 0.013 units a frame.
        Vector3 newPos = transform.position + transform.up * Time.deltaTime * speed / 100.0f;
        newPos = newPos.RoundVec();

        var maybeImpassible = Physics2D.OverlapPoint(newPos, LayerMask.GetMask(new string[] { "Impassable" }));

        // Only a root with no planned path is stopped here; CalculatePath already refused planned
        // paths through rocks that can't be broken.
        if (pathPoints.Count == 0 && maybeImpassible) {
            if (maybeImpassible.gameObject.tag != "Breakable" || RootsResourceManager.BreakRocksCountDown <= 0) {
                // Can't grow into a rock!
                return;
            }
        }

        transform.position = newPos;

        if (newPos != firstLinePoint) {
            lr.positionCount++;
            lr.SetPosition(lr.positionCount - 1, newPos);

            // Distance to the last collider in the XY plane; once it passes ColliderSpacing a new
            // collider is dropped and becomes the reference.
            if (Mathf.Sqrt(Mathf.Pow(transform.position.x - lastCircle.x, 2) + Mathf.Pow(transform.position.y - lastCircle.y, 2)) > ColliderSpacing) {
                spawnCollider();
                lastCircle = transform.position;
            }
        }

        // Trigger breaking rock animation
        if (maybeImpassible && maybeImpassible.gameObject.tag == "Breakable" && RootsResourceManager.BreakRocksCountDown > 0) {
            // The rock is destroyed after a 2 second delay so the smash animation can play first.
            var anim = maybeImpassible.GetComponent<Animator>();
            anim.SetTrigger("PlayRockSmash");
            StartCoroutine(GameUtilities.DelayedDestroy(maybeImpassible.gameObject, 2.0f));
        }

        if (pathPoints.Count > 0) {
            // The tip is turned toward the next trace point each frame, so transform.up in the
            // step above follows the path.
            Vector3 newDir = pathPoints[0].transform.position - transform.position;
            transform.rotation = Quaternion.LookRotation(Vector3.forward, newDir);
            // A point counts as reached within 0.1 units and is removed, which makes the next
            // point the target on the next frame.
            if (Vector3.Distance(pathPoints[0].transform.position, transform.position) < 0.1f) {
                Destroy(pathPoints[0]);
                pathPoints.RemoveAt(0);
            }
            // Reaching the last point ends growth; a final collider at the tip covers the end of
            // the root.
            if (pathPoints.Count <= 0) {

                growing = false;
                pathDistanceDrawn = 0;
                RootsRootSystem.RegisterRootGrowthFinished(this);
                speed = PassiveSpeed;
                spawnCollider();
            }
        }



    }

    /// <summary>
    /// Presses are ignored while controls are locked, during the world phase or with multi-touch.
    /// Setting DrawingFromRootTip is what allows OnMouseDrag to draw, and camera controls are
    /// turned off so the drag doesn't pan the view.
    /// </summary>
    private void OnMouseDown() {
        if (GameUtilities.GameControlsLocked || TurnController.WorldPhase || Input.touchCount > 1) {
            return;
        }

        RootsRootSystem.DrawingFromRootTip = true;
        Camera.main.GetComponent<CameraController>().cameraControls = false;
        if (ParticleSpin != null) {
            ParticleSpin.gameObject.SetActive(false);
        }
        if (trajectoryControlArrow != null) {
            Destroy(trajectoryControlArrow);
        }

        clickedPoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
        clickedPoint.z = GameConstants.COLLIDER_Z_POSITION;//slightly in front of root (will be behind root when it grows)

        if (HasPlannedBranch) {
            // The root's own button goes first; the branch's button is then adopted before being
            // destroyed here, so the reference points at the destroyed object.
            Destroy(deletePathButton);
            deletePathButton = PlannedBranch.NewRootBranch.deletePathButton;
            Destroy(PlannedBranch.NewRootBranch.deletePathButton);
        }
        Destroy(deletePathButton);
    }

    private void OnMouseDrag() {
        // A press that OnMouseDown refused draws nothing.
        if (GameUtilities.GameControlsLocked || TurnController.WorldPhase || !RootsRootSystem.DrawingFromRootTip) {
            return;
        }

        clickedPoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
        clickedPoint.z = GameConstants.COLLIDER_Z_POSITION;//slightly in front of root (will be behind root when it grows)

        CalculatePath(clickedPoint);

        if (deletePathButton != null) {
            // The delete button is kept a quarter of the way along the trace; with 12 trace points
            // it sits on child 3.
            Vector3 position = tracePath.transform.GetChild(tracePath.transform.childCount / 4).transform.position;
            position.z = -.02f;
            deletePathButton.transform.position = position;
        }

    }

    /// <summary>
    /// Ending the drag gives the camera back, shows the tip particle, then adopts or creates the
    /// delete button before placing the trajectory arrow.
    /// </summary>
    private void OnMouseUp() {
        if (GameUtilities.GameControlsLocked || TurnController.WorldPhase) {
            return;
        }

        Camera.main.GetComponent<CameraController>().cameraControls = true;
        RootsRootSystem.DrawingFromRootTip = false;
        SpawnRootTipParticle();

        // A planned branch's button replaces this root's own, and is moved onto this root's trace.
        if (HasPlannedBranch && PlannedBranch.NewRootBranch.deletePathButton != null) {
            Destroy(deletePathButton);
            deletePathButton = PlannedBranch.NewRootBranch.deletePathButton;
            Vector3 pos = tracePath.transform.GetChild(tracePath.transform.childCount / 4).transform.position;
            pos.z = -.02f;
            deletePathButton.transform.position = pos;
        }

        // A red X is created only when a trace exists and no button has been adopted.
        // DeleteSinglePath gets this root so the button can clear it.
        if (tracePath.transform.childCount > 0 && deletePathButton == null) {
            Vector3 position = tracePath.transform.GetChild(tracePath.transform.childCount / 4).transform.position;
            position.z = -.02f;
            deletePathButton = Instantiate(RootsRootSystem.RedXPrefab);
            deletePathButton.transform.localScale *= 2;
            deletePathButton.transform.parent = GameObject.Find("DeleteButtons").transform;
            deletePathButton.GetComponent<DeleteSinglePath>().thisRootPath = this;
            deletePathButton.transform.position = position;
        }

        SpawnTrajectoryControl();
    }

    /// <summary>
    /// At least MIN_PATH_LEN_FOR_TRAJECTORY_CONTROL trace points are required; the direction below
    /// also needs two of them. The arrow is created once and afterwards only moved.
    /// </summary>
    public void SpawnTrajectoryControl() {
        if (tracePath.transform.childCount < GameConstants.MIN_PATH_LEN_FOR_TRAJECTORY_CONTROL) {
            return;
        }

        if (trajectoryControlArrow == null) {
            trajectoryControlArrow = Instantiate(RootsRootSystem.TrajectoryArrowPrefab);
            trajectoryControlArrow.transform.localScale *= 2;
            trajectoryControlArrow.transform.parent = transform;
            trajectoryControlArrow.GetComponent<TrajectoryControl>().ThisRootPath = this;
            trajectoryControlArrow.GetComponent<TrajectoryControl>().ParticleSpin = ParticleSpin;
        }

        Vector3 endPoint = tracePath.transform.GetChild(tracePath.transform.childCount - 1).transform.position;

        Vector3 endDirection = Vector3.Normalize(endPoint - tracePath.transform.GetChild(tracePath.transform.childCount - 2).transform.position);

        // The arrow sits TRAJECTORY_CONTROL_DIST beyond the last trace point, along the line from
        // the second-to-last point to the last, and keeps its own z.
        Vector3 newArrowPosition = endPoint + endDirection * GameConstants.TRAJECTORY_CONTROL_DIST;
        newArrowPosition.z = trajectoryControlArrow.transform.position.z;
        trajectoryControlArrow.transform.position = newArrowPosition;

        trajectoryControlArrow.transform.eulerAngles = GameUtilities.EulersFromVect3(endDirection);
    }

    /// <summary>
    /// Planning is refused while the root grows or is frozen. Each call extends the path from its
    /// current end, or from the tip, toward newPos.
    /// </summary>
    public void CalculatePath(Vector3 newPos) {
        if (growing || frozen) {
            return;
        }
        newPos.z = GameConstants.COLLIDER_Z_POSITION;
        Vector3 segmentStart = pathPoints.Count > 0 ? pathPoints[pathPoints.Count - 1].transform.position : transform.position;

        // The whole extension is refused if any impassable hit is not breakable, or if no rock
        // breaks are left.
        RaycastHit2D[] lineArray = Physics2D.LinecastAll(segmentStart, newPos, LayerMask.GetMask(new string[] { "Impassable" }));

        foreach (RaycastHit2D hit in lineArray) {
            if (hit.collider) {
                if (hit.collider.gameObject.tag != "Breakable" || RootsResourceManager.BreakRocksCountDown < 1) {
                    // Trying to path through impassible rock, that's not OK
                    return;
                }
            }
        }

        // The first point registers the root as growing and switches it to active speed.
        // MoveTowards places that point one spacing toward the target, or on the target if it is
        // closer.
        if (pathPoints.Count == 0) {
            RootsRootSystem.RegisterGrowingRoot(this);
            speed = ActiveSpeed;
            // Nudging x by 0.001 keeps the first direction from being the zero vector.
            if (newPos.RoundVec() == transform.position.RoundVec()) {//To avoid lookrotation 0,0,0 error
                newPos.x += Mathf.Pow(10, -3.0f);
            }
            Vector3 firstPoint = Vector3.MoveTowards(transform.position, newPos, GameConstants.DIST_BETWEEN_ROOT_TRACE_POINTS);
            extendPath(firstPoint);
        }
        Vector3 lastPoint = pathPoints[pathPoints.Count - 1].transform.position;
        Vector3 AB = newPos - lastPoint;

        // Points are laid at fixed spacing up to the target. With a spacing of 0.5 and a distance
        // of 1.7, points land at 0.5, 1.0 and 1.5, and the leftover 0.2 is covered by the next
        // drag. Because the loop test is strict, a distance of exactly 1.5 gives only 0.5 and 1.0.
        if (AB.magnitude > GameConstants.DIST_BETWEEN_ROOT_TRACE_POINTS) {//pretracing path

            Vector3 incrementalAB = GameConstants.DIST_BETWEEN_ROOT_TRACE_POINTS * Vector3.Normalize(AB);
            Vector3 pointCheck = lastPoint + incrementalAB;
            while (Vector3.Distance(pointCheck, lastPoint) < AB.magnitude) {

                // Shouldn't happen, but sometimes GrowToPoint will exceed actual world limit
                if (!RootsResourceManager.TryPreviewPath(GameConstants.DIST_BETWEEN_ROOT_TRACE_POINTS)) {
                    // When the resource manager refuses, planning stops for this call and the tip
                    // particles are hidden.
                    RootsRootSystem.SetAllRootTipParticlesShown(false);
                    break;
                }

                pathDistanceDrawn += GameConstants.DIST_BETWEEN_ROOT_TRACE_POINTS;
                extendPath(pointCheck);
                pointCheck += incrementalAB;
            }
        }
    }

    /// <summary>
    /// Rock-smash points are oriented along the path. The previous point is re-aimed from the point
    /// before it toward the new one, which smooths corners; the second point in a path uses its own
    /// delta instead.
    /// </summary>
    private void extendPath(Vector3 newPos) {
        GameObject point;

        // Show rock smash indicator instead of regular path.
        if (RootsResourceManager.BreakRocksCountDown > 0) {
            point = Instantiate(RootsRootSystem.RockSmashPointPrefab);
            point.GetComponent<SpriteRenderer>().color = RootsRootSystem.RockSmashPathColor;
            if (pathPoints.Count > 0) {
                point.transform.eulerAngles = GameUtilities.EulersFromVect3(newPos - pathPoints[pathPoints.Count - 1].transform.position);
                if (pathPoints.Count == 1) {
                    pathPoints[pathPoints.Count - 1].transform.eulerAngles = GameUtilities.EulersFromVect3(newPos - pathPoints[pathPoints.Count - 1].transform.position);
                } else {
                    pathPoints[pathPoints.Count - 1].transform.eulerAngles = GameUtilities.EulersFromVect3(newPos - pathPoints[pathPoints.Count - 2].transform.position);
                }
            }
        } else {
            point = Instantiate(RootsRootSystem.PointPrefab);
        // Reset to normal color to use the green regular prefab.
            point.GetComponent<SpriteRenderer>().color = Color.white;
        }

        point.transform.position = newPos;
        point.transform.parent = tracePath.transform;
        pathPoints.Add(point);

        // The handle follows the newest point so the next drag starts at the end of the path.
        MoveRootHandle(newPos);
    }

    /// <summary>
    /// The collider offset is local, so the world delta is rotated by the angle from the tip's up
    /// to world up. For a tip facing right (angle 90), a target one unit to the right gives the
    /// offset (0, 1), which is local up.
    /// </summary>
    public void MoveRootHandle(Vector3 pos) {

        Vector2 difference = pos - transform.position;
        float theta = Vector2.SignedAngle(transform.up, Vector2.up);

        difference = Quaternion.Euler(0, 0, theta) * difference;
        rootHandle.offset = difference;
    }

    /// <summary>
    /// Lookup is by exact vector equality; if no match is found, the split falls back to index 0.
    /// The split point stays in both halves: with 10 points split at index 4, the returned array
    /// holds indices 4 to 9 and this line keeps indices 0 to 4.
    /// </summary>
    public Vector3[] SplitRootAtPosition(Vector3 splitPos) {
        splitPos.z = GameConstants.COLLIDER_Z_POSITION;
        Vector3[] pointsArray = new Vector3[lr.positionCount];
        lr.GetPositions(pointsArray);
        int splitIndex = System.Array.IndexOf(pointsArray, splitPos);
        if (splitIndex < 0) {
            splitIndex = 0;
            Debug.Log("ERROR: Could not find split point <" + splitPos.x + ", " + splitPos.y + ", " + splitPos.z + ">");
        }

        // Split the points array into new array starting at the split position.
        int newArrayLength = lr.positionCount - splitIndex;
        Vector3[] splitArray = new Vector3[newArrayLength];
        System.Array.Copy(pointsArray, splitIndex, splitArray, 0, newArrayLength);

        // Set the line renderer for this root to end at this spot (equivalent to resizing it, right?).
        lr.positionCount = splitIndex + 1;

        return splitArray;
    }

    /// <summary>
    /// Returns the points strictly before the match, so the match itself is excluded; if no match
    /// is found, an empty array is returned.
    /// </summary>
    public Vector3[] GetRootPointsBefore(Vector3 point) {
        point.z = GameConstants.COLLIDER_Z_POSITION;
        Vector3[] pointsArray = new Vector3[lr.positionCount];
        lr.GetPositions(pointsArray);
        int endIndex = System.Array.IndexOf(pointsArray, point);
        if (endIndex < 0) {
            endIndex = 0;
            Debug.Log("ERROR: Could not find root point <" + point.x + ", " + point.y + ", " + point.z + ">");
        }

        Vector3[] newArray = new Vector3[endIndex];
        System.Array.Copy(pointsArray, newArray, endIndex);
        return newArray;
    }

    public Vector3[] GetRootPoints() {
        Vector3[] pointsArray = new Vector3[lr.positionCount];
        lr.GetPositions(pointsArray);
        return pointsArray;
    }

    public void SetRootPoints(Vector3[] points) {
        lr.positionCount = points.Length;
        lr.SetPositions(points);
    }

    /// <summary>
    /// The raw last segment, not normalized; lines with fewer than two points default to down.
    /// </summary>
    public Vector3 GetLastDirection() {
        if (lr.positionCount < 2) {
            return Vector3.down;
        }
        Vector3 end = lr.GetPosition(lr.positionCount - 1);
        Vector3 secondToLast = lr.GetPosition(lr.positionCount - 2);
        return end - secondToLast;
    }

    public void UpdateGrowthDirection(Vector3 dir) {
        transform.localRotation = Quaternion.LookRotation(Vector3.forward, dir);
        Direction = -1.0f * (transform.rotation * Direction);
    }

    /// <summary>
    /// Colliders are placed at z 0 at the rounded tip position and are tied to this root through
    /// SetRoot.
    /// </summary>
    private void spawnCollider() {
        Vector3 newPos = new Vector3(transform.position.x, transform.position.y, 0);
        RootCollider col = Instantiate(ColliderPrefab, newPos.RoundVec(), Quaternion.identity).GetComponent<RootCollider>();
        col.SetRoot(this);
        thisRootsColliders.Add(col);
        col.transform.SetParent(rootColliders);
    }

    public void DeleteColliders() {
        foreach (RootCollider col in thisRootsColliders) {
            Destroy(col.gameObject);
        }
        thisRootsColliders.Clear();
    }

    /// <summary>
    /// A planned path moves to the heir together with its speed and charged distance, and the
    /// growing registration switches from this root to the heir. Colliders from colAtSplit to the
    /// end are reassigned: with 8 colliders split at index 5, colliders 5 to 7 move and 5 stay.
    /// </summary>
    public void TransferData(RootPath heir, RootCollider colAtSplit) {
        if (pathPoints.Count > 0) {
            foreach (GameObject particle in pathPoints) {
                heir.pathPoints.Add(particle);
            }
            pathPoints.Clear();
            heir.speed = speed;
            heir.pathDistanceDrawn = pathDistanceDrawn;
            pathDistanceDrawn = 0;
            RootsRootSystem.RegisterRootGrowthFinished(this);
            RootsRootSystem.RegisterGrowingRoot(heir);
        }

        int colAtSplitIndex = thisRootsColliders.IndexOf(colAtSplit);
        for (int i = colAtSplitIndex; i < thisRootsColliders.Count; i++) {
            thisRootsColliders[i].SetRoot(heir);
            heir.AddColliderToThisRoot(thisRootsColliders[i]);
        }
        thisRootsColliders.RemoveRange(colAtSplitIndex, thisRootsColliders.Count - colAtSplitIndex);

        // Resources move last, after the heir has its colliders.
        RootsResourceManager.TransferResources(this, heir);
    }

    public void AddColliderToThisRoot(RootCollider col) {
        thisRootsColliders.Add(col);
    }

    public void SetEndColor(Color col) {
        lr.endColor = col;
    }

    /// <summary>
    /// Removes line points that deviate less than 0.1 units from the simplified line, so later
    /// lookups by exact position only find points that survive.
    /// </summary>
    public void OptimizeLineRenderer() {
        lr.Simplify(0.1f);
    }

    /// <summary>
    /// The spinning particle is replaced on each call and placed at the end of the planned path, or
    /// at the tip when there is none. It is parented to the tip, so it moves with it.
    /// </summary>
    public void SpawnRootTipParticle() {
        if (!rootTipParticleEnabled) {
            return;
        }
        if (ParticleSpin != null) {
            Destroy(ParticleSpin);
        }
        if (pathPoints.Count > 0) {
            ParticleSpin = Instantiate(RootsRootSystem.ParticleSpinPrefab, pathPoints[pathPoints.Count - 1].transform.position, transform.rotation, transform);
        }
        else {
            ParticleSpin = Instantiate(RootsRootSystem.ParticleSpinPrefab, transform.position, transform.rotation, transform);

        }
        ParticleSpin.tag = "Particle Spin";
    }

    /// <summary>
    /// Disabling only stops new particles from spawning; a particle that already exists stays.
    /// </summary>
    public void SetRootTipParticleEnabled(bool status) {
        rootTipParticleEnabled = status;
    }
}
