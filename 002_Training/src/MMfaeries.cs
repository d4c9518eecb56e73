/*
 * Shows one faerie for each point stored in SaveScript.AMD.Levels at the three configured indices,
 * activating that many children of this object and hiding the rest. With stored values 3, 2 and 1,
 * children 0 to 5 are shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class MMfaeries : MonoBehaviour
{
    public int Level1;
    public int Level2;
    public int Level3;
    // Start is called before the first frame update
    void Start()
    {
        // Runs UpdateFaeries once, 0.1 seconds after Start, rather than inside Start itself.
        Invoke("UpdateFaeries", 0.1f);
    }

    public void UpdateFaeries()
    {
        int totalAmount = 0;
        totalAmount += SaveScript.AMD.Levels[Level1];
        totalAmount += SaveScript.AMD.Levels[Level2];
        totalAmount += SaveScript.AMD.Levels[Level3];
        for(int i = 0; i < transform.childCount; i++)
        {
            if(i < totalAmount)
            {
                transform.GetChild(i).gameObject.SetActive(true);
                transform.GetChild(i).GetComponent<FaerieHeadSelector>().SetFairyHead(Random.Range(0, 8));
                Animator anim = transform.GetChild(i).GetComponent<Animator>();
                // Restarts the current state at a random normalized time between 0 and 1, so the
                // shown faeries do not animate in step.
                anim.Play(anim.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, Random.Range(0, 1f));
            }
            else
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
