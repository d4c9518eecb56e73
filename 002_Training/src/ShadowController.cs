/*
 * Turns the shadow to match the saved level at start, using the same -120 degree step per level as
 * the camera. It can then advance one more level on request.
 */
using UnityEngine;

public class ShadowController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        int levelRotationNumber = SaveScript.AMD.WhichLevel;
        if (levelRotationNumber < 0)
            levelRotationNumber = 1;

        // Level 1 gives 0 degrees, level 3 gives -240.
        this.transform.eulerAngles = new Vector3(0, 0, -120 * (levelRotationNumber - GameConstants.LEVEL_OFFSET));
    }

    public void RotateShadowOneLevel()
    {
        this.transform.Rotate(new Vector3(0, 0, -120));
    }
}
