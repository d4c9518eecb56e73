using UnityEngine;
using UnityEngine.UI;

public class ResetSave : MonoBehaviour
{
    public bool isVisible;

    // Use this for initialization
    void Start ()
    {
		//find the visuals home
        GameObject visuals = GameObject.Find("Visuals");

        //find the button
        GameObject reset = visuals.transform.Find("ResetButton").gameObject;

        //hide it if the bool is false
        if (isVisible == false)
        {
            reset.SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    //function is an action listener for the onclick listener
    public void OnMouseDown()
    {
        Debug.Log("Resetting");

        SaveScript.AMD.NewGame();
        SaveScript.Save();
    }

}
