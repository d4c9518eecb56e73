using UnityEngine;

/// <summary>
/// Stores the settings under the keys SoundControl and PlatformToggle read back.
/// </summary>
public static class PlayerPrefsSave
{
    public static void SaveMaster(float volume)
    {
        PlayerPrefs.SetFloat("MasterVol", volume);
        PlayerPrefs.Save();
    }

    public static void SaveSFX(float volume)
    {
        PlayerPrefs.SetFloat("SFXVol", volume);
        PlayerPrefs.Save();
    }

    public static void SaveMusic(float volume)
    {
        PlayerPrefs.SetFloat("MusicVol", volume);
        PlayerPrefs.Save();
    }

    // 0 is right-handed, 1 left-handed.
    public static void SaveHand(int hand)
    {
        PlayerPrefs.SetInt("WhatHand", hand);
        PlayerPrefs.Save();
    }
}
