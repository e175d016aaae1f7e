/*
 * Reads the command-line options, builds the scene, runs two seconds of frames and then carries
 * out one text command per input line through Host until a quit, a quit request or the end of
 * input. Host turns each command into simulated input, button calls, collision messages or frame
 * steps. Most commands then run SettleSeconds of frames so that delayed effects finish before the
 * next line. Host finds objects by slash-separated name paths. It starts from MainScene.Canvas or
 * MainScene.Root and ignores "(Clone)" in names. "show" prints the camera, the current level's
 * children and the texts of the active panels.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The console start: options, the scene, then one command a line from standard input.
/// Options: --width N --height N (Screen), --channel NAME (the SDK channel), --ads (ads on).
/// </summary>
public static class Program
{
    /// <summary>
    /// Returns 2 after printing usage for any unknown argument, and 0 when the command loop ends.
    /// </summary>
    public static int Main(string[] args)
    {
        bool ads = false;
        for (int i = 0; i < args.Length; i++)
        {
            // next is null when the option is the last argument.
            string next = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                // i++ skips the value this option used.
                case "--width": Screen.width = int.Parse(next); i++; break;
                case "--height": Screen.height = int.Parse(next); i++; break;
                case "--channel": TJ.DevKit.KBI<TJ.DevKit.APP.Manager>.instance.channel = next; i++; break;
                case "--ads": ads = true; break;
                default:
                    System.Console.Error.WriteLine("usage: Example [--width N] [--height N] [--channel NAME] [--ads]");
                    return 2;
            }
        }
        if (ads)
        {
            // The --ads option sets this global and is also passed to Build as isOpenAd.
            // isTestPackage keeps its default of false.
            TJCfg.adOpen = true;
        }

        MainScene.Build(ads);
        // Two seconds is 60 frames of 1/30 s, so the scene starts up before the first command is
        // read.
        Host.Step(2f);

        TextWriter output = System.Console.Out;
        string line;
        // The loop checks the quit flag and the application's quit request before reading, so
        // nothing more is read after "quit".
        while (!Host.Finished && !Application.QuitRequested && (line = System.Console.ReadLine()) != null)
        {
            try
            {
                Host.Run(line, output);
            }
            catch (System.Exception e)
            {
                // An exception is printed in full and the loop goes on with the next line.
                output.WriteLine("error: " + e);
            }
            // Flushed after each command so that a process reading the output sees each reply at
            // once.
            output.Flush();
        }
        // Unity writes PlayerPrefs when the application quits.
        PlayerPrefs.Save();
        return 0;
    }
}

/// <summary>
/// The command runner, shared by the console loop and the tests. It plays the part of Unity's
/// frame loop, input and physics contacts, and reads the canvas for "show".
/// </summary>
public static class Host
{
    /// <summary>
    /// Every simulated frame advances the engine by this fixed step.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    /// <summary>Frames run after each command (except wait, show and quit) so fades and delays finish.</summary>
    public static float SettleSeconds = 2f;

    /// <summary>True once a "quit" command was read.</summary>
    public static bool Finished { get; set; }

    const string Usage = "usage: click PATH | type PATH TEXT | wait SECONDS | key escape | tap | drag X1 Y1 X2 Y2 | hit PATH NAME"
        + " | pointer ui|scene | focus on|off | show | quit";

    /// <summary>Runs frames of 1/30 s for the given time.</summary>
    public static void Step(float seconds)
    {
        // Rounded to whole frames: 2 s gives 60 frames, while 0.01 s gives 0.3, which rounds to 0
        // frames, so no frame runs.
        int frames = (int)System.Math.Round(seconds / FrameTime);
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(FrameTime);
        }
    }

    public static void Run(string line, TextWriter output)
    {
        // A null line counts as empty. Blank lines and lines starting with "#" are skipped without
        // being echoed.
        line = (line ?? "").Trim();
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return;
        }
        output.WriteLine("> " + line);
        int space = line.IndexOf(' ');
        // The command is split at the first space: "drag 1 2 3 4" gives cmd "drag" and rest "1 2 3
        // 4".
        string cmd = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();

        switch (cmd)
        {
            case "click":
                // Frames are only run when the command worked; a failed lookup prints an error and
                // leaves the scene as it was.
                if (Click(rest, output)) Step(SettleSeconds);
                break;
            case "type":
                if (Type(rest, output)) Step(SettleSeconds);
                break;
            case "wait":
                float seconds;
                // Invariant culture, so "0.5" parses the same on any locale. Negative values and
                // text are rejected.
                if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0f)
                    Step(seconds);
                else
                    output.WriteLine("error: wait needs a number of seconds");
                break;
            case "key":
                if (rest != "escape")
                {
                    output.WriteLine("error: only 'key escape' is known");
                    break;
                }
                // One frame runs with the key pressed so scripts can see it, then the usual settle
                // time follows.
                Input.PressKey(KeyCode.Escape);
                Engine.Step(FrameTime);
                Step(SettleSeconds);
                break;
            case "tap":
                // The tap happens at whatever Input.mousePosition already holds; in this runner
                // only drag changes it.
                Input.PressMouse(0);
                Engine.Step(FrameTime);
                Input.ReleaseMouse(0);
                Step(SettleSeconds);
                break;
            case "drag":
                if (Drag(rest, output)) Step(SettleSeconds);
                break;
            case "hit":
                if (Hit(rest, output)) Step(SettleSeconds);
                break;
            case "pointer":
                // Only a flag is set here and no frame runs.
                if (rest == "ui" || rest == "scene")
                    EventSystem.PointerOverUI = rest == "ui";
                else
                    output.WriteLine("error: pointer ui|scene");
                break;
            case "focus":
                if (rest == "on" || rest == "off")
                {
                    // The focus change is sent to all objects, like the engine's own focus
                    // callback.
                    Engine.SendToAll("OnApplicationFocus", rest == "on");
                    Step(SettleSeconds);
                }
                else
                    output.WriteLine("error: focus on|off");
                break;
            case "show":
                Show(output);
                break;
            case "quit":
                // Setting Finished ends the loop in Main before the next line is read.
                Finished = true;
                break;
            default:
                output.WriteLine(Usage);
                break;
        }
    }

    // ---- commands ----

    static bool Click(string path, TextWriter output)
    {
        // The path is resolved under the canvas. Only the first Button on the object is checked
        // and used.
        GameObject go = FindUnder(CanvasObj(), path);
        if (go == null)
        {
            output.WriteLine("error: not found: " + path);
            return false;
        }
        Button[] buttons = go.GetComponents<Button>();
        if (buttons.Length == 0)
        {
            output.WriteLine("error: not a button: " + path);
            return false;
        }
        // A button on a hidden object or a disabled button counts as not shown, and that is
        // checked before interactable.
        if (!go.activeInHierarchy || !buttons[0].enabled)
        {
            output.WriteLine("error: not shown: " + path);
            return false;
        }
        if (!buttons[0].interactable)
        {
            output.WriteLine("error: not interactable: " + path);
            return false;
        }
        // onClick is invoked directly, without any pointer events or raycast.
        buttons[0].onClick.Invoke();
        return true;
    }

    /// <summary>"type PATH TEXT": the path is the shortest prefix of words that names an input field.</summary>
    static bool Type(string rest, TextWriter output)
    {
        // Growing word prefixes are tried as paths. For "type Panel/Name Field hi there",
        // "Panel/Name" is tried first, then "Panel/Name Field", and the first one with an
        // InputField gets "hi there".
        string[] words = rest.Split(' ');
        for (int k = 1; k <= words.Length; k++)
        {
            string path = string.Join(" ", words, 0, k);
            GameObject go = FindUnder(CanvasObj(), path);
            if (go == null) continue;
            InputField[] fields = go.GetComponents<InputField>();
            if (fields.Length == 0) continue;
            // If the path used every word, the field is set to an empty string.
            fields[0].text = k < words.Length ? string.Join(" ", words, k, words.Length - k) : "";
            return true;
        }
        output.WriteLine("error: no input field in: " + rest);
        return false;
    }

    /// <summary>"drag X1 Y1 X2 Y2" (screen pixels): press at the first point, move to the second over ten frames, release.</summary>
    static bool Drag(string rest, TextWriter output)
    {
        // Exactly four numbers are needed, all parsed with the invariant culture.
        string[] words = rest.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        float[] p = new float[4];
        bool ok = words.Length == 4;
        for (int i = 0; ok && i < 4; i++) ok = float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out p[i]);
        if (!ok)
        {
            output.WriteLine("error: drag X1 Y1 X2 Y2");
            return false;
        }
        // The drag takes twelve frames: one with the button pressed, ten moves and one after the
        // release. For "drag 0 0 100 0" the moves put x at 10, 20 and so on up to 100.
        const int moves = 10;
        Input.mousePosition = new Vector3(p[0], p[1], 0f);
        Input.PressMouse(0);
        Engine.Step(FrameTime);
        for (int i = 1; i <= moves; i++)
        {
            float k = (float)i / moves;
            Input.mousePosition = new Vector3(p[0] + (p[2] - p[0]) * k, p[1] + (p[3] - p[1]) * k, 0f);
            Engine.Step(FrameTime);
        }
        Input.ReleaseMouse(0);
        // This frame lets scripts see the release.
        Engine.Step(FrameTime);
        return true;
    }

    /// <summary>"hit PATH NAME": the object at PATH gets OnCollisionEnter2D with NAME's collider.</summary>
    static bool Hit(string rest, TextWriter output)
    {
        // The split is at the last space, so the path may contain spaces, as in "Level (3)/Ball",
        // but the collider name cannot.
        int last = rest.LastIndexOf(' ');
        if (last < 0)
        {
            output.WriteLine("error: hit PATH NAME");
            return false;
        }
        string path = rest.Substring(0, last).Trim();
        string name = rest.Substring(last + 1);

        // The target has to exist and be active; an inactive object counts as not found.
        GameObject obj = FindInScene(path);
        if (obj == null || !obj.activeInHierarchy)
        {
            output.WriteLine("error: not found: " + path);
            return false;
        }

        // The collider: the last active object of that name under the same root (the newest
        // spawned item for "point"), else any active object of that name.
        GameObject other = null;
        // Without a break, the last active match in hierarchy order wins, which for "point" is the
        // most recently added item.
        foreach (GameObject go in Walk(RootOf(obj.transform).gameObject))
        {
            if (Clean(go.name) == name) other = go;
        }
        // If nothing matches under that root, GameObject.Find looks for an active object by exact
        // name.
        if (other == null) other = GameObject.Find(name);
        Collider2D collider = null;
        if (other != null)
        {
            foreach (Collider2D c in other.GetComponents<Collider2D>())
            {
                // The first enabled Collider2D on that object is used.
                if (c.enabled) { collider = c; break; }
            }
        }
        if (collider == null)
        {
            output.WriteLine("error: no active collider named " + name);
            return false;
        }
        // The collision is delivered by SendMessage, so every OnCollisionEnter2D on the target
        // object receives it and no physics runs.
        obj.SendMessage("OnCollisionEnter2D", new Collision2D(collider));
        return true;
    }

    /// <summary>
    /// Prints one world line, then a header and text lines for each active canvas child that has a
    /// BasePanel.
    /// </summary>
    static void Show(TextWriter output)
    {
        GameObject canvas = CanvasObj();
        if (canvas == null)
        {
            output.WriteLine("error: no canvas");
            return;
        }
        // The world: the camera, and the current level's children ("dynamic" where the body is not kinematic).
        GameFacade facade = GameFacade.Instance;
        // Prints "none" when there is no facade or camera.
        string world = "scene: camera " + (facade != null && facade.mainCamera != null ? facade.mainCamera.transform.position.ToString() : "none");
        GameObject level = facade != null && facade.LevelMng != null ? facade.LevelMng.currentLevelObj : null;
        if (level != null)
        {
            world += "; " + Clean(level.name) + ":";
            for (int i = 0; i < level.transform.childCount; i++)
            {
                Transform child = level.transform.GetChild(i);
                Rigidbody2D[] bodies = child.gameObject.GetComponents<Rigidbody2D>();
                // A child is marked "dynamic" when its first Rigidbody2D is not kinematic;
                // children without a body just show name and position.
                world += (i > 0 ? "," : "") + " " + Clean(child.name) + " " + child.position + (bodies.Length > 0 && !bodies[0].isKinematic ? " dynamic" : "");
            }
        }
        output.WriteLine(world);
        for (int i = 0; i < canvas.transform.childCount; i++)
        {
            GameObject panel = canvas.transform.GetChild(i).gameObject;
            // Only direct children of the canvas are treated as panels.
            if (!panel.activeInHierarchy || panel.GetComponents<BasePanel>().Length == 0) continue;
            output.WriteLine("[" + Clean(panel.name) + "]");
            foreach (GameObject go in Walk(panel))
            {
                foreach (Text t in go.GetComponents<Text>())
                {
                    // Only enabled Text components with non-empty text are printed, each with its
                    // path from the canvas.
                    if (t.enabled && !string.IsNullOrEmpty(t.text))
                        output.WriteLine("  " + PathOf(go.transform, canvas.transform) + ": " + t.text);
                }
            }
        }
    }

    // ---- scene lookups (no Find/GetComponent on objects, which would make placeholder parts) ----

    static GameObject CanvasObj()
    {
        // The built scene's canvas comes first; otherwise the facade's canvas is used, and null if
        // there is neither.
        if (MainScene.Canvas != null) return MainScene.Canvas;
        GameFacade facade = GameFacade.Instance;
        return facade != null && facade.canvas != null ? facade.canvas.gameObject : null;
    }

    /// <summary>Drops "(Clone)" from a name.</summary>
    public static string Clean(string name)
    {
        // "Level (3)(Clone)" becomes "Level (3)".
        return name.Replace("(Clone)", "").Trim();
    }

    /// <summary>The child whose name matches (Clone ignored), an active one first.</summary>
    static Transform Child(Transform parent, string name)
    {
        // The first active match is returned at once. Otherwise the first inactive match is
        // returned, or null if no name matches.
        Transform found = null;
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform c = parent.GetChild(i);
            if (Clean(c.name) != name) continue;
            if (c.gameObject.activeInHierarchy) return c;
            if (found == null) found = c;
        }
        return found;
    }

    /// <summary>The object at a slash-separated path under the given object.</summary>
    public static GameObject FindUnder(GameObject start, string path)
    {
        // Each segment is trimmed and looked up among the direct children of the previous one, so
        // "A / B" finds the same object as "A/B".
        if (start == null) return null;
        Transform t = start.transform;
        foreach (string seg in path.Split('/'))
        {
            t = Child(t, seg.Trim());
            if (t == null) return null;
        }
        return t.gameObject;
    }

    /// <summary>A path from the scene's root objects (the built scene's top objects or any active object found by name).</summary>
    public static GameObject FindInScene(string path)
    {
        // The first segment is looked up directly under the built root; if it is missing or
        // inactive, an active clone and then an active object of that name are searched for.
        // Levels sit under the Prefabs holder, so "Level (3)/Ball" falls through to finding "Level
        // (3)(Clone)".
        int slash = path.IndexOf('/');
        string first = slash < 0 ? path : path.Substring(0, slash);
        string rest = slash < 0 ? null : path.Substring(slash + 1);

        Transform top = MainScene.Root != null ? Child(MainScene.Root.transform, first) : null;
        if (top == null || !top.gameObject.activeInHierarchy)
        {
            GameObject go = GameObject.Find(first + "(Clone)");
            if (go == null) go = GameObject.Find(first);
            top = go != null ? go.transform : null;
        }
        if (top == null) return null;
        return rest == null ? top.gameObject : FindUnder(top.gameObject, rest);
    }

    static Transform RootOf(Transform t)
    {
        // Climbs until the parent is the built root or there is no parent, so an object inside the
        // built scene gives its top object under the root, such as "Scripts".
        while (t.parent != null && (MainScene.Root == null || t.parent != MainScene.Root.transform))
        {
            t = t.parent;
        }
        return t;
    }

    /// <summary>Active objects under (and including) the given one, in hierarchy order.</summary>
    static IEnumerable<GameObject> Walk(GameObject go)
    {
        // An inactive object is skipped along with its whole subtree. Otherwise the object comes
        // first, followed by its children depth first.
        if (!go.activeInHierarchy) yield break;
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            foreach (GameObject c in Walk(go.transform.GetChild(i).gameObject))
            {
                yield return c;
            }
        }
    }

    /// <summary>
    /// Names are joined up to, but not including, stop. If stop is not an ancestor, the path runs
    /// up to the top object.
    /// </summary>
    static string PathOf(Transform t, Transform stop)
    {
        string path = Clean(t.name);
        while (t.parent != null && t.parent != stop)
        {
            t = t.parent;
            path = Clean(t.name) + "/" + path;
        }
        return path;
    }
}
