/*
 * Builds the main menu's object tree in one static Build call. It makes a camera guide that
 * carries the main camera, then a world-select root holding three worlds, each with nine hidden
 * faerie heads and three level entries. It goes on to a game manager, tap-able debug objects, a
 * canvas of panel buttons, the reset flow, and the sound and vibration settings, and it ends with
 * the audio player. The helpers Btn, Slide and Tog create one UI control each and attach its
 * listeners. AddAudioPlayer is public because WorldScene.Build also calls it.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

// Scene 0 "MainMenu": camera guide, world and level select, progress, reset, unlock-all, title panels, sound settings.
public static class MenuScene
{
    public static void Build()
    {
        // The guide is made first so the camera can be its child, sitting 10 units behind it at
        // local z -10.
        var guide = Make.Obj<MainMenuFlycam>("MainMenuCameraGuide");
        var cam = Make.Obj<Camera>("Main Camera", guide.transform, 0, 0, -10);
        cam.tag = "MainCamera";
        cam.orthographicSize = 10;
        guide.SpeedFactor = 0.1f;
        // InitialMount is created at the scene root, and the TitleButton finds it again by this
        // exact name when clicked, so renaming it breaks that button.
        guide.CurrentMount = Make.Obj("InitialMount").transform;

        // One array of eight head sprites is handed to all 27 faerie selectors, so they share the
        // same array reference.
        var heads = new Sprite[8];
        for (int i = 0; i < 8; i++)
            heads[i] = Make.Sprite("FaerieHead" + i);
        var worlds = Make.Obj<SaveDataVisualsUpdater>("WorldSelect");
        for (int w = 0; w < 3; w++)
        {
            // Worlds stack upward inside WorldSelect, 30 units apart: World1 at y 30, World2 at 60
            // and World3 at 90.
            var world = Make.Obj("World" + (w + 1), worlds.transform, 0, 30 * (w + 1));
            var centre = Make.Obj("WorldCentre", world.transform);
            Make.Obj("WorldMount", centre.transform);
            var faeries = Make.Obj<MMfaeries>("Faeries", centre.transform, 0, 6);
            // Level indexes run on across worlds, counting from 0. For example, w = 1 gives 3, 4
            // and 5, and w = 2 gives 6, 7 and 8.
            faeries.Level1 = 3 * w;
            faeries.Level2 = 3 * w + 1;
            faeries.Level3 = 3 * w + 2;
            for (int f = 0; f < 9; f++)
            {
                // x is f - 4, so the nine heads sit one unit apart from -4 to 4, centred on the
                // Faeries object.
                var faerie = Make.Obj<FaerieHeadSelector>("Faerie" + f, faeries.transform, f - 4, 0);
                faerie.FairyHeadSprites = heads;
                faerie.gameObject.AddComponent<Animator>();
                Make.Obj<SpriteRenderer>("Head", faerie.transform);
                // The faerie is hidden only after its Animator and Head child exist, so it is
                // complete but starts inactive.
                faerie.gameObject.SetActive(false);
            }
            for (int l = 0; l < 3; l++)
                AddLevel(world.transform, w + 1, l + 1);
        }

        var manager = Make.Obj<GameController>("GameManager");
        manager.loadWaitSeconds = 1;
        manager.UnlockTo = 3;
        // Two loading screens are made as inactive children of the manager.
        for (int i = 0; i < 2; i++)
            Make.Obj("LoadingScreen" + i, manager.transform).SetActive(false);

        var unlock = Make.Obj<UnlockAll>("UnlockAll", null, 15, -8);
        unlock.WorldSelectObject = worlds;
        // The 2 by 2 box collider gives the object an area that can be tapped. The two debug
        // helpers below get the same size.
        unlock.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        // Debug helpers, tapped: one advances the saved level, one clears the saved tokens.
        Make.Obj<ProgressScriptTest>("ProgressScriptTest", null, -15, -8).gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        Make.Obj<ResetDeath>("ResetDeath", null, -12, -8).gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);

        var canvas = Make.Obj<uiAudioMiddleman>("MenuCanvas");
        var ui = canvas.transform;
        var menu = canvas.gameObject.AddComponent<MenuTransitions>();
        menu.Title = Make.Obj<Animator>("Title", ui).gameObject;
        menu.Butts = Make.Obj<Animator>("Butts", ui).gameObject;
        menu.Credits = Make.Obj<Animator>("Credits", ui).gameObject;
        menu.Thanks = Make.Obj<Animator>("Thanks", ui).gameObject;
        // This one click-sound delegate goes first in each Btn call, so it is the first listener
        // added to each button.
        UnityAction click = canvas.PlaySFX_PushButtonInMenu;
        Btn("StartButton", menu.Butts.transform, click, menu.TitleOff, () => guide.SetMount(0), guide.playNavButtonAudio);
        Btn("CreditsButton", menu.Butts.transform, click, menu.TitleOff, menu.CreditsOn);
        // The mount is looked up by name only when the button is clicked, not while the scene is
        // built.
        Btn("TitleButton", ui, click, menu.TitleOn, menu.CreditsOff, menu.CreditsHide, () => guide.SetMount(GameObject.Find("InitialMount").transform), () => guide.SetMountNo(-1));
        Btn("ThanksButton", menu.Credits.transform, click, menu.CreditsOffThanks, menu.ThanksOn);
        Btn("CreditsBackButton", menu.Credits.transform, click, menu.CreditsOff, menu.CreditsHide, menu.TitleOn);
        Btn("ThanksCreditsButton", menu.Thanks.transform, click, menu.ThanksOffCredits, menu.CreditsOn);
        Btn("ThanksBackButton", menu.Thanks.transform, click, menu.ThanksOff, menu.TitleOn);
        // Credits and Thanks are hidden only after their buttons are made, so the buttons exist
        // but start inside inactive panels.
        menu.Credits.SetActive(false);
        menu.Thanks.SetActive(false);

        var warning = Make.Obj("ResetWarning", ui);
        // The reset button only shows the warning. The MMResetButton component on the same object
        // holds the world-select and manager references that HandleReset uses.
        var reset = Btn("MMResetButton", ui, click, () => warning.SetActive(true)).gameObject.AddComponent<MMResetButton>();
        reset.WorldSelect = worlds;
        reset.GameManager = manager;
        // Yes plays its sound, runs HandleReset and then hides the warning, in that listener
        // order.
        Btn("ResetYes", warning.transform, canvas.PlaySFX_PopupChooseYes, reset.HandleReset, () => warning.SetActive(false));
        Btn("ResetNo", warning.transform, canvas.PlaySFX_PopupChooseNo, () => warning.SetActive(false));
        // The warning is hidden after its two buttons are built under it.
        warning.SetActive(false);
        var visuals = Make.Obj("Visuals", ui);
        var resetSave = Btn("ResetButton", visuals.transform).gameObject.AddComponent<ResetSave>();
        resetSave.isVisible = true;
        // The Button's click is routed to ResetSave.OnMouseDown, so a UI click runs the same
        // handler.
        resetSave.GetComponent<Button>().onClick.AddListener(resetSave.OnMouseDown);

        var settings = Make.Obj<VibratePlatform>("Settings", ui);
        var sound = settings.gameObject.AddComponent<SoundControl>();
        sound.MasterMixer = new AudioMixer();
        settings.SoundPC = Make.Obj("SoundPC", settings.transform);
        settings.SoundMobile = Make.Obj("SoundMobile", settings.transform);
        // Every sound control goes under SoundMobile. SoundPC is left as an empty object.
        var s = settings.SoundMobile.transform;
        sound.MasterOn = Make.Obj("MasterOn", s);
        sound.MasterOff = Make.Obj("MasterOff", s);
        sound.MusicOff = Make.Obj("MusicOff", s);
        sound.SFXOff = Make.Obj("SFXOff", s);
        sound.MasterSlide = Slide("MasterSlider", s, sound.MasterChange);
        sound.MusicSlide = Slide("MusicSlider", s, sound.MusicChange);
        sound.SFXSlide = Slide("SFXSlider", s, sound.SFXChange);
        sound.MasterTog = Tog("MasterToggle", s, false, v => sound.MuteMaster());
        sound.MusicTog = Tog("MusicToggle", s, false, v => sound.MuteMusic());
        sound.SFXTog = Tog("SFXToggle", s, false, v => sound.MuteSFX());
        // The toggle starts from the static VibrateDevice.enableVibration and writes each change
        // back to it.
        var vibrate = Tog("VibrateToggle", settings.transform, VibrateDevice.enableVibration, v => VibrateDevice.enableVibration = v);
        var images = vibrate.gameObject.AddComponent<ToggleImage>();
        images.ToggleOffIMG = Make.Obj<Image>("VibrateOff", vibrate.transform);
        images.ToggleOnIMG = Make.Obj<Image>("VibrateOn", vibrate.transform);
        // A second listener, added after the first, swaps the on and off images.
        vibrate.onValueChanged.AddListener(v => images.OffOn());
        settings.VibrateToggle = vibrate.gameObject;
        vibrate.gameObject.SetActive(false);

        AddAudioPlayer();
    }

    // One level of world w (1-3), stage l (1-3); child order and paths as MainMenuFlycam and LevelSelectButton read them.
    static void AddLevel(Transform world, int w, int l)
    {
        // x = 10 * l - 20 puts stage 1 at -10, stage 2 at 0 and stage 3 at 10 inside its world.
        var level = Make.Obj<LevelSelectButton>("Level" + l, world, 10 * l - 20, 0);
        level.SpeedFactor = 0.1f;
        var globe = Make.Obj<Animator>("World", level.transform);
        // The button name carries the world and stage. For example, w = 2 and l = 3 give
        // "Select2-3".
        Make.Obj<Button>("Select" + w + "-" + l, globe.transform);
        Make.Obj<SpriteRenderer>("Globe", globe.transform).sprite = Make.Sprite("Globe" + w);
        Make.Obj<Animator>("Tree", globe.transform);
        level.LevelBox = Make.Obj("LevelBox", level.transform, 0, -4);
        var panel = Make.Obj("Panel", level.LevelBox.transform);
        Make.Obj<Animator>("Medal", panel.transform);
        var coins = Make.Obj("Coins", panel.transform);
        // Three coins, each with icon sprite Medal0 to Medal2 and a Goal text.
        for (int i = 0; i < 3; i++)
        {
            var coin = Make.Obj("Coin" + i, coins.transform);
            Make.Obj<Image>("Icon", coin.transform).sprite = Make.Sprite("Medal" + i);
            Make.Obj<Text>("Goal", coin.transform);
        }
        Make.Obj<Button>("Play" + w + "-" + l, level.LevelBox.transform);
        // The level box is built fully and then hidden.
        level.LevelBox.SetActive(false);
    }

    // The AudioPlayer with its 24 AudioSources in enum order: InGameSFX, BackgroundMusic, Ambience, MenuSFX.
    public static void AddAudioPlayer()
    {
        var go = Make.Obj("AudioPlayer");
        for (int i = 0; i < 24; i++)
            go.AddComponent<AudioSource>();
        // AudioPlayer is added only after all 24 sources already sit on the object.
        go.AddComponent<AudioPlayer>();
    }

    static Button Btn(string name, Transform parent, params UnityAction[] actions)
    {
        var b = Make.Obj<Button>(name, parent);
        // Listeners are added in argument order.
        foreach (var a in actions)
            b.onClick.AddListener(a);
        return b;
    }

    static Slider Slide(string name, Transform parent, UnityAction change)
    {
        var s = Make.Obj<Slider>(name, parent);
        // The range is 0 to 8 in whole steps, starting full. The value is set before the listener
        // is added, so building the slider does not call change, and change ignores the new value.
        s.maxValue = 8;
        s.wholeNumbers = true;
        s.value = 8;
        s.onValueChanged.AddListener(v => change());
        return s;
    }

    static Toggle Tog(string name, Transform parent, bool on, UnityAction<bool> change)
    {
        var t = Make.Obj<Toggle>(name, parent);
        // isOn is set before the listener is added, so the starting state does not fire change.
        t.isOn = on;
        t.onValueChanged.AddListener(change);
        return t;
    }
}
