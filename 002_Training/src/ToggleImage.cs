/*
 * Shows either the on image or the off image to match the Toggle on this GameObject; Start syncs
 * them once, and OffOn repeats the sync when called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleImage : MonoBehaviour
{
    public Image ToggleOffIMG;
    public Image ToggleOnIMG;
    public GameObject VibSides;
    public GameObject CrossOut;


    void Start()
    {
        OffOn();
    }
    public void OffOn()
    {
        Toggle toggle = this.gameObject.GetComponent<Toggle>();
        if (toggle.isOn == true)
        {
            ToggleOffIMG.enabled = false;
            ToggleOnIMG.enabled = true;
        }
        else
        {
            ToggleOffIMG.enabled = true;
            ToggleOnIMG.enabled = false;
        }
    }
}
