/*
 * Vibrates the handheld device through Unity when the static flag allows it, and returns zero
 * either way.
 */
using UnityEngine;

public class VibrateDevice : MonoBehaviour {
	public static bool enableVibration = true;
	public float VibrateiOS()
	{
		
		if(enableVibration)
		{
			Handheld.Vibrate();
			return 0.0f;
		}
		else
		{
			return 0.0f;
		}
	}
}
