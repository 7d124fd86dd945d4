// The host's part: what Unity does when it runs the game's scene. It starts the engine stand-in
// with the scene, and turns typed commands into input, device settings and frames.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds what must last between commands: whether the scene's first frame has run, and how much
/// output Show has already reported, so that each Show prints only what is new.
/// </summary>
public static class Host
{
    /// <summary>
    /// The log text as it was at the last Show. The next Show prints only what was appended after
    /// it.
    /// </summary>
    static string shownLog = "";
    /// <summary>
    /// How many vibrations and app events Show has already printed. The next Show skips that many
    /// entries.
    /// </summary>
    static int shownVibrations, shownEvents;
    /// <summary>
    /// Stays false until a command that is not a setting runs the scene's first frame.
    /// </summary>
    static bool running;

    public static void Start(string saveDir)
    {
        // Clearing this puts off the first frame of the new scene until a command needs it, so
        // settings typed first still apply.
        running = false;
        shownLog = "";
        Engine.Start(saveDir, Scene.Build);
    }

    /// <summary>Runs one command and gives what it prints.</summary>
    public static string Command(string line)
    {
        // Runs of spaces collapse. For "axis  Horizontal 0.5", arg is "Horizontal", rest is "0.5"
        // and whole is "Horizontal 0.5".
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank or all-space line prints nothing and does not start the game.
        if (words.Length == 0) return "";
        var arg = words.Length > 1 ? words[1] : "";
        var rest = words.Length > 2 ? string.Join(" ", words.Skip(2)) : "";
        var whole = string.Join(" ", words.Skip(1));
        // Device, network and sign-in settings typed first hold before the first frame, which builds and wakes the scene.
        if (!running && !new[] { "net", "device", "signin", "gamepad" }.Contains(words[0]))
        {
            running = true;
            Engine.Frame();
        }
        switch (words[0])
        {
            // The second word must parse as a float, as in "wait 2.5". Otherwise float.Parse
            // throws, and the exception leaves Command.
            case "wait": Engine.Run(float.Parse(arg)); break;
            // The touch lands at x = arg, halfway up the screen. One frame then runs so the
            // scripts see it.
            case "tap": Input.Touch(new Vector3(float.Parse(arg), Screen.height / 2f, 0)); Engine.Frame(); break;
            case "click":
                // The object is looked up by every word after the command, so names with spaces
                // work.
                var target = Engine.Find(whole);
                if (target == null) return "no object " + whole + "\n";
                Input.Touch(new Vector3(Screen.width / 2f, Screen.height / 2f, 0), target);
                Engine.Frame();
                break;
            // The word must be a KeyCode member name, as in "key Space".
            case "key": Input.PressKey(Enum.Parse<KeyCode>(arg)); Engine.Frame(); break;
            case "button": Input.PressButton(arg); Engine.Frame(); break;
            // axis and tilt only store a value and run no frame. Scripts see it on the next frame
            // that a later command runs.
            case "axis": Input.SetAxis(arg, float.Parse(rest)); break;
            case "tilt": Input.SetTilt(float.Parse(arg)); break;
            // "gamepad none" leaves no joystick. "gamepad Xbox Controller" gives the single name
            // "Xbox Controller".
            case "gamepad": Input.SetJoysticks(arg == "none" ? new string[0] : new[] { arg + (rest == "" ? "" : " " + rest) }); break;
            // Any word other than "on", or no word at all, turns the connection off.
            case "net": Engine.Internet = arg == "on"; break;
            case "pause": Engine.Pause(true); break;
            case "resume": Engine.Pause(false); break;
            // "signin cancel" passes null in place of a name. Otherwise the second word and the
            // rest are passed as they are.
            case "signin": GraphServer.SignIn(arg == "cancel" ? null : arg, rest); break;
            case "device":
                // "screen" reads the third and fourth words as numbers, as in "device screen 1920
                // 1080".
                if (arg == "tv") Engine.Tv = rest == "on";
                else if (arg == "battery") Engine.Battery = int.Parse(rest);
                else if (arg == "vibration") Engine.Vibration = rest == "on";
                else if (arg == "accelerometer") Engine.Accelerometer = rest == "on";
                else if (arg == "fps") Engine.Fps = int.Parse(rest);
                else if (arg == "screen") { Engine.ScreenWidth = int.Parse(words[2]); Engine.ScreenHeight = int.Parse(words[3]); }
                else return "no device setting " + arg + "\n";
                break;
            case "type":
                // The null-conditional call means a missing object and an object without Text give
                // the same message.
                var field = Engine.Find(arg)?.GetComponent<Text>();
                if (field == null) return "no text field " + arg + "\n";
                field.text = rest;
                break;
            case "send":
                var receiver = Engine.Find(arg);
                if (receiver == null) return "no object " + arg + "\n";
                // The words after the object name are passed as the message name.
                receiver.SendMessage(rest);
                break;
            case "show": return Show();
            case "inspect": return Inspect(whole);
            default: return "unknown command " + words[0] + "\n";
        }
        // Commands that succeed print nothing. Only show, inspect and the error cases return text.
        return "";
    }

