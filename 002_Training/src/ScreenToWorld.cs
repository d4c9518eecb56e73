using UnityEngine;

public class ScreenToWorld : MonoBehaviour
{

    public Canvas screenCanvas;
    
    // Start is called before the first frame update
    void Start()
    {
        // The canvas is switched to world space on load.
        ChangeMode(RenderMode.WorldSpace);
    }

    void ChangeMode(RenderMode newMode)
    {
        screenCanvas.renderMode = newMode;
    }
}
