/*
 * Tests the main menu, the settings and the sound by driving scenes through scripted input
 * commands given to Run, such as taps, waits, button presses, sliders, toggles and drags. After
 * each script they check scene objects, animator parameters, mixer values, PlayerPrefs and the
 * saved progress in SaveScript.AMD. The helpers find objects by name and pick audio sources by
 * fixed index offsets. When a test needs saved progress, it sets it before loading a scene. Tests
 * of persistence call Restart and then read the reloaded values.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Main menu (M1-M6), settings and sound (S1-S4).
public class MenuTests : GameTest
{
    /// <summary>
    /// Every tap in the unlock pattern goes to this same point, so only the grouping and timing of
    /// the taps matter.
    /// </summary>
    const string Tap = "tap 15 -8";
    /// <summary>
    /// The taps come in groups of two, three and two, each group followed by a 1.5 second pause.
    /// </summary>
    static readonly string[] UnlockPattern = { Tap, Tap, "wait 1.5", Tap, Tap, Tap, "wait 1.5", Tap, Tap, "wait 1.5" };

    /// <summary>
    /// Loads build scene 0 and waits 0.2 seconds before the caller inspects it.
    /// </summary>
    static void OpenMenu()
    {
        Host.LoadScene(0);
        Run("wait 0.2");
    }

    /// <summary>
    /// GameObject.Find returns null when no active object has that name, so a missing or inactive
    /// object makes this throw instead of returning null.
    /// </summary>
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static MainMenuFlycam Guide => Get<MainMenuFlycam>("MainMenuCameraGuide");
    /// <summary>
    /// Flat level indexes count from zero across worlds: the tests pair Select1-1 with Level(0) and
    /// Select1-3 with Level(2).
    /// </summary>
    static LevelSelectButton Level(int flat) => Get<LevelSelectButton>("Level:" + flat);
    /// <summary>
    /// The globe is the Animator on the level button's first child.
    /// </summary>
    static Animator Globe(int flat) => Level(flat).transform.GetChild(0).GetComponent<Animator>();
    static PlatformToggle Platform => Object.FindObjectOfType<PlatformToggle>();
    static SoundControl Sound => Object.FindObjectOfType<SoundControl>();
    // The player's sources in enum order: 12 in-game SFX, 2 music tracks, 1 ambience, 9 menu sounds.
    static AudioSource Source(int index) => AudioPlayer.instance.GetComponents<AudioSource>()[index];
    /// <summary>
    /// Offsets follow the source order noted above: MenuSound with enum value 0 gives Source(15),
    /// the first menu sound.
    /// </summary>
    static AudioSource Music(AudioPlayer.BackgroundMusic m) => Source(12 + (int)m);
    static AudioSource MenuSound(AudioPlayer.MenuSFX s) => Source(15 + (int)s);
    static AudioSource Ambience => Source(14);

    /// <summary>
    /// Counts the active faerie children in each of worlds 0 to 2. M3 and M5 expect this count to
    /// equal the sum of the world's medals: medals of 3 and 2 give 5, and three medals of 3 give 9.
    /// </summary>
    static int[] FaeriesShown() => Enumerable.Range(0, 3).Select(w =>
    {
        var f = GameObject.Find("World:" + w).transform.Find("WorldCentre/Faeries");
        return Enumerable.Range(0, f.childCount).Count(i => f.GetChild(i).gameObject.activeSelf);
    }).ToArray();

    /// <summary>
    /// GetFloat returns false for a parameter the mixer does not expose, so a wrong name fails the
    /// test instead of reading 0 dB.
    /// </summary>
    static float Mixer(string name)
    {
        Assert.True(Sound.MasterMixer.GetFloat(name, out float db));
        return db;
    }

    [Fact]
    public void M1_BrowseTheWorldMountsAndSelectALevel()
    {
        OpenMenu();
        // Checks the goal text of level 4's second coin against the growth target table before any
        // level box is opened.
        var goal = Level(4).LevelBox.transform.Find("Panel/Coins/Coin2/Goal").GetComponent<Text>();
        Assert.Equal(GameConstants.LEVEL_GROWTH_TARGETS[4, 2].ToString(), goal.text);
        Run("button StartButton", "key UpArrow", "key UpArrow", "wait 2");
        // Mount numbers count from zero: two UpArrow presses move from mount 0 to mount 2.
        Assert.Equal(2, Guide.CurrentMountNo);
        Assert.Equal(90, Camera.main.transform.position.y, 0); // world n's mount is at y 30n
        Run("touch 0 88", "touch 0 90", "button Select1-1"); // a swipe up, 108 pixels in a frame
        Assert.Equal(1, Guide.CurrentMountNo);
        Assert.True(Level(0).LevelBox.activeSelf);
    }

    [Fact]
    public void M1_LockedLevelIsRefusedAnotherLevelSwapsAndASecondTapDeselects()
    {
        // With one level completed, levels 1-1 and 1-2 are open and 1-3 stays locked.
        SaveScript.AMD.HighestCompletedLevel = 1;
        OpenMenu();
        Run("button Select1-3");
        Assert.False(Level(2).LevelBox.activeSelf);
        // Selecting 1-2 while 1-1 is open swaps the boxes instead of showing both.
        Run("button Select1-1", "button Select1-2");
        Assert.False(Level(0).LevelBox.activeSelf);
        Assert.True(Level(1).LevelBox.activeSelf);
        Run("button Select1-2");
        Assert.False(Level(1).LevelBox.activeSelf);
        Assert.Equal(2, MenuSound(AudioPlayer.MenuSFX.CloseWorldSegment).PlayCount); // level 1-1 closed first
    }

    [Fact]
    public void M1_S4_BackFromAWorldTheMenuReopensThatWorldWithTheSameAudioPlayer()
    {
        SaveScript.AMD.HighestCompletedLevel = 3;
        OpenMenu();
        var player = AudioPlayer.instance;
        player.name = "KeptPlayer";
        // Waits 1.5 seconds for the world to load and 3 seconds for the menu to come back.
        Run("button Select2-1", "button Play2-1", "wait 1.5", "button MenuButton", "wait 3");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Guide.CurrentMountNo);
        Assert.Equal(60, Camera.main.transform.position.y, 0);
        Assert.Same(player, AudioPlayer.instance);
        Assert.Null(GameObject.Find("AudioPlayer"));
        // Returning to the menu stops the world's ambience and resumes the menu music on the kept
        // player.
        Assert.False(Ambience.isPlaying);
        Assert.True(Music(AudioPlayer.BackgroundMusic.MainMenu).isPlaying);
    }

    [Fact]
    public void M2_PlayLevelLoadsTheWorldAtThatLevel()
    {
        // Nine completed levels unlock world 2's third level.
        SaveScript.AMD.HighestCompletedLevel = 9;
        OpenMenu();
        Run("button Select2-3", "button Play2-3");
        // Either of the two loading screens may show right after Play, before the scene switch.
        Assert.True(GameObject.Find("LoadingScreen0") != null || GameObject.Find("LoadingScreen1") != null);
        Assert.False(Music(AudioPlayer.BackgroundMusic.MainMenu).isPlaying);
        Run("wait 1.5");
        Assert.Equal("World2", SceneManager.GetActiveScene().name);
        Assert.Equal((2, 3, 2), (SaveScript.AMD.WhichWorld, SaveScript.AMD.WhichLevel, SaveScript.AMD.LastMenuOpen));
    }

    [Fact]
    public void M3_SavedProgressShowsOnTheGlobesMedalsAndFaeries()
    {
        SaveScript.AMD.Levels[0] = 3;
        SaveScript.AMD.Levels[1] = 2;
        // HighestCompletedLevel counts finished levels. With a value of 2, globes 0 and 1 are
        // complete, globe 2 is unlocked but not complete, and globe 3 stays locked.
        SaveScript.AMD.HighestCompletedLevel = 2;
        OpenMenu();
        Assert.True(Globe(1).GetBool("complete"));
        Assert.True(Globe(2).GetBool("unlocked"));
        Assert.False(Globe(2).GetBool("complete"));
        Assert.False(Globe(3).GetBool("unlocked"));
        // The level box medal shows Levels[0], and globe 1's tree shows Levels[1].
        Assert.Equal(3, Level(0).LevelBox.transform.Find("Panel/Medal").GetComponent<Animator>().GetInteger("goal"));
        Assert.Equal(2, Globe(1).transform.Find("Tree").GetComponent<Animator>().GetInteger("goal"));
        Assert.Equal(new[] { 5, 0, 0 }, FaeriesShown());
    }

    [Fact]
    public void M4_ResetProgressClearsTheSaveAndTheVisuals()
    {
        SaveScript.AMD.Levels[0] = 3;
        SaveScript.AMD.HighestCompletedLevel = 1;
        SaveScript.Save();
        OpenMenu();
        Run("button MMResetButton");
        Assert.NotNull(GameObject.Find("ResetWarning"));
        Run("button ResetYes");
        Assert.Null(GameObject.Find("ResetWarning"));
        Assert.False(Globe(0).GetBool("complete"));
        Assert.False(Globe(1).GetBool("unlocked"));
        Assert.Equal(new[] { 0, 0, 0 }, FaeriesShown());
        Restart();
        Assert.Equal((0, 0), (SaveScript.AMD.HighestCompletedLevel, SaveScript.AMD.Levels[0]));
    }

    /// <summary>
    /// ResetNo keeps the one completed level, and ResetButton inside the warning clears it to zero.
    /// </summary>
    [Theory]
    [InlineData("ResetNo", 1)]
    [InlineData("ResetButton", 0)]
    public void M4_NoKeepsProgressAndTheResetButtonClearsTheSave(string button, int highest)
    {
        SaveScript.AMD.HighestCompletedLevel = 1;
        SaveScript.Save();
        OpenMenu();
        Run("button MMResetButton", "button " + button);
        Restart();
        Assert.Equal(highest, SaveScript.AMD.HighestCompletedLevel);
    }

    [Fact]
    public void M5_UnlockAllTapPatternCompletesEveryLevel()
    {
        OpenMenu();
        Run(UnlockPattern);
        Assert.True(Globe(8).GetBool("complete"));
        Assert.Equal(new[] { 9, 9, 9 }, FaeriesShown());
        Restart();
        Assert.Equal(9, SaveScript.AMD.HighestCompletedLevel);
        // The pattern gives the top medal of 3 to every level.
        Assert.All(SaveScript.AMD.Levels, l => Assert.Equal(3, l));
    }

    [Fact]
    public void M5_WrongTapRhythmStartsOver()
    {
        OpenMenu();
        // Two groups of two, then a 6 second pause, unlock nothing. The full pattern run
        // afterwards still works, so the partial input does not block it.
        Run(Tap, Tap, "wait 1.5", Tap, Tap, "wait 6");
        Assert.Equal(0, SaveScript.AMD.HighestCompletedLevel);
        Run(UnlockPattern);
        Assert.Equal(9, SaveScript.AMD.HighestCompletedLevel);
    }

    [Fact]
    public void M6_CreditsThanksAndBackToTheTitle()
    {
        OpenMenu();
        // Credits turn the title off, Thanks replaces the Credits object, and the back button
        // brings the title back.
        Run("button CreditsButton");
        Assert.True(Get<Animator>("Title").GetBool("Off"));
        Assert.True(Get<Animator>("Credits").GetBool("On"));
        Run("button ThanksButton");
        Assert.Null(GameObject.Find("Credits"));
        Assert.True(Get<Animator>("Thanks").GetBool("On"));
        Run("button ThanksBackButton");
        Assert.False(Get<Animator>("Title").GetBool("Off"));
        Assert.Null(GameObject.Find("Thanks"));
    }

    [Fact]
    public void S1_VolumeSliderSetsTheMixerAndSavesIt()
    {
        OpenMenu();
        Run("slider MusicSlider 5");
        // A slider step maps to -80 + 10 × step dB: step 5 gives -30, step 3 gives -50, step 1
        // gives -70.
        Assert.Equal(-30, Mixer("MusicVol"));
        Assert.Equal(-30, PlayerPrefs.GetFloat("MusicVol"));
    }

    [Fact]
    public void S1_MuteDropsToSilenceAndUnmuteRestoresTheLowestStep()
    {
        OpenMenu();
        Run("toggle MasterToggle");
        // Muting sets the slider to step 0, which gives -80 dB.
        Assert.Equal((0f, -80f), (Sound.MasterSlide.value, Mixer("MasterVol")));
        Assert.NotNull(GameObject.Find("MasterOff"));
        Assert.Null(GameObject.Find("MasterOn"));
        Run("toggle MasterToggle");
        // Unmuting returns to step 1, not to the level before the mute.
        Assert.Equal((1f, -70f), (Sound.MasterSlide.value, Mixer("MasterVol")));
        Assert.NotNull(GameObject.Find("MasterOn"));
        // After the SFX slider reaches step 0, SFXTog reads on.
        Run("slider SFXSlider 0");
        Assert.True(Sound.SFXTog.isOn);
    }

    [Fact]
    public void S1_S2_SettingsSurviveARestart()
    {
        OpenMenu();
        Run("slider SFXSlider 3", "toggle MusicToggle");
        // Sets the saved world and level so scene 2 opens straight into a level. The single frame
        // lets it set up before HandPref is toggled.
        SaveScript.AMD.SetLevel(2, 1);
        Host.LoadScene(2);
        Run("frames 1", "toggle HandPref");
        Restart();
        OpenMenu();
        // Slider step and mixer level both come back after Restart: step 3 gives -50 dB.
        Assert.Equal((3f, -50f), (Sound.SFXSlide.value, Mixer("SoundFXVol")));
        Assert.True(Sound.MusicTog.isOn);
        Assert.NotNull(GameObject.Find("MusicOff"));
        Host.LoadScene(2);
        Run("frames 1");
        Assert.True(Get<Toggle>("HandPref").isOn);
        // The left-handed choice also survives Restart. S2 shows that it is stored as WhatHand =
        // 1.
        Assert.True(Platform.ButtonGag.GetComponent<ButtonGauge>().IsLeftHanded);
    }

    [Fact]
    public void S2_LeftHandLaysOutTheHudAndSavesIt()
    {
        SaveScript.AMD.SetLevel(2, 1);
        Host.LoadScene(2);
        Run("frames 1", "toggle HandPref");
        var p = Platform;
        Assert.True(p.ButtonGag.GetComponent<ButtonGauge>().IsLeftHanded);
        Assert.True(p.ButtonGag.GetComponent<Animator>().GetBool("Left"));
        // The left-handed layout shows the left goals and left mobile menu and hides the right
        // ones.
        Assert.Equal((true, false), (p.GoalsLeft.activeSelf, p.GoalsRight.activeSelf));
        Assert.Equal((true, false), (p.MobileMenuLeft.activeSelf, p.MobileMenuRight.activeSelf));
        Assert.Equal(1, PlayerPrefs.GetInt("WhatHand"));
    }

    [Fact]
    public void S2_HandChangeDuringTheBronzeTutorialBouncesTheShownMedal()
    {
        SaveScript.AMD.SetLevel(1, 1);
        Host.LoadScene(1);
        // Plays the first tutorial steps of world 1 before switching hands. The bronze coin in the
        // newly shown left goals then bounces.
        Run("wait 9", "drag 0 9 0 7", "button WaterMeterCenter", "button PlayButton", "wait 6", "toggle HandPref");
        Assert.True(Platform.GoalsLeft.transform.Find("Goals/BronzeCoin").GetComponent<Animator>().GetBool("Bounce"));
    }

    [Theory]
    [InlineData(true, 1)]
    [InlineData(false, 0)]
    public void S3_PlanningABranchVibratesOnlyWhileVibrationIsOn(bool on, int vibrations)
    {
        OpenMenu();
        // Vibration starts on, so a single toggle turns it off. ToggleOnIMG follows that state.
        if (!on)
            Run("toggle VibrateToggle");
        Assert.Equal(on, Get<ToggleImage>("VibrateToggle").ToggleOnIMG.enabled);
        // Two rounds of drag, water and play, followed by a third drag, leave a planned branch.
        // Host.Vibrations counts the vibrations this causes.
        Run("button Select1-1", "button Play1-1", "wait 11", "drag 0 9 0 7", "button WaterMeterCenter", "button PlayButton", "wait 6");
        Run("drag 0 8.9 0 7", "button WaterMeterCenter", "button PlayButton", "wait 6", "drag 0 8.5 1.5 8");
        Assert.NotNull(Object.FindObjectOfType<RootSystem>().GetFirstPlannedBranch());
        Assert.Equal(vibrations, Host.Vibrations);
    }

    [Fact]
    public void S4_MenuMusicClickSoundsThenWorldMusicAndAmbience()
    {
        OpenMenu();
        Assert.True(Music(AudioPlayer.BackgroundMusic.MainMenu).isPlaying);
        Run("button CreditsButton");
        // Opening the credits plays the PushButtonInGameMenu click.
        Assert.True(MenuSound(AudioPlayer.MenuSFX.PushButtonInGameMenu).isPlaying);
        Run("button TitleButton", "button Select1-1", "button Play1-1", "wait 1.5");
        Assert.False(Music(AudioPlayer.BackgroundMusic.MainMenu).isPlaying);
        // Starting level 1-1 replaces the menu music with world 1's track and starts the ambience.
        Assert.True(Music(AudioPlayer.BackgroundMusic.World1).isPlaying);
        Assert.True(Ambience.isPlaying);
    }
}
