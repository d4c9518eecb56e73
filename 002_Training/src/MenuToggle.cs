/*
 * Opens and closes the in-game menu by flipping the Animator's Open flag and playing the matching
 * sound; the state is tracked in openMenu, which Start clears, and not read back from the
 * Animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuToggle : MonoBehaviour
{
    // Start is called before the first frame update
    bool openMenu;
    public Toggle slideToggle;
    void Start()
    {
        openMenu = false;
    }
    
    
    public void Slide()
    {
        if(!openMenu)
        {
            AudioPlayer.instance.PlaySFX(AudioPlayer.MenuSFX.ToggleOpenInGameMenu);
            GetComponent<Animator>().SetBool("Open", true);
            openMenu = true;
        }
        else
        {
            AudioPlayer.instance.PlaySFX(AudioPlayer.MenuSFX.ToggleClosedInGameMenu);
            GetComponent<Animator>().SetBool("Open", false);
            openMenu = false;
        }
    }

    public void ToggleTrigger()
    {
        // Changes only the linked Toggle; openMenu is left as it was.
        slideToggle.isOn = false;

    }
}
