/*
 * Keeps a list of every root segment and a child-to-parent map, and drives one growth pass per
 * turn. Awake makes the first root, and Start subscribes handleStartWorldPhase to the turn
 * controller. When the world phase starts, that handler confirms each planned branch, switches on
 * the roots that will grow and sets growthPhase. Update then calls GrowRoot on those roots each
 * frame while any root is registered as growing. Once none is and a physics step has run since,
 * endGrowth switches them off, removes the roots flagged meanwhile and reports back to the turn
 * controller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The tree's roots: makes the first root tip, grows every tip during a turn, plans, cancels and
/// confirms branches, and removes roots that enemies flag.
/// </summary>
public class RootSystem : MonoBehaviour
{
    /// <summary>
    /// A branch drawn while planning: the new root exists at once, but splitting the segment it
    /// leaves happens only in confirmBranch at the next world phase.
    /// </summary>
    public class UnconfirmedBranch
    {
        public RootPath NewRootBranch;
        public Vector3 SplitPos;
        public RootCollider SplitCollider;  // its root now is the segment to split
    }

    public GameObject RootPrefab;
    public GameObject PointPrefab;
    public GameObject RockSmashPointPrefab;
    public GameObject RedXPrefab;
    public GameObject TrajectoryArrowPrefab;
    public GameObject ParticleSpinPrefab;
    public Color RockSmashPathColor;
    public VibrateDevice Vibrate;
    /// <summary>
    /// When false, only roots that called RegisterGrowingRoot since the last pass are switched on
    /// in handleStartWorldPhase; when true, every unfrozen root is.
    /// </summary>
    public bool PassiveGrowthOn = true;
    public bool HoldToBranch;
    public bool DrawingFromRootTip;
    /// <summary>
    /// Set by RegisterGrowingRoot and cleared by endGrowth, so it tells whether any root registered
    /// to grow during this turn.
    /// </summary>
    public bool HasDrawn;
    public UnityEvent ClearEvent;

    private ResourceManager resourceManager;
    private TurnController turnController;
    /// <summary>
    /// Every segment newRoot made, frozen inner segments included, until CancelBranch or removeRoot
    /// takes it out.
    /// </summary>
    private List<RootPath> roots = new List<RootPath>();
    /// <summary>
    /// Roots that registered and have not yet reported finishing; Update keeps the pass running
    /// while this is non-empty.
    /// </summary>
    private List<RootPath> growingRoots = new List<RootPath>();
    /// <summary>
    /// Roots switched on for this pass: only these get GrowRoot calls in Update and are switched
    /// off again in endGrowth.
    /// </summary>
    private List<RootPath> grownThisTurn = new List<RootPath>();
    /// <summary>
    /// Roots flagged while growthPhase is true, held back until endGrowth so a pass never loses
    /// roots partway through.
    /// </summary>
    private List<RootPath> flaggedRoots = new List<RootPath>();
    /// <summary>
    /// Kept in planning order, so GetFirstPlannedBranch returns the oldest plan.
    /// </summary>
    private List<UnconfirmedBranch> plannedBranches = new List<UnconfirmedBranch>();
    /// <summary>
    /// Maps a root to the segment whose end it starts from; the first root has no entry, which ends
    /// the walk in GetAllParentPoints.
    /// </summary>
    private Dictionary<RootPath, RootPath> parents = new Dictionary<RootPath, RootPath>();
    /// <summary>
    /// True from a world-phase start until endGrowth; while it is set, FlagForRemoval defers
    /// removal.
    /// </summary>
    private bool growthPhase;
    private bool physicsStepped; // a physics step ran since the roots last grew, so their last contacts are in
    /// <summary>
    /// Last value given to SetAllRootTipParticlesShown, applied to each root newRoot makes
    /// afterwards.
    /// </summary>
    private bool tipParticlesShown = true;

    private void Awake()
    {
        new GameObject("RootColliders_auto_gen").transform.SetParent(transform);
        new GameObject("RootTraces_auto_gen").transform.SetParent(transform);
        resourceManager = GetComponent<ResourceManager>();

        // Made in Awake, so every script's Start finds the first root. RootPath.Start hands these
        // two to SetUpNewInstance.
        RootPath first = newRoot(transform.position, Vector3.down);
        first.RootsRootSystem = this;
        first.RootsResourceManager = resourceManager;
        first.SpawnRootTipParticle();
    }

    private void Start()
    {
        turnController = GetComponent<TurnController>();
        turnController.StartWorldPhase.AddListener(handleStartWorldPhase);
    }

    private void Update()
    {
        // A paused game has a deltaTime of 0, so it neither grows roots nor ends the pass.
        if (!growthPhase || Time.deltaTime == 0)
        {
            return;
        }
        if (growingRoots.Count > 0)
        {
            // A copy is iterated so the loop survives changes to grownThisTurn made during
            // GrowRoot; destroyed roots compare equal to null and are skipped.
            foreach (RootPath root in grownThisTurn.ToArray())
            {
                if (root != null)
                {
                    root.GrowRoot();
                }
            }
            // After any grow, the pass can end only once FixedUpdate has run again. Say every root
            // finishes in the Update of frame N: the flag is false, so the pass waits until a
            // physics step has processed the final contacts before endGrowth removes roots.
            physicsStepped = false;
        }
        if (growingRoots.Count == 0 && physicsStepped)
        {
            endGrowth();
        }
    }

    private void FixedUpdate()
    {
        physicsStepped = true;
    }

    public void RegisterGrowingRoot(RootPath root)
    {
        // Registering twice lists a root once; any registration marks this turn as drawn.
        if (!growingRoots.Contains(root))
        {
            growingRoots.Add(root);
        }
        HasDrawn = true;
    }

    public void RegisterRootGrowthFinished(RootPath root)
    {
        growingRoots.Remove(root);
    }

    private void handleStartWorldPhase()
    {
        // confirmBranch may cancel a plan, and CancelBranch removes it from plannedBranches, so a
        // copy is iterated.
        foreach (UnconfirmedBranch branch in plannedBranches.ToArray())
        {
            confirmBranch(branch);
        }
        plannedBranches.Clear();

        // Drops destroyed and frozen roots, so the Contains test below only counts roots that can
        // still grow.
        growingRoots.RemoveAll(r => r == null || r.IsFrozen);
        grownThisTurn.Clear();
        foreach (RootPath root in roots)
        {
            // With PassiveGrowthOn false and roots A (registered) and B (not), only A is switched
            // on and added to grownThisTurn.
            if (!root.IsFrozen && (PassiveGrowthOn || growingRoots.Contains(root)))
            {
                root.SetGrow(true);
                grownThisTurn.Add(root);
            }
        }
        // Growth runs from the next frame, after every other listener of the play press.
        growthPhase = true;
    }

    private void endGrowth()
    {
        // Cleared first, so a FlagForRemoval call from here on removes its root at once instead of
        // adding it to flaggedRoots.
        growthPhase = false;
        foreach (RootPath root in grownThisTurn)
        {
            if (root != null && !root.IsFrozen)
            {
                root.SetGrow(false);
            }
        }
        grownThisTurn.Clear();
        // Flagged roots go only now, together with every root that grows out of them.
        foreach (RootPath root in flaggedRoots.ToArray())
        {
            removeRoot(root);
        }
        flaggedRoots.Clear();
        HasDrawn = false;
        turnController.RegisterRootGrowthOver();
    }

    public RootPath PlanBranch(RootPath root, Vector3 direction, Vector3 splitPos, RootCollider collider)
    {
        // Returns null, with no root made, when the segment is frozen or TryBranch refuses; a
        // frozen root never calls TryBranch.
        if (root.IsFrozen || !resourceManager.TryBranch())
        {
            return null;
        }
        // Roots sit beside the tree system, so their heading is in its parent's frame.
        if (transform.parent != null)
        {
            direction = Quaternion.Inverse(transform.parent.rotation) * direction;
        }
        // Depth is dropped; a heading left with no x or y becomes zero, and the branch then points
        // down.
        direction.z = 0;
        RootPath branch = newRoot(splitPos, direction == Vector3.zero ? Vector3.down : direction);
        branch.SetUpNewInstance(this, resourceManager);
        // The root keeps its own plan, so callers can hand it to CancelBranch later.
        branch.PlannedBranch = new UnconfirmedBranch { NewRootBranch = branch, SplitPos = splitPos, SplitCollider = collider };
        plannedBranches.Add(branch.PlannedBranch);
        AudioPlayer.instance.PlaySFX(AudioPlayer.InGameSFX.MakeBranch);
        return branch;
    }

    public void CancelBranch(UnconfirmedBranch branch)
    {
        // Ignores null and plans already confirmed or cancelled, so ResetBranch runs at most once
        // for each successful TryBranch in PlanBranch.
        if (branch == null || !plannedBranches.Remove(branch))
        {
            return;
        }
        RootPath root = branch.NewRootBranch;
        root.ClearPath();
        roots.Remove(root);
        Destroy(root.gameObject);
        resourceManager.ResetBranch();
    }

    private void confirmBranch(UnconfirmedBranch branch)
    {
        // A collider that is gone, or has no root left, cancels the plan and hands the branch
        // back.
        RootPath old = branch.SplitCollider != null ? branch.SplitCollider.getRoot() : null;
        if (old == null)
        {
            CancelBranch(branch);
            return;
        }
        // Read before freezing: an old segment that was already frozen was an inner segment, so
        // its heir must not become a tip.
        bool wasTrunk = old.IsFrozen;
        RootPath heir = newRoot(old.transform.position, old.transform.localRotation * Vector3.up);
        heir.SetUpNewInstance(this, resourceManager);
        // The heir takes the points that SplitRootAtPosition returns for the split position, then
        // TransferData passes it data tied to the split collider.
        heir.SetRootPoints(old.SplitRootAtPosition(branch.SplitPos));
        old.TransferData(heir, branch.SplitCollider);

        // Roots growing from the old segment's end now grow from the heir's end.
        foreach (RootPath child in new List<RootPath>(parents.Keys))
        {
            if (parents[child] == old)
            {
                parents[child] = heir;
            }
        }
        // Example: root R with child C, split at P. R keeps its part, heir H continues it, C now
        // maps to H, and both H and the new branch map to R.
        parents[heir] = old;
        parents[branch.NewRootBranch] = old;

        // The old segment stops being a tip: frozen, and with its collider off so it cannot be hit
        // or split again.
        old.FreezeRoot(true);
        old.GrowRoot(); // a root that is not growing only drops its spin, arrow and delete button
        old.GetComponent<Collider2D>().enabled = false;
        if (wasTrunk)
        {
            heir.FreezeRoot(true);
            heir.GetComponent<Collider2D>().enabled = false;
        }
        // Clears the plan links, so the branch is an ordinary root from here on.
        branch.NewRootBranch.HasPlannedBranch = false;
        branch.NewRootBranch.PlannedBranch = null;
        branch.SplitCollider.branchPath = null;
    }

    private RootPath newRoot(Vector3 position, Vector3 localDirection)
    {
        // Roots are made as siblings of the root system under its parent, so localDirection is
        // read in that parent's frame.
        RootPath root = Instantiate(RootPrefab, position, Quaternion.identity, transform.parent).GetComponent<RootPath>();
        root.UpdateGrowthDirection(localDirection);
        root.SetRootTipParticleEnabled(tipParticlesShown);
        roots.Add(root);
        return root;
    }

    public RootPath GetFirstPlannedBranch()
    {
        return plannedBranches.Count > 0 ? plannedBranches[0].NewRootBranch : null;
    }

    public int GetNumRootTips()
    {
        // Unfrozen roots are the tips.
        return roots.FindAll(r => r != null && !r.IsFrozen).Count;
    }

    /// <summary>
    /// Builds the polyline from the first root to startPoint: the root's points before startPoint,
    /// then startPoint, with each ancestor's points put in front while walking parents; for
    /// example, a parent (0,0),(0,-1),(0,-2) and a child with (0,-2),(0,-3) before start (0,-3.5)
    /// give five points.
    /// </summary>
    public Vector3[] GetAllParentPoints(Vector3 startPoint, RootPath root)
    {
        List<Vector3> points = new List<Vector3>(root.GetRootPointsBefore(startPoint));
        points.Add(startPoint);
        RootPath parent;
        while (parents.TryGetValue(root, out parent) && parent != null)
        {
            // A parent's last point is its child's first.
            Vector3[] parentPoints = parent.GetRootPoints();
            points.InsertRange(0, new List<Vector3>(parentPoints).GetRange(0, parentPoints.Length - 1));
            root = parent;
        }
        return points.ToArray();
    }

    public void SetRootColor(RootPath root, Color color)
    {
        root.SetEndColor(color);
    }

    /// <summary>
    /// Stores the choice for future roots and applies it to current tips; frozen segments are
    /// skipped.
    /// </summary>
    public void SetAllRootTipParticlesShown(bool status)
    {
        tipParticlesShown = status;
        foreach (RootPath root in roots)
        {
            if (root == null || root.IsFrozen)
            {
                continue;
            }
            root.SetRootTipParticleEnabled(status);
            if (status)
            {
                root.SpawnRootTipParticle();
            }
            else if (root.ParticleSpin != null)
            {
                Destroy(root.ParticleSpin);
            }
        }
    }

    /// <summary>
    /// Freezing at once stops the root growing; removal itself follows immediately outside a pass,
    /// and inside one the root is listed once for endGrowth.
    /// </summary>
    public void FlagForRemoval(RootPath root)
    {
        root.FreezeRoot(true);
        if (!growthPhase)
        {
            removeRoot(root);
        }
        else if (!flaggedRoots.Contains(root))
        {
            flaggedRoots.Add(root);
        }
    }

    // Removes the root and every root that grows out of it, planned branches included.
    private void removeRoot(RootPath root)
    {
        // Recursive and repeated calls stop here, because a removed root is no longer in roots.
        if (!roots.Contains(root))
        {
            return;
        }
        foreach (UnconfirmedBranch branch in plannedBranches.ToArray())
        {
            // Plans whose collider is gone or hits this root are cancelled, returning their
            // branch.
            if (branch.SplitCollider == null || branch.SplitCollider.getRoot() == root)
            {
                CancelBranch(branch);
            }
        }
        // The keys are copied because the recursive calls remove entries from parents; ContainsKey
        // skips keys a deeper call already removed.
        foreach (RootPath child in new List<RootPath>(parents.Keys))
        {
            if (parents.ContainsKey(child) && parents[child] == root)
            {
                removeRoot(child);
            }
        }
        resourceManager.RemoveRootResources(root);
        root.DeleteColliders();
        Destroy(root.deletePathButton);
        growingRoots.Remove(root);
        grownThisTurn.Remove(root);
        parents.Remove(root);
        roots.Remove(root);
        Destroy(root.gameObject); // RootPath.OnDestroy deletes its trace
    }
}
