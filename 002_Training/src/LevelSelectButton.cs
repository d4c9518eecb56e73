using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One world in the level-select menu; it slides out when chosen and back when left.
/// </summary>
public class LevelSelectButton : MonoBehaviour
{
    public Transform CurrentMount;  //The desired destination of the World
    public Transform World; //The world the button generates
    public Animator treeAni;

    private Transform LastPos;
    public GameObject LevelBox;
    public string debug;
    private float transition = 1;       //This is used to push the Lerp toward the new destination, it sort of acts like a time variable
    public float SpeedFactor = 0.0001f;  //This just slows down the slerping, so that it isn't obscenely fast.
    public int level = 99;   //This is so the world knows what level it is, required for some data piling
    public MainMenuFlycam menuMaster;   //For sending stuff
    public int count;   //For debug mostly
    public float SplitMod = 2; // How far apart the stuff gets

    // This initially isolates the world from the parent, giving it a set parent,
    // Just the objects own indepent position.  Because of this it must be parented
    // As to keep on the same transform path.
    void Start()
    {
        World = transform.GetChild(0);
        // LastPos and CurrentMount are the World's own transform, so the lerp reads from the
        // object it moves.
        LastPos = World.transform;
        CurrentMount = World.transform;
        treeAni = World.GetChild(2).GetComponent<Animator>();
        menuMaster = GameObject.Find("MainMenuCameraGuide").GetComponent<MainMenuFlycam>();
        // Deferred 0.1 seconds so the save data is loaded before it is read.
        Invoke("UpdateAnimations", 0.1f); // Prevent null exception
    }
    public void UpdateAnimations ()
    {
        // Levels outside the saved array keep the default animations.
        if(level < SaveScript.AMD.Levels.Length)
        {
            LevelBox.transform.GetChild(0).GetChild(0).GetComponent<Animator>().SetInteger("goal", SaveScript.AMD.Levels[level]);
            // Integer division groups levels in threes: levels 0 to 2 give tree 0 and 3 to 5 give
            // tree 1.
            treeAni.SetInteger("tree", level / 3);
            treeAni.SetInteger("goal", SaveScript.AMD.Levels[level]);
        }

        // Levels up to HighestCompletedLevel are unlocked; only lower ones are complete, so the
        // highest one is unlocked but not done.
        if (level < SaveScript.AMD.HighestCompletedLevel +1)
        {
            World.GetComponent<Animator>().SetBool("unlocked", true);
            if (level < SaveScript.AMD.HighestCompletedLevel)
            {
                World.GetComponent<Animator>().SetBool("complete", true);
            } else
                World.GetComponent<Animator>().SetBool("complete", false);

        }
        else
        {
            World.GetComponent<Animator>().SetBool("unlocked", false);
            World.GetComponent<Animator>().SetBool("complete", false);
        }
    }

    // This just sets the numbers in each levelBox for the goals.
    public void SetLevelBoxNumbers()
    {
        Transform coins = LevelBox.transform.GetChild(0).GetChild(1);
        for (int i = 0; i < 3; i++)
        {
            Text numBox = coins.GetChild(i).GetChild(1).GetComponent<Text>();
            // Assumes level is a valid row of LEVEL_GROWTH_TARGETS; the default of 99 must be set
            // in the Inspector.
            numBox.text = GameConstants.LEVEL_GROWTH_TARGETS[level,i].ToString();
        }
    }

    // This is the slerping control.
    void Update()
    {
        //It basically Lerps the world closer and closer to the next itterated level.
        // The Slerp is for rotation
        if(transition < 1)
        {
            // Since LastPos is the World itself, each frame moves a fraction of what is left.
            // Example: at 0.0001 per frame, reaching 1 takes 10,000 frames.
            World.transform.position = Vector3.Lerp(LastPos.position, CurrentMount.position, transition);
            World.transform.rotation = Quaternion.Slerp(LastPos.rotation, CurrentMount.rotation, transition);
            transition += SpeedFactor; //Increments to 1;
        }
            
    }

    /// <summary>
    /// When the user highlights the level this method is called
    /// The box becomes visible and round object is no further away from
    /// Where it will appear on the next level
    /// </summary>
    public void Select()
    {
        Debug.Log("select");
        Vector3 newPos;
        // level % 3 picks one of three offset directions so neighbouring worlds spread in
        // different ways.
        switch (level%3)    // Switches between 3 different positions for each level 
        {
            case 1:
                newPos = World.transform.position + SplitMod*new Vector3(1, 1);
                break;
            case 2:
                newPos = World.transform.position + SplitMod*new Vector3(0, -1);
                break;
            default:
                newPos = World.transform.position + SplitMod*new Vector3(-1, 1);
                break;
        }
        LevelBox.SetActive(true);
        // Writes to the World's own transform, which the Update lerp then leaves at this place.
        CurrentMount.position = newPos;
        transition = 0f;
        AudioPlayer.instance.PlaySFX(AudioPlayer.MenuSFX.OpenWorldSegment);
        // Refreshes the medal and unlock state in case saved progress changed.
        UpdateAnimations();
    }

    /// <summary>
    /// The reverse of Select, where the box goes away and the globe pulsates.
    /// </summary>
    public void Deselect()
    {
        LevelBox.SetActive(false);
        Vector3 newPos;   // Its that same switching position on each level
        // Each offset is the opposite of the one in Select, so a Select and Deselect together move
        // by zero.
        switch (level % 3)
        {
            case 1:
                newPos = World.transform.position + SplitMod*new Vector3(-1, -1);
                break;
            case 2:
                newPos = World.transform.position + SplitMod * new Vector3(0, 1);
                break;
            default:
                newPos = World.transform.position + SplitMod*new Vector3(1, -1);
                break;
        }
        CurrentMount.position = newPos;
        transition = 0f;
        AudioPlayer.instance.PlaySFX(AudioPlayer.MenuSFX.CloseWorldSegment);

    }

    /// <summary>
    /// This sends the level number to the master, which will be used to launch the level
    /// as well as send the relevent data to the UI.
    /// </summary>
    public void SendLevel()
    {
        Debug.Log(this.gameObject.name);
        menuMaster.SetHover(this.gameObject, level);
    }

    /// <summary>
    /// Send the world to the master that it belongs to.
    /// </summary>
    public void SendWorld()
    {
        menuMaster.SelectWorld(this.gameObject);
    }

    /// <summary>
    /// this acts like a quasi-keypress, allowing the master to load the level, when the button is pressed.
    /// </summary>
    public void InvokePlay()
    {
        // Checks for StatsButton by name but then clicks child 1, so child 1 must be that button.
        if (LevelBox.transform.Find("StatsButton") != null)
        {
            LevelBox.transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
        }
    }
}
