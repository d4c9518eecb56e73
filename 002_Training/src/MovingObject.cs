/*
 * Moves an object along the point list of a DrawEnemyPath, either a few points per turn or in one
 * run to the end. SetPath places it at the point given by StartProgressPercentage and faces it
 * toward the next point. When TurnBased, Start subscribes TriggerTurnBasedMovement to the
 * TurnController's StartWorldPhase event and registers the object as moving if the tree system is
 * active. The movement coroutine then advances up to StepsPerTurn points, turns around at either
 * path end, appends its positions to a LineRenderer tunnel and reports RegisterEnemyDoneMoving.
 * Path points within the next turn's reach are black and the rest faint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MovingObject : MonoBehaviour
{
    /// <summary>
    /// World units per frame passed to MoveTowards, not per second, so speed follows the frame
    /// rate.
    /// </summary>
    public float                TravelSpeed                 = .02f;
    /// <summary>
    /// Path points to reach per turn. Start replaces it with the point count when not turn based.
    /// </summary>
    public int                  StepsPerTurn                = 5;

    public bool                 TurnBased                   = true;
    public bool                 LeavesTunnel                = true;

    public GameObject           Path;
    public bool                 TraverseBackwards;
    protected Button            playButton;

    [Tooltip("How far along the path the enemy should start (decimal representation")]
    public float                StartProgressPercentage;

    /// <summary>
    /// Index of the point currently being moved toward.
    /// </summary>
    private int                 pointIndex;
    private int                 stepsThisTurn               = 0;
    /// <summary>
    /// Current direction. It starts as TraverseBackwards and flips at each path end.
    /// </summary>
    private bool                backwards                   = false;

    private TurnController      turnController;

    private bool                pathGoesLeftToRight         = false;
    private List<GameObject>    pathPoints;

    private GameObject          pointPrefab;
    private LineRenderer        lr;
    private bool                expandingTunnel             = false;
    private GameObject          treeSystem;

    /// <summary>
    /// Starting point index, compared after a turnaround to stop the tunnel on two-way paths.
    /// </summary>
    private int                 startIndex;

    private void Start()
    {
        backwards = TraverseBackwards;
        SetPath(Path);

        if(backwards)
        {
            // Mirrors the x scale so the object faces the other way when starting backwards.
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }

        if (LeavesTunnel)
        {
            lr = GetComponent<LineRenderer>();
            expandingTunnel = true;
        }

        if (TurnBased)
        {
            // SetPath has already run, so pathPoints and pointIndex are ready for
            // showRemainingSteps.
            resetMove();

            treeSystem = transform.parent.parent.parent.GetChild(0).gameObject;
            pointPrefab = transform.parent.parent.parent.GetChild(0).GetComponent<RootSystem>().PointPrefab;

            turnController = transform.parent.parent.parent.GetChild(0).GetComponent<TurnController>();
            turnController.StartWorldPhase.AddListener(TriggerTurnBasedMovement);

            if (treeSystem.activeInHierarchy)
            {
                turnController.RegisterMovingEnemy(this);
            }
        }
        else
        {
            // Such objects only move through TriggerSingleMovement, because
            // TriggerTurnBasedMovement returns early for them.
            StepsPerTurn = pathPoints.Count; // Override non-turn based movement, send it to the end of the path
        }
    }

    public void SetPath(GameObject path)
    {
        Path = path;
        pathPoints = path.GetComponent<DrawEnemyPath>().PathPoints;
        pathGoesLeftToRight = path.GetComponent<DrawEnemyPath>().PathGoesLeftToRight;

        // For example, 0.5 of 10 points gives index 5, or 10 - 1 - 5 = 4 when traversing
        // backwards. A fraction of 1 starts one point short of the end, as setRotation looks one
        // point ahead.
        int startingIndex = Math.Min((int)(StartProgressPercentage * pathPoints.Count), pathPoints.Count - 2);

        pointIndex = TraverseBackwards ? pathPoints.Count - 1 - startingIndex : startingIndex;
        startIndex = pointIndex;

        transform.position = pathPoints[pointIndex].transform.position;

        setRotation();
    }

    private void TriggerTurnBasedMovement()
    {
        if (!TurnBased || !treeSystem.activeInHierarchy || pathPoints.Count <= 0)
        {
            return;
        }

        // Called for every world phase through the StartWorldPhase listener added in Start.
        StartCoroutine(movement(null, null));
    }

    public void TriggerSingleMovement(Action<GameObject> callback, GameObject arg)
    {
        if (pathPoints.Count <= 0)
        {
            return;
        }

        // The callback receives arg after the run ends; a turn-based object is also reset and
        // reported done first.
        StartCoroutine(movement(callback, arg));
    }

    private void setRotation()
    {
        // Rotate object
        int directionMultiplier = backwards ? -1 : 1;
        // Looks one point ahead in the travel direction, so pointIndex plus or minus one must be a
        // valid index. The start clamp and the index shift on turnaround keep it so.
        transform.right = pathPoints[pointIndex + directionMultiplier].transform.position - transform.position;

        // Reverses the right axis when moving forward on a right-to-left path or backward on a
        // left-to-right path.
        if ((backwards && pathGoesLeftToRight) ||
            (!backwards && !pathGoesLeftToRight))
        {
            transform.right = transform.right * -1;
        }
    }

    /// <summary>
    /// Moves enemy along its given path over player's turn.
    /// </summary>
    private IEnumerator movement(Action<GameObject> callback = null, GameObject callbackParam = null)
    {
        while (stepsThisTurn < StepsPerTurn)
        {
            // WaitForEndOfFrame ignores timeScale, so a pause is polled every frame without moving
            // or counting steps.
            if (Time.timeScale == 0)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            transform.position = Vector3.MoveTowards(transform.position, pathPoints[pointIndex].transform.position, TravelSpeed);
            setRotation();

            // Right after SetPath the object already sits on pointIndex, so that point counts as a
            // step on the first frame.
            if (Vector2.Distance(transform.position, pathPoints[pointIndex].transform.position) < .001f)
            {
                stepsThisTurn++;
                colorPointInactive(pointIndex);

                pointIndex = backwards ? pointIndex - 1 : pointIndex + 1;

                // With 10 points moving forward, reaching point 8 sets pointIndex to 9, the last
                // index. The turnaround then sets it back to 8 and ends the turn, so the object
                // turns at the point before each end.
                if ((pointIndex == 0 && backwards) || (pointIndex == pathPoints.Count - 1 && !backwards))
                {
                    if (!TurnBased)
                    {
                        // A run that is not turn based stops at the end without turning around.
                        break;
                    }

                    backwards = !backwards;
                    transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);

                    pointIndex = backwards ? pointIndex - 1 : pointIndex + 1;
                    // Reaching an end finishes the turn even if steps remain.
                    stepsThisTurn = StepsPerTurn; // End movement this turn

                    if (StartProgressPercentage == 0 || StartProgressPercentage == 1)
                    {
                        expandingTunnel = false; // Stop leaving tunnel if it's a one-way path
                    }
                    else if ((TraverseBackwards && backwards) || (!TraverseBackwards && !backwards)) // If it's a two-way path
                    {
                        if(pointIndex == startIndex)
                        {
                            expandingTunnel = false; // Stop leaving tunnel when path is done
                        }
                    }
                }
            }

            if (expandingTunnel)
            {
                // One tunnel vertex is added per frame of movement, including the frame a point is
                // reached.
                expandTunnel();
            }

            yield return new WaitForEndOfFrame();
        }

        // Resetting here also redraws the reachable points from the new position before the
        // TurnController is told movement ended.
        if (TurnBased)
        {
            resetMove();
            turnController.RegisterEnemyDoneMoving(this);
        }

        if(callback != null)
        {
            callback(callbackParam);
        }
    }

    private void expandTunnel()
    {
        if (LeavesTunnel)
        {
            lr.positionCount++;
            Vector3 newPoint = transform.position;
            newPoint.z += .001f; // Make sure it's behind
            lr.SetPosition(lr.positionCount - 1, newPoint);
        }
    }

    private void resetMove()
    {
        stepsThisTurn = 0;
        showRemainingSteps();
    }

    /// <summary>
    /// Colors the points in the path between the head of the trunk and the possible end of the mole's movement,
    /// to visualize available steps.
    /// </summary>
    private void showRemainingSteps()
    {
        for (int i = 0; i < pathPoints.Count; i++)
        {
            // Both ends are inclusive. With pointIndex 3, StepsPerTurn 5 and no steps taken,
            // points 3 to 8 turn black, and indices past the list are simply never visited.
            if (!backwards && i >= pointIndex && i <= pointIndex + (StepsPerTurn - stepsThisTurn))
            {
                colorPointActive(i);
            }
            else if (backwards && i <= pointIndex && i >= pointIndex - (StepsPerTurn - stepsThisTurn))
            {
                colorPointActive(i);
            }
            else
            {
                colorPointInactive(i);
            }
        }
    }

    private void colorPointActive(int index)
    {
        pathPoints[index].GetComponent<SpriteRenderer>().color = Color.black;
    }

    private void colorPointInactive(int index)
    {
        // Black at 20% opacity marks points out of reach or already passed.
        Color offGrey = new Color(0, 0, 0, .2f);
        pathPoints[index].GetComponent<SpriteRenderer>().color = offGrey;
    }
}
