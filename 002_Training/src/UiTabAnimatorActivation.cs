/*
 * Flips a tree card's flag on its Animator and copies the new value to that card and to every card
 * after it. Activate reads the chosen card's current flag through GetBools, then writes the
 * opposite value through SetBools.
 */
using UnityEngine;

public class UiTabAnimatorActivation : MonoBehaviour
{
    public Animator TreeCardOne;
    public Animator TreeCardTwo;
    public Animator TreeCardThree;
    bool t1, t2, t3;
    void GetBools(int treeCard)
    {
        if (treeCard == 1)
        {
            t1 = TreeCardOne.GetBool("T1");
        }
        else if (treeCard == 2)
        {
            t2 = TreeCardTwo.GetBool("T2");
        }
        else
        {
            // Any card number other than 1 or 2 falls back to card 3, here and in the methods
            // below.
            t3 = TreeCardThree.GetBool("T3");
        }
    }
    void SetBools(int treeCard, string animParaName, bool value)
    {
        // Card 1 sets all three animators and card 2 sets cards 2 and 3; Activate(2) with T2 false
        // sets T2 true on cards 2 and 3 and leaves card 1 untouched.
        if (treeCard == 1)
        {
            TreeCardOne.SetBool(animParaName, value);
            TreeCardTwo.SetBool(animParaName, value);
            TreeCardThree.SetBool(animParaName, value);


        }
        else if (treeCard == 2)
        {
            TreeCardTwo.SetBool(animParaName, value);
            TreeCardThree.SetBool(animParaName, value);
        }
        else
        {
            TreeCardThree.SetBool(animParaName, value);
        }
    }
    public void Activate(int treeCard)
    {
        GetBools(treeCard);
        if (treeCard == 1)
        {
            if (t1 == false)
            {
                SetBools(1, "T1", true);

            }
            else
            {
                SetBools(1, "T1", false);

            }

        }
        else if (treeCard == 2)
        {
            if (!t2)
            {
                SetBools(2, "T2", true);

            }
            else
            {
                SetBools(2, "T2", false);

            }
        }
        else
        {
            if (!t3)
            {
                SetBools(3, "T3", true);

            }
            else
            {
                SetBools(3, "T3", false);

            }
        }
    }
}
