using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the vibration and mobile sound settings and hides the PC sound panel.
/// </summary>
public class VibratePlatform : MonoBehaviour
{
    public GameObject VibrateToggle,SoundMobile,SoundPC;
    // Start is called before the first frame update
    void Start()
    {
            VibrateToggle.SetActive(true);
            SoundMobile.SetActive(true);
            SoundPC.SetActive(false);
    }
}
