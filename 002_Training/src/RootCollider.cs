/*
 * Turns presses on a root segment's collider into a branch planned from that point. With
 * HoldToBranch off, OnMouseDown plans the branch, OnMouseDrag reshapes it toward the pointer and
 * OnMouseUp finishes it. With HoldToBranch on, Update does the same each frame while IsDrawing is
 * set. Both routes share branchPath, create its delete button hidden and reveal it on release, and
 * do nothing while controls are locked or during the world phase.
 */
using UnityEngine;

public class RootCollider : MonoBehaviour
{

  private RootPath root;  // this collider's root path
  /// <summary>
  /// Set outside this class; Update draws only while it is true and clears it on release.
  /// </summary>
  public bool IsDrawing;
  private bool branching;
  private Vector3 clickedPoint;
  public RootPath branchPath;
  bool clicked;
  bool drawing;
  // for detecting a tap hold
  private float clickDelay = 0.25f; // how many seconds does a tap have to be held before it is considered held
  private float clickTime;
  private bool holding;
  private float holdDelay = 0.9f; // how many seconds does a hold have to be held before it is considered held
  private float holdTime;
  private Vector3 holdPoint;
  // Use this for initialization
  void Start()
  {
    branching = false;
    tag = "RootCollider";
  }

  /*
   * sets a roots root to r
   */
  public void SetRoot(RootPath r) {
    root = r;
  }

  /*
   * returns this collider's root path r
   */
  public RootPath getRoot() {
    return root;
  }

