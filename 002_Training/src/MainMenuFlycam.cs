/*
 * Moves the main-menu camera between a starting mount and up to three world mounts, and wires each
 * world's three level buttons. Start numbers the levels and hooks up their buttons. If a world was
 * saved as last open, Start also jumps straight to it. Update eases the camera toward CurrentMount
 * each frame and turns arrow keys or vertical swipes into mount changes through SetMount. SetHover
 * keeps at most one level selected, and Playlevel loads that level while recording its world for
 * the next visit.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuFlycam : MonoBehaviour
{
    //Main Menu Camera controls

    public float SpeedFactor;
    public int WorldsCount;
    public Transform CurrentMount;
    public int CurrentMountNo;
    /// <summary>
    /// Holds this object's own Transform, not a copied position, so the Lerp in Update always
    /// starts from where the camera is now.
    /// </summary>
    private Transform LastPos;
    public float transition;

    //The array of each world
    Transform[] worldSelects;

    GameObject hoverButton;
    GameObject worldButton;
    public float SplitMod = 2;
    public float Cameratransition
    {
        get
        {
            return transition;
        }
    }

    Transform initialMount;
    bool touching;
    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = 120;
        CurrentMountNo = -1;
        initialMount = CurrentMount;

        // Fixed at 3 here, replacing any Inspector value; the loop also stops early if WorldSelect
        // has fewer children.
        WorldsCount = 3;
        worldSelects = new Transform[WorldsCount];
        int worldCount = GameObject.Find("WorldSelect").transform.childCount;

        for (int i = 0; (i < WorldsCount) && (i < worldCount); i++)
        {
            worldSelects[i] = GameObject.Find("WorldSelect").transform.GetChild(i);
            worldSelects[i].gameObject.name = "World:" + i;

            // Children 1 to 3 of each world are its level buttons, numbered i*3 to i*3+2, so world
            // 1 holds levels 3, 4 and 5; child 0 holds the world's mount used by SetMount.
            worldSelects[i].GetChild(1).gameObject.name = "Level:" + i * 3;
            GameObject level = worldSelects[i].GetChild(1).gameObject;
            LevelSelectButton lvlButton = level.GetComponent<LevelSelectButton>();
            // In each level button, the Button two levels under child 0 sends the level, and the
            // one under child 1 starts play.
            level.transform.GetChild(0).GetChild(0).GetComponent<Button>().onClick.AddListener(level.GetComponent<LevelSelectButton>().SendLevel);
            level.transform.GetChild(1).GetChild(1).GetComponent<Button>().onClick.AddListener(Playlevel);
            lvlButton.level = i * 3;
            lvlButton.SplitMod = SplitMod;
            lvlButton.SetLevelBoxNumbers();


            level = worldSelects[i].GetChild(2).gameObject;
            lvlButton = level.GetComponent<LevelSelectButton>();
            level.transform.GetChild(0).GetChild(0).GetComponent<Button>().onClick.AddListener(level.GetComponent<LevelSelectButton>().SendLevel);
            level.transform.GetChild(1).GetChild(1).GetComponent<Button>().onClick.AddListener(Playlevel);
            lvlButton.level = i * 3 + 1;
            level.gameObject.name = "Level:" + (i * 3 + 1);
            lvlButton.SplitMod = SplitMod;
            lvlButton.SetLevelBoxNumbers();

            level = worldSelects[i].GetChild(3).gameObject;
            lvlButton = level.GetComponent<LevelSelectButton>();
            level.transform.GetChild(0).GetChild(0).GetComponent<Button>().onClick.AddListener(level.GetComponent<LevelSelectButton>().SendLevel);
            level.transform.GetChild(1).GetChild(1).GetComponent<Button>().onClick.AddListener(Playlevel);
            lvlButton.level = i * 3 + 2;
            level.gameObject.name = "Level:" + (i * 3 + 2);
            lvlButton.SplitMod = SplitMod;
            lvlButton.SetLevelBoxNumbers();
        }
        LastPos = transform;
        
        
        // LastMenuOpen stores the world number plus one, as written by Playlevel, so 0 keeps the
        // initial mount and a stored 3 moves to world 2; transition is set to 1 after SetMount has
        // reset it.
        if (SaveScript.AMD.LastMenuOpen > 0)
        {
            SetMount(SaveScript.AMD.LastMenuOpen - 1);
            transition = 1;
        }
        AudioPlayer.instance.SetBackgroundMusic(AudioPlayer.BackgroundMusic.MainMenu);
        AudioPlayer.instance.StopAllAmbience();
    }

    // Update is called once per frame
    void Update()
    {
        // Because LastPos is this same transform, each frame covers the fraction SpeedFactor of
        // the remaining gap; with 0.1 the camera closes 10% per frame and slows as it nears the
        // mount.
        transform.position = Vector3.Lerp(LastPos.position, CurrentMount.position, SpeedFactor);

        //begin old keyboard controls
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            // Mount numbers run from -1, the initial mount, to 2, the last world.
            if (CurrentMountNo < 2)
            {
                SetMount(CurrentMountNo + 1);
            }
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            if (CurrentMountNo > -1)
            {
                if(CurrentMountNo==0)
                {
                    // SetMount(Transform) leaves CurrentMountNo unchanged, so it is set to -1 here
                    // by hand.
                    SetMount(initialMount);
                    CurrentMountNo = -1;
                }
                else
                {
                    SetMount(CurrentMountNo - 1);
                }
                
            }
        }
        //end old keyboard controls
        //start touch input controls
        if (Input.touchCount > 0)
        {
            // touching allows one mount change per touch and clears only once no finger is down; a
            // swipe moving more than 50 pixels down in one frame goes up a world, and a swipe up
            // goes back.
            if (!touching)
            {
                if (Input.GetTouch(0).deltaPosition.y < -50)
                {
                    if (CurrentMountNo < 2)
                    {
                        SetMount(CurrentMountNo + 1);
                        touching = true;
                    }
                }
                if (Input.GetTouch(0).deltaPosition.y > 50)
                {
                    if (CurrentMountNo > -1)
                    {
                        if (CurrentMountNo == 0)
                        {
                            SetMount(initialMount);
                            CurrentMountNo = -1;
                        }
                        else
                        {
                            SetMount(CurrentMountNo - 1);
                        }
                        touching = true;
                    }
                }
            }
        }
        else if (Input.touchCount==0)
        {
            touching = false;
        }
        //end touch input controles
    }

    public void SetHover(GameObject button, int level)
    {
        // Only levels up to HighestCompletedLevel can be picked: with HighestCompletedLevel 4,
        // level 5 and later are ignored.
        if(level >= SaveScript.AMD.HighestCompletedLevel + 1)
        {
            return;
        }
        else
        { 
            // Clicking the selected button again deselects it; picking another button deselects
            // the old one first.
            if (button == hoverButton)
            {
                hoverButton.GetComponent<LevelSelectButton>().Deselect();
                hoverButton = null;
            }
            else
            {
                if (hoverButton != null)
                {
                    hoverButton.GetComponent<LevelSelectButton>().Deselect();
                }

                hoverButton = button;
                button.GetComponent<LevelSelectButton>().Select();
            }
        }
    }

    public void Playlevel()
    {
        AudioPlayer.instance.PlaySFX(AudioPlayer.MenuSFX.PushPlayLevel);
        // Needs a level already picked through SetHover, since hoverButton is read directly.
        int levelToGo = hoverButton.GetComponent<LevelSelectButton>().level;
        // Level 7 stores 7/3+1 = 3 for Start to read back; the scene index is the level plus one,
        // so level 0 loads scene 1.
        SaveScript.AMD.LastMenuOpen = (levelToGo / 3) + 1;
        GameObject.Find("GameManager").GetComponent<GameController>().LoadScene(levelToGo + 1);
    }
    public void SelectWorld(GameObject button)
    {
        // CurrentMountNo is not updated here; SetMountNo sets it separately.
        SetMount(button.transform.parent);
        worldButton = button.transform.parent.gameObject;
        button.SetActive(false);
    }

    public void SetMount(int Mount)
    {
        // Each world's mount is the WorldMount child under the world's first child.
        SetMount(worldSelects[Mount].transform.GetChild(0).Find("WorldMount"));
        CurrentMountNo = Mount;
    }
    public void SetMount(Transform newMount)
    {
        transition = 0;
        LastPos = transform;

        CurrentMount = newMount;
    }

    public void SetMountNo(int mount)
    {
        CurrentMountNo = mount;
    }
    public void playNavButtonAudio()
    {
        AudioPlayer.instance.PlaySFX(AudioPlayer.MenuSFX.PushNavigationButton);
    }
}
