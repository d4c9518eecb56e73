/*
 * Keeps three volume sliders, their mute toggles and icons, the AudioMixer and the saved
 * preferences in step. Sliders take whole steps from 0 to 8, which volumes maps to mixer levels in
 * decibels; Start turns the saved decibels back into slider steps. A slider change pushes its
 * level to the mixer and then resyncs the mute toggle, icon and saved value. The mute toggles only
 * move the slider.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SoundControl : MonoBehaviour
{
    public AudioMixer MasterMixer;
    public Toggle MusicTog, SFXTog, MasterTog;
    public GameObject MasterOff, MasterOn, SFXOff, MusicOff;
    public Slider MasterSlide, SFXSlide, MusicSlide;
    /// <summary>
    /// Step 0 is -80 dB and each step adds 10 dB, up to 0 dB at step 8; step 3 gives -50 dB.
    /// </summary>
    Dictionary<float, float> volumes = new Dictionary<float, float>()
        {
            {0f,-80f },
            {1f,-70f },
            {2f,-60f },
            {3f,-50f },
            {4f,-40f },
            {5f,-30f },
            {6f,-20f },
            {7f,-10f },
            {8f,0f },

        };
    // Start is called before the first frame update
    void Start()
    {
        // A preference that was never saved reads as 0, which is 0 dB and so slider step 8.
        float masterValue = PlayerPrefs.GetFloat("MasterVol");
        float getMaster = ValueGet(masterValue);
        MasterSlide.value = getMaster;

        float sfxValue = PlayerPrefs.GetFloat("SFXVol");
        float getSFX = ValueGet(sfxValue);
        SFXSlide.value = getSFX;

        float musicValue = PlayerPrefs.GetFloat("MusicVol");
        float getMusic = ValueGet(musicValue);
        MusicSlide.value = getMusic;

        // set the sound images in settings to what sounds are muted ones are set for Master

        mutedMaster();
        mutedSFX();
        mutedMusic();
    }
    void saveMaster()
    {
        float getVol = VolumeGet(MasterSlide);
        PlayerPrefsSave.SaveMaster(getVol);
    }
    void saveSFX()
    {
        float getVol = VolumeGet(SFXSlide);
        PlayerPrefsSave.SaveSFX(getVol);
    }
    void saveMusic()
    {
        float getVol = VolumeGet(MusicSlide);
        PlayerPrefsSave.SaveMusic(getVol);
    }
    public void MuteMaster()
    {
        if (MasterTog.isOn == true)
        {
            // Muting drops the slider to step 0; unmuting sets step 1 (-70 dB), not the earlier
            // level.
            MasterSlide.value = 0;
        }
        else
        {
            MasterSlide.value = 1;
        }
    }
    public void MuteMusic()
    {
        float currentValue = MusicSlide.value;
        if (MusicTog.isOn == true)
        {
            MusicSlide.value = 0;
        }
        else
        {
            MusicSlide.value = 1;
        }
    }
    public void MuteSFX()
    {
        if (SFXTog.isOn == true)
        {
            SFXSlide.value = 0;
        }
        else
        {
            SFXSlide.value = 1;
        }
    }
    void mutedMaster()
    {
        // Slider step 0 counts as muted; the toggle, the icons and the saved value all follow the
        // slider.
        if (MasterSlide.value == 0)
        {
            MasterTog.isOn = true;
            MasterOff.SetActive(true);
            MasterOn.SetActive(false);
            saveMaster();
        }
        else
        {
            MasterTog.isOn = false;
            MasterOff.SetActive(false);
            MasterOn.SetActive(true);
            saveMaster();
        }
    }
    void mutedSFX()
    {
        if (SFXSlide.value == 0)
        {
            SFXOff.SetActive(true);
            SFXTog.isOn = true;
            saveSFX();
        }
        else
        {
            SFXOff.SetActive(false);
            SFXTog.isOn = false;
            saveSFX();
        }
    }
    void mutedMusic()
    {
        
        if (MusicSlide.value == 0)
        {
            
            MusicOff.SetActive(true);
            MusicTog.isOn = true;
            saveMusic();
        }
        else
        {
            
            MusicOff.SetActive(false);
            MusicTog.isOn = false;
            saveMusic();
        }
    }
    public void MasterChange()
    {
        float getVol = VolumeGet(MasterSlide);
        MasterMixer.SetFloat("MasterVol", getVol);
        mutedMaster();
    }
    public void SFXChange()
    {
        float getVol = VolumeGet(SFXSlide);
        // The mixer parameter for effects is SoundFXVol, while Start reads the saved effects value
        // as SFXVol.
        MasterMixer.SetFloat("SoundFXVol", getVol);
        mutedSFX();
    }
    public void MusicChange()
    {
        float getVol = VolumeGet(MusicSlide);
        MasterMixer.SetFloat("MusicVol", getVol);
        mutedMusic();
    }

    float VolumeGet(Slider slider)
    {
        // The slider value must be exactly one of the keys 0 to 8; a fractional value throws
        // KeyNotFoundException.
        return volumes[slider.value];
    }
    float ValueGet(float SavedPref)
    {
        // Builds the reverse map on each call, and the nine decibel values are distinct, so Add
        // never meets a duplicate; a saved value outside those nine throws KeyNotFoundException.
        Dictionary<float, float> valueVolume = new Dictionary<float, float>() {};
            
        foreach (KeyValuePair<float, float> pair in volumes)
        {
            valueVolume.Add(pair.Value, pair.Key);
        }
        return valueVolume[SavedPref];
    }

    
}