  void OnMouseDown()
  {
    if (GameUtilities.GameControlsLocked || root.RootsRootSystem.HoldToBranch || TurnController.WorldPhase || Input.touchCount > 1) //locks all draws while paused
    {
      return;
    }

    // Camera controls are turned off before the single-collider check can return, and OnMouseUp
    // turns them back on.
    Camera.main.GetComponent<CameraController>().cameraControls = false;

    // No branch is planned while RootColliders_auto_gen holds exactly one child.
    if (root.RootsRootSystem.transform.Find("RootColliders_auto_gen").childCount == 1) return;

    holding = true;
    holdTime = Time.time;
    holdPoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));

    clicked = false;
    clickedPoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
    // create branch
    branchPath = root.RootsRootSystem.PlanBranch(root, clickedPoint - transform.position, GameUtilities.RoundVec(transform.position), this);

    // PlanBranch may return null, leaving drag and release nothing to act on. The direction passed
    // runs from this collider to the touch point.
    if (branchPath == null) return;
    drawing = true;
    branchPath.HasPlannedBranch = true;
    // Any delete button from an earlier plan is destroyed and replaced by a fresh one at double
    // scale, linked back to this branch and hidden until release.
    Destroy(branchPath.deletePathButton);
    branchPath.deletePathButton = Instantiate(branchPath.RootsRootSystem.RedXPrefab);
    branchPath.deletePathButton.transform.localScale *= 2;
    branchPath.RootsRootSystem.Vibrate.VibrateiOS();

    branchPath.deletePathButton.transform.parent = GameObject.Find("DeleteButtons").transform;

    branchPath.deletePathButton.GetComponent<DeleteSinglePath>().thisRootPath = branchPath;
    branchPath.deletePathButton.SetActive(false);
  }

  void OnMouseDrag()
  {
    if (GameUtilities.GameControlsLocked || root.RootsRootSystem.HoldToBranch || TurnController.WorldPhase || root.RootsRootSystem.transform.Find("RootColliders_auto_gen").childCount == 1 || branchPath == null)   //locks all draws while paused
    {
      return;
    }

    clicked = false;
    
    clickedPoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
    // The path is recalculated toward the pointer on each drag event, and the delete button
    // follows it.
    branchPath.CalculatePath(clickedPoint);
    if (branchPath.deletePathButton != null)
    {
        branchPath.deletePathButton.transform.position = deleteButtonPosition();
    }
  }

  void OnMouseUp()
  {
    // This guard skips the touch-count and collider-count checks, so a release still restores
    // camera controls after an early return in OnMouseDown.
    if (GameUtilities.GameControlsLocked || root.RootsRootSystem.HoldToBranch || TurnController.WorldPhase) //locks all draws while paused
    {
      return;
    }
    Camera.main.GetComponent<CameraController>().cameraControls = true;
    holding = false;

    if (branchPath == null)
    {
      return;
    }
    // Releasing shows the delete button and replaces the spin particle at the path's last point.
    branchPath.deletePathButton.SetActive(true);
    if (branchPath.pathPoints.Count > 0)
    {
      Destroy(branchPath.ParticleSpin);
      branchPath.ParticleSpin = Instantiate(branchPath.RootsRootSystem.ParticleSpinPrefab, branchPath.pathPoints[branchPath.pathPoints.Count - 1].transform.position, transform.rotation, branchPath.transform);
      branchPath.ParticleSpin.tag = "Particle Spin";
    }
    branchPath.SpawnTrajectoryControl();
  }

  // The delete button is placed a quarter of the way along the trace path's children, or just in
  // front of the branch's start while a rock keeps the trace empty.
  Vector3 deleteButtonPosition()
  {
    Transform trace = branchPath.tracePath.transform;
    return trace.childCount > 0 ? trace.GetChild(trace.childCount / 4).position : branchPath.transform.position + new Vector3(0, 0, -.01f);
  }

  // Update is called once per frame
  void Update()
  {
    if (GameUtilities.GameControlsLocked || TurnController.WorldPhase || Input.touchCount > 1) //locks all draws while paused
    {
      return;
    }
    // Hold mode: while the button is held, a branch is planned only while branchPath is null, and
    // after that it is recalculated every frame; release finishes it.
    if (IsDrawing && root.RootsRootSystem.HoldToBranch)
    {
      if (Input.GetMouseButtonUp(0))
      {
        Camera.main.GetComponent<CameraController>().cameraControls = true;
        IsDrawing = false;

        if (branchPath == null)
        {
          return;
        }
        branchPath.deletePathButton.SetActive(true);
        if (branchPath.pathPoints.Count > 0)
        {
          branchPath.SpawnRootTipParticle();
        }
        branchPath.SpawnTrajectoryControl();
      }
      if (branchPath != null)
      {
        clicked = false;
        clickedPoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
        branchPath.CalculatePath(clickedPoint);
        if (branchPath.deletePathButton != null)
        {
            branchPath.deletePathButton.transform.position = deleteButtonPosition();
        }
        // The spin particle is removed once the path has more than one point, while the button is
        // still held.
        if (branchPath.pathPoints.Count > 1 && !Input.GetMouseButtonUp(0))
        {
          Destroy(branchPath.ParticleSpin);
        }
      }
      else
      {
        clickedPoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
        // Same planning as OnMouseDown, except that a root tip particle is spawned straight away
        // instead of waiting for release.
        branchPath = root.RootsRootSystem.PlanBranch(root, clickedPoint - transform.position, GameUtilities.RoundVec(transform.position), this);
        if (branchPath == null)
        {
          return;
        }
        branchPath.HasPlannedBranch = true;
        Destroy(branchPath.deletePathButton);
        branchPath.deletePathButton = Instantiate(branchPath.RootsRootSystem.RedXPrefab);
        branchPath.deletePathButton.transform.localScale *= 2;
        branchPath.deletePathButton.transform.parent = GameObject.Find("DeleteButtons").transform;

        branchPath.deletePathButton.GetComponent<DeleteSinglePath>().thisRootPath = branchPath;
        branchPath.deletePathButton.SetActive(false);

        clickedPoint.z = GameConstants.COLLIDER_Z_POSITION;
        branchPath.SpawnRootTipParticle();
        branchPath.RootsRootSystem.Vibrate.VibrateiOS();
      }
    }
  }
}
