/*
 * Runs the game without a window, driven by text commands. Main starts the host, which registers
 * the code-built scenes, loads "Begin" and runs a second of frames. It then passes each line from
 * standard input to Execute until a "quit" command or the end of input. Commands find objects by
 * walking the active hierarchy and matching the end of each object's path. They act through a
 * button's onClick, simulated mouse or touch input, setting a field's value, or broadcasting
 * lifecycle messages. Each action is followed by Engine.Step so the next frame sees it. Problems
 * are printed as lines starting with "error:" instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The engine's part: loads the first scene, runs frames and turns typed commands into input.
public static class Host
{
    public static void Start()
    {
        // The builders must be registered before the first load, because "Begin" is created from
        // the builder registered under that name.
        SceneBuilder.RegisterAll();
        SceneManager.LoadScene("Begin");
        // Runs one second of game time before any command is read.
        Engine.Run(1f);
    }

    public static void Wait(float seconds) => Engine.Run(seconds);

    /// <summary>
    /// Depth-first pre-order walk. Each path is the object names from the root joined by "/", for
    /// example "GameUIController/ViewGamePlay".
    /// </summary>
    static IEnumerable<(GameObject go, string path)> Walk()
    {
        var stack = new Stack<(Transform, string)>();
        var roots = Engine.Roots;
        // Roots are pushed in reverse so that the first root is popped, and so listed, first.
        for (int i = roots.Count - 1; i >= 0; i--)
        {
            stack.Push((roots[i].transform, roots[i].name));
        }
        while (stack.Count > 0)
        {
            var (t, path) = stack.Pop();
            // Children are pushed only after their parent is yielded, so an inactive object hides
            // its whole subtree.
            if (!t.gameObject.activeSelf)
            {
                continue;
            }
            yield return (t.gameObject, path);
            for (int i = t.childCount - 1; i >= 0; i--)
            {
                stack.Push((t.GetChild(i), path + "/" + t.GetChild(i).name));
            }
        }
    }

    /// <summary>
    /// Matches whole names only, because both sides get a leading slash. "Canvas/Shop/Buy" matches
    /// "Buy" and "Shop/Buy" but not "uy". A null name never matches.
    /// </summary>
    static bool Matches(string path, string name) => name != null && ("/" + path).EndsWith("/" + name);

    public static GameObject Find(string name, int n = 1)
    {
        foreach (var (go, path) in Walk())
        {
            // n counts matches in walk order, and the nth match is the one where --n reaches 0. An
            // n of 0 or less never reaches 0, so Find returns null.
            if (Matches(path, name) && --n == 0)
            {
                return go;
            }
        }
        return null;
    }

    public static bool Click(string name, int n = 1)
    {
        GameObject go = Find(name, n);
        if (go == null)
        {
            return false;
        }
        Button button = go.GetComponent<Button>();
        // Only an enabled, interactable Button is invoked directly; any other object falls back to
        // a tap at its position.
        if (button != null && button.enabled && button.interactable)
        {
            button.onClick.Invoke();
            Engine.Step();
            return true;
        }
        Vector3 p = go.transform.position;
        // World objects are projected to screen pixels through the main camera. A UI object's
        // position is used as a screen point as it stands.
        if (!(go.transform is RectTransform) && Camera.main != null)
        {
            p = Camera.main.WorldToScreenPoint(p);
        }
        Tap(p.x, p.y, name);
        // True means the object was found, even when Tap then reports its point as off the screen.
        return true;
    }

    // A phone has no touch outside its screen: such a point is reported, not pressed.
    public static void Tap(float x, float y, string what = "the point")
    {
        // The edges count as on screen, so a point at exactly Screen.width or Screen.height is
        // still pressed.
        if (x < 0 || y < 0 || x > Screen.width || y > Screen.height)
        {
            Console.WriteLine($"error: {what} is off the screen, at {x:0} {y:0}");
            return;
        }
        Input.SetMouse(new Vector3(x, y), true);
        Engine.Step();
    }

    static void Touch(float x, float y, TouchPhase phase)
    {
        Input.SetTouch(new Touch { position = new Vector2(x, y), phase = phase });
        Engine.Step();
    }

    public static void Swipe(float x1, float y1, float x2, float y2, float seconds)
    {
        Touch(x1, y1, TouchPhase.Began);
        // The number of movement frames is the duration over the fixed step, rounded, with a
        // minimum of one. If FixedStep were 0.02, a 0.5 second swipe would give 25 Moved frames.
        int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FixedStep));
        for (int i = 1; i <= frames; i++)
        {
            // k runs from 1/frames up to exactly 1, so the last move lands on the end point. A
            // swipe that starts and ends on the same point reports Stationary instead of Moved.
            float k = (float)i / frames;
            Touch(x1 + (x2 - x1) * k, y1 + (y2 - y1) * k, x1 == x2 && y1 == y2 ? TouchPhase.Stationary : TouchPhase.Moved);
        }
        Touch(x2, y2, TouchPhase.Ended);
        // Clears the touch after Ended so that later frames see no finger down.
        Input.SetTouch(null);
    }

    public static bool Type(string name, string text)
    {
        // Fails, returning false, when the object is missing or has no legacy UI InputField.
        InputField field = Find(name)?.GetComponent<InputField>();
        if (field == null)
        {
            return false;
        }
        field.text = text;
        Engine.Step();
        return true;
    }

    public static bool Toggle(string name)
    {
        Toggle toggle = Find(name)?.GetComponent<Toggle>();
        if (toggle == null)
        {
            return false;
        }
        toggle.isOn = !toggle.isOn;
        Engine.Step();
        return true;
    }

    public static List<string> Look(string name = null)
    {
        var lines = new List<string>();
        foreach (var (go, path) in Walk())
        {
            // Unlike Find, this accepts the name anywhere in the path as whole segments. "look
            // Shop" therefore lists every text under an object named Shop as well.
            if (name != null && !("/" + path + "/").Contains("/" + name + "/"))
            {
                continue;
            }
            // A legacy UI Text is preferred; TextMeshPro text is used only when there is no Text.
            string text = go.GetComponent<Text>()?.text ?? go.GetComponent<TMP_Text>()?.text;
            if (text != null)
            {
                lines.Add(path + ": " + text);
            }
        }
        if (name == null)
        {
            // Immediate-mode GUI labels are added only to an unfiltered look.
            GUI.Labels.ForEach(label => lines.Add("label: " + label));
        }
        return lines;
    }

    public static void Pause()
    {
        Engine.Broadcast("OnApplicationPause", true);
        Engine.Step();
    }

    public static void Resume()
    {
        Engine.Broadcast("OnApplicationPause", false);
        Engine.Step();
    }

    /// <summary>
    /// Broadcasts the message without stepping a frame.
    /// </summary>
    public static void Quit() => Engine.Broadcast("OnApplicationQuit");

    /// <summary>
    /// Invariant culture, so "0.5" parses the same way in every locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // Runs one command line; false when the line asks to quit.
    public static bool Execute(string line)
    {
        // Split into at most three parts, so that the text of "type Name hello world" keeps its
        // spaces as "hello world".
        string[] a = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string arg = a.Length > 1 ? a[1] : null;
        bool found = true;
        try
        {
            switch (a.Length == 0 ? "" : a[0])
            {
                case "": break;
                case "wait": Wait(F(arg)); break;
                case "click": found = Click(arg, a.Length > 2 ? int.Parse(a[2]) : 1); break;
                case "tap": Tap(F(arg), F(a[2])); break;
                case "swipe":
                    // A swipe needs five numbers (x1 y1 x2 y2 seconds), so the whole line is split
                    // again.
                    string[] s = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Swipe(F(s[1]), F(s[2]), F(s[3]), F(s[4]), F(s[5]));
                    break;
                case "type": found = Type(arg, a.Length > 2 ? a[2] : ""); break;
                case "toggle": found = Toggle(arg); break;
                case "look": Look(arg).ForEach(Console.WriteLine); break;
                case "pause": Pause(); break;
                case "resume": Resume(); break;
                // Returns before the not-found check, and this false is what ends Main's loop.
                case "quit": Quit(); return false;
                default: Console.WriteLine("error: unknown command: " + a[0]); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentNullException)
        {
            // Covers missing arguments (index errors), unparsable numbers, and a null argument
            // given to F. Any other exception propagates.
            Console.WriteLine("error: bad arguments: " + line.Trim());
        }
        // Only click, type and toggle can clear found.
        if (!found)
        {
            Console.WriteLine("error: no such object: " + arg);
        }
        return true;
    }
}

public static class Program
{
    /// <summary>
    /// A "quit" command broadcasts the quit itself and returns early. Only end of input reaches the
    /// Quit call below.
    /// </summary>
    public static void Main()
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Host.Execute(line))
            {
                return;
            }
        }
        Host.Quit();
    }
}
