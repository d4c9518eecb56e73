using UnityEngine;

public class ProgressScriptTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Each click moves the current world on by one level, adds one token and one completed level,
    /// then saves.
    /// </summary>
    void OnMouseDown()
    {
        SaveScript.AMD.SetLevel(SaveScript.AMD.WhichWorld,SaveScript.AMD.WhichLevel + 1);
        SaveScript.AMD.NoOfTokens = SaveScript.AMD.NoOfTokens + 1;
        SaveScript.AMD.HighestCompletedLevel = SaveScript.AMD.HighestCompletedLevel + 1;
        Debug.Log("WhichLevel: " +SaveScript.AMD.WhichLevel + " and NoOfTokens: " + SaveScript.AMD.NoOfTokens + "And highest: " + SaveScript.AMD.HighestCompletedLevel);
        SaveScript.Save();
    }

}
