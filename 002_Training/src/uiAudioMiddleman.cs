using UnityEngine;

/// <summary>
/// This script helps connect inputs to Audio Player script
/// Typically, should be available to play sounds by button inputs.
/// Ex: feed them the method without parameters in Unity.
/// </summary>
public class uiAudioMiddleman : MonoBehaviour
{

    /// <summary>
    /// Takes no parameters so it can be wired to a button's onClick in the Inspector.
    /// </summary>
    public void PlaySFX_PushButtonInMenu()
    {
        AudioPlayer.instance.PlaySFX(AudioPlayer.MenuSFX.PushButtonInGameMenu);
    }

    public void PlaySFX_PopupChooseNo()
    {
       AudioPlayer.instance.PlaySFX(AudioPlayer.MenuSFX.WarningChooseNo);
    }
    public void PlaySFX_PopupChooseYes()
    {
        AudioPlayer.instance.PlaySFX(AudioPlayer.MenuSFX.WarningChooseYes);
    }
}
