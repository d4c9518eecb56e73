using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A controller script for the tutorial message box.
/// </summary>
public class TextboxPopup : MonoBehaviour
{
    /// <summary>
    /// Buttons to close and minimize the textbox
    /// </summary>
    public Button CloseButton, MinimizeButton;

    /// <summary>
    /// Arrows for paging through the tutorial text
    /// </summary>
    public GameObject UpTextArrow, DownTextArrow;

    /// <summary>
    /// A getter for minimized boolean value
    /// </summary>
    public bool IsMinimized { get; private set; }

    private Animator anim;

    /// <summary>
    /// Awake method initializes variables
    /// </summary>
    void Awake()
    {
        anim = GetComponent<Animator>();
        IsMinimized = false;
    }

    /// <summary>
    /// Minimizes the textbox
    /// </summary>
    public void MinimizeTextbox()
    {
        // The "Corner" parameter drives the animation. The close and minimize buttons are swapped
        // so only the relevant one shows.
        anim.SetBool("Corner", true);
        CloseButton.gameObject.SetActive(true);
        MinimizeButton.gameObject.SetActive(false);
        IsMinimized = true;
    }

    /// <summary>
    /// Reverse of MinimizeTextbox: keep the two in step when changing either.
    /// </summary>
    public void MaximizeTextbox()
    {
        anim.SetBool("Corner", false);
        CloseButton.gameObject.SetActive(false);
        MinimizeButton.gameObject.SetActive(true);
        IsMinimized = false;
    }
}
