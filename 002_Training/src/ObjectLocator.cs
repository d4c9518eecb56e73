/*
 * Holds UI references set in the inspector, which GameUtilities fetches with a single scene
 * search.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectLocator : MonoBehaviour
{
    public Button PlayButton;
    public Button MedalButton;
    public ButtonGauge ButtonGauge;
    public GameObject UIVisuals;
    public GoalsUI[] GoalsUIs;
}
