using UnityEngine;

public class Overlay : MonoBehaviour {

    public GameObject WaterMeter;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Showing the overlay hides the water meter, and hiding it restores the meter.
    /// </summary>
    public void ShowOverlay()
    {
        WaterMeter.SetActive(false);
    }

    public void HideOverlay()
    {
        WaterMeter.SetActive(true);
    }
}
