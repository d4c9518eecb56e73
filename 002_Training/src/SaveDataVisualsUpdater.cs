/*
 * Gathers the level select buttons and faerie holders among its children at Start, so that
 * UpdateVisuals can refresh all of them after the save data changes.
 */
using UnityEngine;

public class SaveDataVisualsUpdater : MonoBehaviour
{
    private LevelSelectButton[] levelSelects;
    private MMfaeries[] faerieHolders;

    private void Start()
    {
        levelSelects = GetComponentsInChildren<LevelSelectButton>();
        faerieHolders = GetComponentsInChildren<MMfaeries>();
    }

    /// <summary>
    /// This only works after Start has filled both arrays. An earlier call finds them null.
    /// </summary>
    public void UpdateVisuals()
    {
        foreach (LevelSelectButton button in levelSelects)
            button.UpdateAnimations();
        foreach(MMfaeries holder in faerieHolders)
            holder.UpdateFaeries();
    }
}
