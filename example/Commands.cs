/*
 * Turns one typed line into input for the running game and returns a reply string. Run splits the
 * line on whitespace, checks the argument count against Args and hands the lowercased command to
 * Do. Number-parse failures and any other exception from Do become reply text. Each input command
 * in Do sets input through Host and then steps at least one frame, turning world coordinates into
 * screen points through the main camera. State builds a multi-line report from whichever known
 * objects the scene holds. It reads private fields through Field and wraps fragile reads in Safe,
 * so one failed read prints "?".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The typed commands: each runs frames or inputs on the stand-in and returns the line it prints.
public static class Commands
{
    /// <summary>
    /// Shown in replies for missing arguments and unknown commands, and by the help command.
    /// </summary>
    const string Help = "commands: frames N, wait S, press X Y, move X Y, release, drag X1 Y1 X2 Y2, tap X Y, rclick X Y, touch X Y [X2 Y2], key NAME[+NAME] [S], scroll D, button NAME, toggle NAME, slider NAME V, scene NAME, state";

    /// <summary>
    /// Arguments each command needs after its word; release, state and help are absent and so take
    /// none.
    /// </summary>
    static readonly Dictionary<string, int> Args = new Dictionary<string, int> { { "frames", 1 }, { "wait", 1 }, { "press", 2 }, { "move", 2 }, { "tap", 2 }, { "rclick", 2 }, { "touch", 2 }, { "drag", 4 }, { "key", 1 }, { "scroll", 1 }, { "button", 1 }, { "toggle", 1 }, { "slider", 2 }, { "scene", 1 } };

    public static string Run(string line)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries folds runs of it; a
        // blank line yields an empty reply.
        var a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
            return "";
        int need;
        // a.Length includes the command word, so the check rejects fewer than need arguments:
        // "drag 0 0" has 3 parts against 4 and fails, while "touch 1 2" has 3 against 2 and runs.
        // Extra words pass.
        if (Args.TryGetValue(a[0].ToLowerInvariant(), out need) && a.Length <= need)
            return "missing argument in: " + line.Trim() + " (" + Help + ")";
        try
        {
            return Do(a[0].ToLowerInvariant(), a);
        }
        catch (FormatException)
        {
            // Raised by int.Parse or F when an argument is not a number.
            return "bad number in: " + line.Trim();
        }
        catch (Exception e)
        {
            // Any other failure is reported by exception type and message instead of leaving Run.
            return "error: " + e.GetType().Name + ": " + e.Message;
        }
    }

    /// <summary>
    /// Returns the reply line; each input command steps at least one frame, so the game sees the
    /// input before the reply comes back.
    /// </summary>
    static string Do(string cmd, string[] a)
    {
        switch (cmd)
        {
            case "frames": Host.Step(int.Parse(a[1])); return "ran " + a[1] + " frames";
            case "wait": Host.RunSeconds(F(a[1])); return "waited " + a[1] + " s";
            case "press": Mouse(0, a, true); return "pressed at " + a[1] + " " + a[2];
            // Button -1 leaves the buttons as they are, so moving after a press keeps dragging.
            case "move": Mouse(-1, a, true); return "moved to " + a[1] + " " + a[2];
            // Releases at wherever the pointer last was.
            case "release": Host.SetMouseButton(0, false); Host.Step(1); return "released";
            // Press and release take one frame each, at the same point.
            case "tap": Mouse(0, a, true); Mouse(0, a, false); return "tapped " + a[1] + " " + a[2];
            case "rclick": Mouse(1, a, true); Mouse(1, a, false); return "right-clicked " + a[1] + " " + a[2];
            case "drag":
                Mouse(0, a, true);
                // Ten held moves reach i tenths of the way: a drag from 0 0 to 10 0 visits x 1, 2
                // and so on up to 10. With the press and the release that makes 12 frames. The
                // empty first entry fills index 0, because Mouse reads a[1] and a[2].
                for (int i = 1; i <= 10; i++)
                    Mouse(-1, new[] { "", Lerp(a[1], a[3], i), Lerp(a[2], a[4], i) }, true);
                Host.SetMouseButton(0, false);
                Host.Step(1);
                return "dragged " + a[1] + " " + a[2] + " to " + a[3] + " " + a[4];
            case "key":
                var keys = new List<KeyCode>();
                // Names are matched without regard to case and joined by "+", as in LeftShift+Z;
                // one unknown name returns before any key is pressed.
                foreach (string name in a[1].Split('+'))
                    if (Enum.TryParse(name, true, out KeyCode key)) keys.Add(key); else return "no key named " + name;
                keys.ForEach(k => Host.SetKey(k, true));
                // Keys stay held for S seconds when given, otherwise for one frame, and are
                // released in a further frame.
                if (a.Length > 2) Host.RunSeconds(F(a[2])); else Host.Step(1);
                keys.ForEach(k => Host.SetKey(k, false));
                Host.Step(1);
                return "pressed key " + string.Join("+", keys);
            case "touch":
                // Fingers at the world points for one frame; touches in frames that follow each other make one gesture.
                Host.SetTouches(Enumerable.Range(0, a.Length / 2).Select(i => (Vector2)Camera.main.WorldToScreenPoint(new Vector3(F(a[2 * i + 1]), F(a[2 * i + 2]), 0))).ToArray());
                Host.Step(1);
                // Called with no points, so the fingers lift after the one frame.
                Host.SetTouches();
                return "touched " + string.Join(" ", a.Skip(1));
            case "scroll":
                // The wheel value lasts one frame and is reset to 0.
                Host.SetAxis("Mouse ScrollWheel", F(a[1]));
                Host.Step(1);
                Host.SetAxis("Mouse ScrollWheel", 0);
                return "scrolled " + a[1];
            case "button":
                var b = Find<Button>(a[1]);
                // Find also returns null for a disabled component, so the first message covers
                // both a missing and a disabled button.
                if (b == null || !b.interactable)
                    return (b == null ? "no active, enabled button " : "button not interactable: ") + a[1];
                // Invoking onClick runs its listeners directly, without pointer events.
                b.onClick.Invoke();
                Host.Step(1);
                return "clicked " + a[1];
            case "toggle":
                var t = Find<Toggle>(a[1]);
                if (t == null)
                    return "no active toggle " + a[1];
                // Setting isOn raises the toggle's onValueChanged, just as a click does.
                t.isOn = !t.isOn;
                Host.Step(1);
                return "toggled " + a[1] + " " + (t.isOn ? "on" : "off");
            case "slider":
                var s = Find<Slider>(a[1]);
                if (s == null)
                    return "no active slider " + a[1];
                // Moves the handle as a drag does: through each whole step on the way.
                float to = Mathf.Clamp(F(a[2]), s.minValue, s.maxValue);
                // On a whole-number slider, the value moves one unit at a time while more than 1
                // away, for at most 100 steps. From 0 to 3 it takes 1 and 2, then the assignment
                // below sets 3; a slider without whole numbers jumps straight there.
                for (int i = 0; i < 100 && s.wholeNumbers && Mathf.Abs(to - s.value) > 1; i++)
                    s.value += Math.Sign(to - s.value);
                s.value = to;
                Host.Step(1);
                return "slider " + a[1] + " = " + s.value;
            case "scene": Host.LoadScene(a[1]); Host.Step(1); return "loaded scene " + a[1];
            case "state": return State();
            case "help": return Help;
        }
        return "unknown command " + cmd + " (" + Help + ")";
    }

    /// <summary>
    /// Parses with the invariant culture, so "1.5" reads the same whatever the machine's locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Returns the point i tenths of the way from x to y, as invariant text for Mouse to parse
    /// again: x 0, y 10 and i 3 give "3".
    /// </summary>
    static string Lerp(string x, string y, int i) { return (F(x) + (F(y) - F(x)) * i / 10f).ToString(CultureInfo.InvariantCulture); }

    // Puts the pointer at the world point a[1], a[2] (through the main camera), sets the button (-1: none) and runs a frame.
    static void Mouse(int button, string[] a, bool held)
    {
        Host.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(F(a[1]), F(a[2]), 0)));
        if (button >= 0)
            Host.SetMouseButton(button, held);
        Host.Step(1);
    }

    /// <summary>
    /// GameObject.Find sees only active objects, so this yields null for an inactive or missing
    /// object, a missing component or a disabled one.
    /// </summary>
    static T Find<T>(string name) where T : Behaviour
    {
        var go = GameObject.Find(name);
        var c = go == null ? null : go.GetComponent<T>();
        return c != null && c.enabled ? c : null;
    }

    /// <summary>
    /// Reads a private instance field by reflection; a missing field throws, which Safe or Run then
    /// reports.
    /// </summary>
    static object Field(object o, string name)
    {
        return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    /// <summary>
    /// The read runs inside the try, so a missing object or component gives "?" instead of ending
    /// the report.
    /// </summary>
    static string Safe(Func<object> f)
    {
        try { return Convert.ToString(f(), CultureInfo.InvariantCulture); } catch { return "?"; }
    }

    /// <summary>
    /// Prints x and y to at most two decimals and drops z: (1.234, -5, 0) gives "(1.23, -5)".
    /// </summary>
    static string P(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", v.x, v.y); }

    /// <summary>
    /// Each section is printed only when its object is found; the lines are joined with newlines
    /// and the trailing break trimmed.
    /// </summary>
    static string State()
    {
        var o = new StringBuilder();
        Action<string> L = s => o.AppendLine(s);
        var cam = Camera.main;
        L("scene " + SceneManager.GetActiveScene().name + ", frame " + Host.Frame + ", time scale " + Time.timeScale);
        if (cam != null)
            L("camera at " + P(cam.transform.position) + " size " + Safe(() => cam.orthographicSize) + " angle " + Safe(() => cam.transform.eulerAngles.z));
        L("controls locked " + GameUtilities.GameControlsLocked);
        var fly = UnityEngine.Object.FindObjectOfType<MainMenuFlycam>();
        if (fly != null)
        {
            var ws = GameObject.Find("WorldSelect");
            // For each level button: complete, open or locked from its world Animator's bools, a
            // medal when goal is above 0, and selected when its LevelBox is active.
            L("menu mount " + fly.CurrentMountNo + ", levels: " + string.Join(", ", ws.GetComponentsInChildren<LevelSelectButton>().Select(l => l.name + Safe(() => l.World.GetComponent<Animator>().GetBool("complete") ? " complete" : l.World.GetComponent<Animator>().GetBool("unlocked") ? " open" : " locked") + (l.treeAni != null && l.treeAni.GetInteger("goal") > 0 ? " medal " + l.treeAni.GetInteger("goal") : "") + (l.LevelBox.activeSelf ? " selected" : ""))));
            // Counts the active children under each MMfaeries.
            L("faeries shown per world: " + string.Join(", ", ws.GetComponentsInChildren<MMfaeries>().Select(m => Enumerable.Range(0, m.transform.childCount).Count(i => m.transform.GetChild(i).gameObject.activeSelf))));
            var title = GameObject.Find("Title");
            // The title counts as shown unless its Animator's Off bool is set; the other panels
            // are listed whenever GameObject.Find sees them.
            L("menu panels: title " + (title != null && !title.GetComponent<Animator>().GetBool("Off") ? "shown" : "off") + string.Concat(new[] { "Credits", "Thanks", "ResetWarning" }.Where(n => GameObject.Find(n) != null).Select(n => ", " + n + " shown")));
        }
        var tc = UnityEngine.Object.FindObjectOfType<TurnController>();
        if (tc != null)
            L("turn " + tc.TurnNumber + ", world phase " + TurnController.WorldPhase);
        var rm = UnityEngine.Object.FindObjectOfType<ResourceManager>();
        if (rm != null)
        {
            L("water tokens " + rm.waterTokens + ", preview distance " + Safe(() => rm.previewDistRemaining) + " (" + Safe(() => rm.previewWaterTokensRemaining) + " tokens), protected " + rm.isProtected + ", rock smash turns " + rm.BreakRocksCountDown);
            // The collected resources come from a private list, read through Field.
            L("collected " + Safe(() => string.Join(", ", ((IEnumerable)Field(rm, "activeResources")).Cast<Resource>().Select(r => r.name + " " + r.Type + " " + r.SizeOfResource))));
        }
        var gauge = UnityEngine.Object.FindObjectOfType<ButtonGauge>();
        if (gauge != null)
            L("gauge text '" + Safe(() => gauge.NumberTokens.text) + "', play button " + Safe(() => gauge.PlayButton.gameObject.activeInHierarchy) + ", grow button " + Safe(() => gauge.GrowButton.gameObject.activeInHierarchy));
        var gh = UnityEngine.Object.FindObjectOfType<GrowHeight>();
        if (gh != null)
            L("tree tier " + gh.currTierIndex + ", next cost " + Safe(() => gh.CostToNextTier) + ", next-level button " + Safe(() => gh.nextLevelButton.GetComponent<Image>().enabled) + ", tiers to win " + gh.TiersToUnlockNextLevel);
        var rs = UnityEngine.Object.FindObjectOfType<RootSystem>();
        if (rs != null)
        {
            // Reads the private roots list, skipping destroyed entries; the tip is each root's
            // last point.
            foreach (RootPath r in ((IEnumerable)Field(rs, "roots")).Cast<RootPath>().Where(r => r != null))
            {
                var pts = r.GetRootPoints();
                L("root " + r.name + ": " + pts.Length + " points, tip " + P(pts[pts.Length - 1]) + (r.IsFrozen ? ", frozen" : "") + ((bool)Field(r, "growing") ? ", growing" : "") + (r.HasPlannedBranch ? ", planned branch" : "") + ", drawn path " + r.pathPoints.Count);
            }
            L("planned branches " + Safe(() => ((ICollection)Field(rs, "plannedBranches")).Count) + ", hold to branch " + rs.HoldToBranch);
        }
        var le = UnityEngine.Object.FindObjectOfType<LevelEditor>();
        var dp = UnityEngine.Object.FindObjectOfType<DrawEnemyPath>();
        if (le != null)
            L("editor placed: " + string.Join(", ", ((Transform)Field(le, "resourceHolder")).Cast<Transform>().Select(t => t.name + " " + P(t.position))) + "; " + dp.name + " recorded: " + string.Join(" ", dp.PathPoints.Select(p => P(p.transform.position))));
        var old = UnityEngine.Object.FindObjectOfType<OldTutorial>();
        if (old != null)
            L("old tutorial phase " + old.phaseNumber + " '" + GameObject.Find("TutorialText").GetComponent<Text>().text + "', banner " + (UnityEngine.Object.FindObjectOfType<Banner>() is Banner b ? string.Join(" ", b.GetComponentsInChildren<TextMesh>().Select(t => t.text)) : "hidden") + ", root line " + Safe(() => GameObject.FindGameObjectWithTag("RootCollider").GetComponent<LineRenderer>().enabled));
        var cards = UnityEngine.Object.FindObjectOfType<CardTokenController>();
        if (cards != null)
            L("tree card " + (cards.transform.GetChild(0).GetComponent<Animator>().GetBool("T1") ? "open" : "closed") + ", water bars " + string.Concat(cards.GetComponentsInChildren<Image>().Where(i => i.name == "Bar").Select(i => i.color.Equals(Color.grey) ? "-" : "o")) + ", need " + GameObject.Find("NeedFill").GetComponent<Image>().fillAmount);
        var screens = GameObject.Find("WinFailScreensCanvas");
        if (screens != null)
        {
            // The canvas's second and third children are read as the win and fail screens.
            var win = screens.transform.GetChild(1);
            var lose = screens.transform.GetChild(2);
            L("win screen " + (win.gameObject.activeSelf ? "shown: " + Safe(() => win.GetComponent<WinScreenText>().TextBox.text) : "hidden"));
            L("fail screen " + (lose.gameObject.activeSelf ? "shown: " + Safe(() => lose.GetComponent<LoseScreenText>().TextBox.text) : "hidden"));
        }
        var gm = GameObject.Find("GameManager");
        if (gm != null)
            L("game manager screens shown: " + string.Join(", ", Enumerable.Range(0, gm.transform.childCount).Select(i => gm.transform.GetChild(i).gameObject).Where(g => g.activeSelf).Select(g => g.name)));
        var fairy = UnityEngine.Object.FindObjectOfType<FairyNotificationController>();
        if (fairy != null)
        {
            // A missing tab controller or cloud controller gives an empty list, so the line still
            // prints.
            var tabs = UnityEngine.Object.FindObjectOfType<UiTabAnimatorActivation>()?.GetComponentsInChildren<Animator>() ?? new Animator[0];
            var clouds = UnityEngine.Object.FindObjectOfType<CloudController>()?.spawnedclouds ?? new List<GameObject>();
            L("speech bubble " + (GameObject.Find("SpeechBubble") != null ? "shown" : "hidden") + ", slide menu open " + Safe(() => GameObject.Find("SlideMenu").GetComponent<Animator>().GetBool("Open")) + ", radial fill " + Safe(() => GameObject.Find("RadialWater").GetComponent<Image>().fillAmount) + ", world canvas " + Safe(() => GameObject.Find("WorldCanvas").GetComponent<Canvas>().renderMode));
            L("tree card flags " + string.Join(", ", tabs.Select(c => c.name + string.Concat(new[] { "T1", "T2", "T3" }.Where(t => c.GetBool(t)).Select(t => " " + t)))) + "; clouds at x " + string.Join(" ", clouds.Select(c => c.transform.position.x.ToString("0.#", CultureInfo.InvariantCulture))));
        }
        var tb = UnityEngine.Object.FindObjectOfType<TextboxPopup>();
        if (tb != null)
            L("tutorial '" + Safe(() => tb.transform.GetChild(0).GetComponent<Text>().text) + "'" + (tb.IsMinimized ? ", minimised" : ""));
        var save = SaveScript.AMD;
        L("save: levels [" + string.Join(",", save.Levels) + "], highest completed " + save.HighestCompletedLevel + ", world " + save.WhichWorld + " level " + save.WhichLevel + ", last menu " + save.LastMenuOpen + ", tokens " + save.NoOfTokens + ", tier " + save.GetCurrentTierOfLevel());
        L("settings: master " + PlayerPrefs.GetFloat("MasterVol") + " dB, music " + PlayerPrefs.GetFloat("MusicVol") + " dB, sfx " + PlayerPrefs.GetFloat("SFXVol") + " dB, hand " + PlayerPrefs.GetInt("WhatHand") + ", vibration " + VibrateDevice.enableVibration);
        var sc = UnityEngine.Object.FindObjectOfType<SoundControl>();
        if (sc != null)
            L("mixer " + string.Join(", ", new[] { "MasterVol", "MusicVol", "SoundFXVol" }.Select(n => { float v; return n + " " + (sc.MasterMixer.GetFloat(n, out v) ? v.ToString() : "unset"); })) + "; sliders master " + sc.MasterSlide.value + " music " + sc.MusicSlide.value + " sfx " + sc.SFXSlide.value + "; muted master " + sc.MasterTog.isOn + " music " + sc.MusicTog.isOn + " sfx " + sc.SFXTog.isOn);
        // Concatenates the names of the four enums in this order; the lines below pair names[i]
        // with the i-th AudioSource on AudioPlayer.
        var names = new[] { typeof(AudioPlayer.InGameSFX), typeof(AudioPlayer.BackgroundMusic), typeof(AudioPlayer.Ambience), typeof(AudioPlayer.MenuSFX) }.SelectMany(Enum.GetNames).ToArray();
        if (AudioPlayer.instance != null)
        {
            var src = AudioPlayer.instance.GetComponents<AudioSource>();
            // Sources 12 to 14 count as music, listed while playing.
            var music = Enumerable.Range(12, 3).Where(i => src[i].isPlaying).Select(i => names[i]);
            // The other sources among the first 24 count as sounds, listed with their play count
            // when above zero.
            var sounds = Enumerable.Range(0, 24).Where(i => (i < 12 || i > 14) && src[i].PlayCount > 0).Select(i => names[i] + " x" + src[i].PlayCount);
            o.Append("music playing: " + string.Join(", ", music) + "; sounds played: " + string.Join(", ", sounds));
        }
        return o.ToString().TrimEnd();
    }
}
