/*
 * Switches the main menu between title, credits and thanks panels by setting Animator flags on
 * each. CreditsOn and ThanksOn each activate their own panel and deactivate the other, so the two
 * are not left active together. The title and the button group always move together through their
 * Off and Down flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuTransitions : MonoBehaviour
{
    public GameObject Title;
    public GameObject Credits;
    public GameObject Butts;
    public GameObject Thanks;
   
    public void TitleOff()
    {
        Title.GetComponent<Animator>().SetBool("Off", true);
        Butts.GetComponent<Animator>().SetBool("Down", true);
    }
    public void CreditsOn()
    {
        Credits.SetActive(true);
        Credits.GetComponent<Animator>().SetBool("On", true);
        Thanks.SetActive(false);
    }
    public void CreditsOff()
    {
        Credits.GetComponent<Animator>().SetBool("On", false);
        Credits.GetComponent<Animator>().SetBool("Thanks", false);
    }
    public void CreditsOffThanks()
    {
        // Sets only the Thanks flag on the Credits animator; the Thanks panel itself is activated
        // through ThanksOn.
        Credits.GetComponent<Animator>().SetBool("Thanks", true);
    }
    public void ThanksOn()
    {
        Thanks.SetActive(true);
        Thanks.GetComponent<Animator>().SetBool("On", true);
        Credits.SetActive(false);
    }
    public void ThanksOff()
    {
        Thanks.GetComponent<Animator>().SetBool("On", false);
        Thanks.GetComponent<Animator>().SetBool("Credits", false);
        // Also clears the Credits On flag, so both panels animate out together.
        Credits.GetComponent<Animator>().SetBool("On", false);
    }
    public void ThanksOffCredits()
    {
        Thanks.GetComponent<Animator>().SetBool("Credits", true);
        Credits.GetComponent<Animator>().SetBool("Thanks", false);
    }
    public void TitleOn()
    {
        Title.GetComponent<Animator>().SetBool("Off", false);
        Butts.GetComponent<Animator>().SetBool("Down", false);
        Thanks.SetActive(false);
    }
    public void CreditsHide()
    {
        Credits.SetActive(false);
    }
}
