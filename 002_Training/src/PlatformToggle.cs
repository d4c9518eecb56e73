/*
 * Lays out the HUD for right- or left-handed play: it picks which goals panel and mobile menu are
 * shown and sets the button gauge's side. Start applies the saved preference, and HandChange
 * applies and saves the choice read from HandPref. Both PC menus are hidden in either layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformToggle : MonoBehaviour
{
    public Toggle HandPref;
    public GameObject ButtonGag,GoalsLeft,GoalsRight,PCMenuLeft,PCMenuRight,MobileMenuLeft,MobileMenuRight;
    public Toggle RightPCTog,LeftPCTog,RightMobileTog,LeftMobileTog;
    // Start is called before the first frame update
    void Start()
    {
        // GetInt returns 0 when WhatHand was never saved, so a first run is right-handed; any
        // nonzero value means left-handed.
        int hand = PlayerPrefs.GetInt("WhatHand");
        if(hand == 0)
        {
            RightHand();
            HandPref.isOn = false;
        }
        else
        {
            LeftHand();
            HandPref.isOn = true;
            
        }
    }
    void LeftHand()
    {
        ButtonGag.GetComponent<Animator>().SetBool("Left", true);
        ButtonGag.GetComponent<ButtonGauge>().IsLeftHanded = true;
        GoalsLeft.SetActive(true);
        GoalsRight.SetActive(false);
        PCMenuLeft.SetActive(false);
        PCMenuRight.SetActive(false);
        MobileMenuLeft.SetActive(true);
        MobileMenuRight.SetActive(false);
    }
    void RightHand()
    {
        ButtonGag.GetComponent<Animator>().SetBool("Left", false);
        ButtonGag.GetComponent<ButtonGauge>().IsLeftHanded = false;
        GoalsLeft.SetActive(false); 
        GoalsRight.SetActive(true); 
        PCMenuLeft.SetActive(false);
        PCMenuRight.SetActive(false);
        MobileMenuLeft.SetActive(false);
        MobileMenuRight.SetActive(true);
    }
    public void HandChange()
    {
        LeftMobileTog.GetComponent<Toggle>().isOn = false;
        LeftPCTog.GetComponent<Toggle>().isOn = false;
        RightMobileTog.GetComponent<Toggle>().isOn = false;
        RightPCTog.GetComponent<Toggle>().isOn = false;
        // HandPref on means left-handed and is saved as 1, off means right-handed and is saved as
        // 0, matching what Start reads back.
        if (HandPref.isOn == false)
        {
            RightHand();
            PlayerPrefsSave.SaveHand(0);
        }
        else
        {
            LeftHand();
            PlayerPrefsSave.SaveHand(1);

        }
    }


}
