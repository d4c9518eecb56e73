using UnityEngine;

public class ResetDeath : MonoBehaviour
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
    /// Each click clears the token count and saves straight away.
    /// </summary>
    void OnMouseDown()
    {
        SaveScript.AMD.NoOfTokens = 0;
        SaveScript.Save();
    }
}
