/*
 * Static helpers shared across the game. It keeps a global controls-locked flag and fetches UI
 * pieces through the scene's ObjectLocator. It also provides angle and rounding math and a
 * coroutine that destroys an object after a delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public static class GameUtilities
{
    /// <summary>
    /// The flag is static, so its value stays set across scene loads until something sets it again.
    /// </summary>
    public static bool GameControlsLocked { get; private set; }

    public static void SetGameControlsLocked(bool status)
    {
        GameControlsLocked = status;
    }

    public static Button GetPlayButton()
    {
        // Each getter searches the scene for the ObjectLocator on every call instead of caching
        // it.
        var locator = UnityEngine.Object.FindObjectOfType<ObjectLocator>();
        return locator.PlayButton;
    }

    public static Button GetMedalButton()
    {
        var locator = UnityEngine.Object.FindObjectOfType<ObjectLocator>();
        return locator.MedalButton;
    }

    public static ButtonGauge GetButtonGauge()
    {
        var locator = UnityEngine.Object.FindObjectOfType<ObjectLocator>();
        return locator.ButtonGauge;
    }

    public static GoalsUI[] GetGoalsUIs()
    {
        var locator = UnityEngine.Object.FindObjectOfType<ObjectLocator>();
        return locator.GoalsUIs;
    }

    public static void SetUIVisualsActive(bool status)
    {
        // Throws if the scene has no ObjectLocator, because the result is used without a null
        // check.
        var locator = UnityEngine.Object.FindObjectOfType<ObjectLocator>();
       
        // this also disables the UI audio visualizations
        locator.UIVisuals.SetActive(status);
    }

    public static Vector3 EulersFromVect3(Vector3 direction)
    {
        // Atan2 gives the angle from +x, and subtracting 90 makes local up point along the
        // direction: (0,1) gives 0 and (1,0) gives -90.
        float angle = Mathf.Rad2Deg * Mathf.Atan2(direction.y, direction.x) - 90f;
        return new Vector3(0f, 0f, angle);
    }

    /// <summary>
    /// Declared with this, so it can be called as v.RoundVec().
    /// </summary>
    public static Vector3 RoundVec(this Vector3 input)
    {
        return new Vector3
        {
            x = (float)Math.Round(input.x, GameConstants.SIG_DIGITS),
            y = (float)Math.Round(input.y, GameConstants.SIG_DIGITS),
            z = (float)Math.Round(input.z, GameConstants.SIG_DIGITS)
        };
    }

    public static float RoundFloat(float input)
    {
        return (float)Math.Round(input, GameConstants.SIG_DIGITS);
    }

    public static IEnumerator DelayedDestroy(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        // Skips an object already destroyed during the wait, which Unity's overloaded null check
        // reports as null.
        if (obj != null)
            UnityEngine.Object.Destroy(obj);
    }
}
