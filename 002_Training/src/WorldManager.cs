using UnityEngine;

/// <summary>
/// Manages a world scene: starts its music and ambience, and readies the scene to be left.
/// </summary>
public class WorldManager : MonoBehaviour
{
    void Start()
    {
        AudioPlayer.instance.SetBackgroundMusic(AudioPlayer.BackgroundMusic.World1);
        AudioPlayer.instance.PlayAmbience(AudioPlayer.Ambience.ForestAmbience);
    }

    /// <summary>
    /// Undoes a pause, stops the ambience and unlocks the game controls before a scene load.
    /// </summary>
    public void PrepareSceneForTransition()
    {
        Time.timeScale = 1;
        AudioPlayer.instance.StopAllAmbience();
        GameUtilities.SetGameControlsLocked(false);
    }
}
