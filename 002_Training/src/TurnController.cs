/*
 * Runs the world phase of each turn. The play button starts the phase and fires StartWorldPhase.
 * Growing enemies, moving objects and the root system then report back as they finish. Once no
 * growing enemy remains, every registered mover has finished and the roots are done, EndWorldPhase
 * fires and the turn number goes up. WorldPhase is static, so all instances share it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TurnController : MonoBehaviour
{
    public UnityEvent StartWorldPhase;
    public UnityEvent EndWorldPhase;
    public static bool WorldPhase { get; private set; }
    public int TurnNumber { get; private set; }
    public int ID;
    
    /// <summary>
    /// Growing enemies are removed as they finish, while movers stay registered and are counted
    /// against finishedMovingObjects.
    /// </summary>
    private List<Enemy> growingEnemies;
    private List<MovingObject> movingObjects;
    private List<MovingObject> finishedMovingObjects;

    public bool rootsHaveFinished;

    private ResourceManager resourceManager;
    private RootSystem rootSystem;
    private ButtonGauge buttonGauge;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.D))
        {
            Debug.Log("Break");
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        growingEnemies = new List<Enemy>();
        movingObjects = new List<MovingObject>();
        finishedMovingObjects = new List<MovingObject>();

        resourceManager = this.GetComponent<ResourceManager>();
        rootSystem = this.GetComponent<RootSystem>();

        buttonGauge = FindObjectOfType<ButtonGauge>();

        Button PlayButton = GameUtilities.GetPlayButton();
        // Clicks that arrive during a phase are ignored by the WorldPhase check in the handler.
        PlayButton.onClick.AddListener(startWorldPhase);

        TurnNumber = 0;       
    }

    private void startWorldPhase()
    {
        if (WorldPhase)
        {
            return;
        }

        WorldPhase = true;
        // Clearing the finished list makes every registered mover report again in the new phase.
        finishedMovingObjects.Clear();
        this.StartWorldPhase.Invoke();
    }

    public void RegisterMovingEnemy(MovingObject mover)
    {
        // Registrations that arrive before Start has built the list are dropped without notice.
        if (movingObjects != null)
        {
            movingObjects.Add(mover);
        }
    }

    public void RegisterEnemyDoneMoving(MovingObject mover)
    {
        if (!this.movingObjects.Contains(mover))
        {
            Debug.Log("ERROR: moving object hadn't been registered");
        }
        else
        {
            // Adds without checking for duplicates; the end test compares only the two counts.
            this.finishedMovingObjects.Add(mover);
        }

        this.tryEndWorldPhase();
    }

    public void RegisterGrowingEnemy(Enemy enemy)
    {
        this.growingEnemies.Add(enemy);
    }

    /// <summary>
    /// Shares its name with the mover overload, but this one removes the enemy from the growing
    /// list.
    /// </summary>
    public void RegisterEnemyDoneMoving(Enemy enemy)
    {
        if (!this.growingEnemies.Contains(enemy))
        {
            Debug.Log("ERROR: growing enemy hadn't been registered");
        }
        else
        {
            this.growingEnemies.Remove(enemy);
        }

        // An end check runs even after a report from an enemy that was never registered.
        this.tryEndWorldPhase();
    }

    public void RegisterRootGrowthOver()
    {
        this.rootsHaveFinished = true;
        this.tryEndWorldPhase();
    }

    private void tryEndWorldPhase()
    {
        // Example: with two movers and only one finished, 2 does not equal 1, so the phase goes on
        // even when the roots are done.
        if (this.growingEnemies.Count == 0 &&
            this.movingObjects.Count == this.finishedMovingObjects.Count &&
            this.rootsHaveFinished)
        {
            // Listeners run while WorldPhase is still true; the flag, the roots flag and the turn
            // number change only after they return.
            this.EndWorldPhase.Invoke();
            WorldPhase = false;
            this.rootsHaveFinished = false;
            this.TurnNumber++;
        }
    }
}