    static string Show()
    {
        var gm = _GM.instance;
        var s = new StringBuilder();
        s.AppendLine("counter: " + (gm.counter.enabled ? gm.counter.text : "hidden"));
        s.AppendLine("distance: " + gm.distance.text);
        s.AppendLine("best: " + gm.best.text);
        s.AppendLine("revives: " + Global.iReviveCount);
        // The checks run in priority order. A lost game reports "lost" even while its reviving,
        // counting or in-game flags are also set.
        var state = gm.bGameLost ? "lost" : gm.bIsReviving ? "reviving" : gm.bIsCounting ? "counting" : gm.bIsInGame ? "playing" : "menu";
        s.AppendLine("state: " + state + (gm.optionsMenu.bActive ? "; options open" : ""));
        s.AppendLine("quality: lod " + Global.lod + ", antialiasing " + QualitySettings.antiAliasing + ", sleep timeout " + Screen.sleepTimeout);
        var log = gm.LogText.text;
        // If shown "a\n" and now "a\nb\n", only "b\n" is new. A log that was cleared or rewritten
        // no longer starts with the old text, so all of it is printed.
        var added = log.StartsWith(shownLog) ? log.Substring(shownLog.Length) : log;
        shownLog = log;
        foreach (var l in added.Split('\n', StringSplitOptions.RemoveEmptyEntries)) s.AppendLine("log: " + l);
        foreach (var v in Engine.Vibrations.Skip(shownVibrations)) s.AppendLine("vibrated: " + string.Join(",", v));
        shownVibrations = Engine.Vibrations.Count;
        foreach (var e in GraphServer.AppEvents.Skip(shownEvents)) s.AppendLine("app event: " + e);
        shownEvents = GraphServer.AppEvents.Count;
        // Labels have no counter, so every Show lists all current ones.
        foreach (var l in Engine.Labels) s.AppendLine("gui: " + l);
        return s.ToString();
    }

    static string Inspect(string name)
    {
        var go = Engine.Find(name);
        if (go == null) return "no object " + name + "\n";
        var s = new StringBuilder();
        s.AppendLine(name + ": " + (go.activeInHierarchy ? "active" : "inactive") + " at " + go.transform.position + " tag " + go.tag + " layer " + go.layer);
        foreach (var c in go.GetComponents<Component>())
        {
            s.Append("  " + c.GetType().Name + ":");
            // Public instance fields are read for every component. Private ones are read only for
            // types in a UnityEngine namespace. A type with no namespace yields null here, which
            // "== true" treats as false.
            var bindings = BindingFlags.Instance | BindingFlags.Public | (c.GetType().Namespace?.StartsWith("UnityEngine") == true ? BindingFlags.NonPublic : 0);
            // The walk goes from the component's own type up to UnityEngine.Object, which it
            // leaves out. DeclaredOnly lists each field once, at the type that declares it.
            for (var t = c.GetType(); t != typeof(UnityEngine.Object); t = t.BaseType)
                foreach (var f in t.GetFields(bindings | BindingFlags.DeclaredOnly))
                    if (!f.Name.Contains("k__") && f.Name != "go") s.Append(" " + f.Name + "=" + Format(f.GetValue(c)));
            if (c is Behaviour b) s.Append(" enabled=" + b.enabled);
            s.AppendLine();
        }
        return s.ToString();
    }

    /// <summary>
    /// Strings come first because a string is also IEnumerable, and dictionaries come before other
    /// enumerables. Lists stop after 12 items. The "!o" test uses Unity's overloaded bool, so a
    /// destroyed object prints "destroyed" while "o is null" checks the plain reference.
    /// </summary>
    static string Format(object v) =>
        v is string str ? "\"" + str + "\"" :
        v is IDictionary d ? "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + ": " + Format(d[k]))) + "}" :
        v is IEnumerable e ? "[" + string.Join(", ", e.Cast<object>().Take(12).Select(Format)) + "]" :
        v is UnityEngine.Object o && !(o is null) ? (!o ? "destroyed" : o is Component || o is GameObject ? o.name : o.ToString()) :
        v?.ToString() ?? "null";
}
