/*
 * Handles a reset button: it restarts the save through the GameController, then redraws the world
 * select visuals.
 */
using UnityEngine;

public class MMResetButton : MonoBehaviour
{
    public SaveDataVisualsUpdater WorldSelect;
    public GameController GameManager;

    public void HandleReset()
    {
        GameManager.RestartSave();
        WorldSelect.UpdateVisuals();
    }
}
