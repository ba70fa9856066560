/*
 * The typed commands that stand in for the touch screen, and the screen printed as text. A
 * command runs frames of the engine: a tap is a touch that begins and ends, a drag a touch that
 * moves, a pinch two touches that move apart or together, a click presses a button, and wait lets
 * game time pass.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns typed command lines into engine calls and prints the scene back as text. Pointing commands
/// resolve a world position, convert it to screen pixels through Camera.main, and pass Touch values
/// to Engine.Frame one frame at a time. Click and type find an object by path and invoke its
/// UnityEvent directly, with no touch. Find and Walk share one path syntax: Walk prints a child's
/// name when no sibling shares it and "#index" otherwise, and Find accepts both, so a path read
/// from show output can be given back to tap, click or type. Every gesture and event ends with a
/// frame that has no touches.
/// </summary>
public class Commands
{
    private readonly TextWriter output;

    public Commands(TextWriter output)
    {
        this.output = output;
        // Whatever the engine writes through Output goes to the same writer as the replies to
        // commands, so both appear in one stream.
        Engine.Output = output.WriteLine;
    }

    /// <summary>Runs one command line; returns false for quit.</summary>
    public bool Execute(string line)
    {
        // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the empty
        // pieces, so "tap   1.5  -2" gives ["tap", "1.5", "-2"].
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // A blank or whitespace-only line does nothing and keeps the caller's read loop going.
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "tap":
                // Exactly three words mean world coordinates; otherwise words[1] is a path and the
                // object's transform position is tapped, its z dropped by the cast. A missing word
                // throws IndexOutOfRangeException and a bad number FormatException, and Program
                // reports both.
                Tap(words.Length == 3 ? new Vector2(Number(words[1]), Number(words[2])) : (Vector2)Find(words[1]).transform.position);
                break;
            case "drag":
                // All four numbers are world coordinates: x and y of the start, then x and y of
                // the end.
                Drag(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])));
                break;
            case "pinch":
                // The number is in screen pixels: a positive value spreads the two fingers apart,
                // a negative one brings them together.
                Pinch(Number(words[1]));
                break;
            case "click":
                Click(words[1]);
                break;
            case "type":
                // The text is the rest of the line joined with single spaces, so runs of spaces
                // collapse and "type PATH" on its own sets an empty text.
                Type(words[1], string.Join(" ", words.Skip(2)));
                break;
            case "wait":
                Engine.Run(Number(words[1]));
                break;
            case "show":
                // Write rather than WriteLine, because Show already ends each of its lines.
                output.Write(Show());
                break;
            case "pause":
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                // Unlike pause, which runs no frame, resume runs one frame at once.
                Engine.Frame();
                break;
            case "quit":
                Engine.Quit();
                // False makes Program return from its read loop.
                return false;
            default:
                // An unknown keyword is reported but still returns true, so reading continues.
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    /// <summary>
    /// Invariant culture makes "1.5" parse on any system locale; "1,5" throws FormatException.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>The object at PATH: names from a root joined by '/', where #N picks the Nth child.</summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        // An active root of that name is preferred, falling back to an inactive one, so a hidden
        // panel can still be reached by path.
        GameObject current = Engine.Roots.FirstOrDefault(r => r.name == parts[0] && r.activeInHierarchy) ?? Engine.Roots.FirstOrDefault(r => r.name == parts[0]);
        foreach (string part in parts.Skip(1))
        {
            if (current == null)
            {
                // Once a part matches nothing, the rest are skipped and the exception below
                // reports the whole path.
                break;
            }
            List<Transform> children = current.transform.Cast<Transform>().ToList();
            // "#N" indexes all children, inactive ones included, which is the numbering Walk
            // prints; an index past the end yields null. A part like "#x" that is not a number is
            // matched as an ordinary name, again preferring an active child.
            Transform next = part.StartsWith("#") && int.TryParse(part.Substring(1), out int index)
                ? (index < children.Count ? children[index] : null)
                : children.FirstOrDefault(c => c.name == part && c.gameObject.activeInHierarchy) ?? children.FirstOrDefault(c => c.name == part);
            current = next == null ? null : next.gameObject;
        }
        if (current == null)
        {
            throw new ArgumentException("no object at " + path);
        }
        return current;
    }

    /// <summary>
    /// The loading scene builds no camera, so every gesture fails with this message until scene 1
    /// has loaded.
    /// </summary>
    private static Vector2 ToScreen(Vector2 world) => Camera.main != null ? Camera.main.WorldToScreenPoint(world) : throw new ArgumentException("no camera yet");

    private static Touch Finger(int id, Vector2 position, Vector2 delta, TouchPhase phase)
    {
        // fingerId is what tells the two pinch fingers apart across frames.
        return new Touch { fingerId = id, position = position, deltaPosition = delta, phase = phase };
    }

    private void Tap(Vector2 world)
    {
        Vector2 screen = ToScreen(world);
        // Begin and end at the same point with zero delta, in two separate frames, then a frame
        // with no touches.
        Engine.Frame(Finger(0, screen, Vector2.zero, TouchPhase.Began));
        Engine.Frame(Finger(0, screen, Vector2.zero, TouchPhase.Ended));
        Engine.Frame();
    }

    private void Drag(Vector2 from, Vector2 to)
    {
        Vector2 start = ToScreen(from), end = ToScreen(to);
        // The movement is spread over 20 Moved frames. From screen (0, 0) to (100, 0) each step
        // advances 5 pixels with delta (5, 0), and step 20 lands exactly on (100, 0).
        const int steps = 20;
        Engine.Frame(Finger(0, start, Vector2.zero, TouchPhase.Began));
        Vector2 previous = start;
        for (int i = 1; i <= steps; i++)
        {
            Vector2 position = start + (end - start) * ((float)i / steps);
            Engine.Frame(Finger(0, position, position - previous, TouchPhase.Moved));
            previous = position;
        }
        Engine.Frame(Finger(0, end, Vector2.zero, TouchPhase.Ended));
        Engine.Frame();
    }

    private void Pinch(float distance)
    {
        // The pinch is always centred on the screen, whatever the camera shows.
        Vector2 center = new Vector2(Screen.width / 2f, Screen.height / 2f);
        const int steps = 10;
        // Closing pinches start wider by the distance, so the fingers end 400 pixels apart instead
        // of crossing. For -200 the spacing starts at 600 and falls by 20 per step to 400; for 300
        // it starts at 400 and ends at 700.
        float spacing = 400f + Math.Max(0f, -distance);
        Engine.Frame(Finger(0, center - new Vector2(spacing / 2f, 0f), Vector2.zero, TouchPhase.Began), Finger(1, center + new Vector2(spacing / 2f, 0f), Vector2.zero, TouchPhase.Began));
        for (int i = 1; i <= steps; i++)
        {
            // Each finger moves half of one step, in opposite directions: for a distance of 300
            // the spacing grows 30 per frame and each delta is 15 pixels.
            float step = distance / steps / 2f;
            spacing += distance / steps;
            Engine.Frame(Finger(0, center - new Vector2(spacing / 2f, 0f), new Vector2(-step, 0f), TouchPhase.Moved), Finger(1, center + new Vector2(spacing / 2f, 0f), new Vector2(step, 0f), TouchPhase.Moved));
        }
        Engine.Frame(Finger(0, center - new Vector2(spacing / 2f, 0f), Vector2.zero, TouchPhase.Ended), Finger(1, center + new Vector2(spacing / 2f, 0f), Vector2.zero, TouchPhase.Ended));
        Engine.Frame();
    }

    private void Click(string path)
    {
        Button button = Find(path).GetComponent<Button>();
        // A missing, inactive, disabled or non-interactable button is reported, and no frame runs.
        if (button == null || !button.gameObject.activeInHierarchy || !button.enabled || !button.IsInteractable())
        {
            output.WriteLine("can't be pressed: " + path);
            return;
        }
        // The click is invoked on the event directly, so no touch or pointer input takes part.
        button.onClick.Invoke();
        Engine.Frame();
    }

    private void Type(string path, string text)
    {
        TMP_InputField field = Find(path).GetComponent<TMP_InputField>();
        field.text = text;
        // Setting text alone does not call the listeners; onEndEdit is invoked with the same text,
        // as ending an edit would.
        field.onEndEdit.Invoke(text);
        Engine.Frame();
    }

    /// <summary>The screen as text: money and average, the active texts and buttons, the camera, the machines and the resources on the floor.</summary>
    public string Show()
    {
        StringWriter s = new StringWriter(CultureInfo.InvariantCulture);
        // GameObject.Find only returns active objects, so the money line appears only while
        // MoneyTxt is active in the game scene.
        GameObject money = GameObject.Find("MoneyTxt"), average = GameObject.Find("AverageText");
        if (money != null)
        {
            s.WriteLine("money: " + money.GetComponent<TextMeshProUGUI>().text + "   average: " + average.GetComponent<Text>().text + " /s");
        }
        Camera camera = Camera.main;
        if (camera != null)
        {
            s.WriteLine($"camera: ({F(camera.transform.position.x)}, {F(camera.transform.position.y)}) size {F(camera.orthographicSize)}");
        }
        // Cameras and tagged roots are left out; top-level resources, for example, are listed by
        // tag further down instead.
        foreach (GameObject root in Engine.Roots.Where(r => r.activeInHierarchy && r.GetComponent<Camera>() == null && r.tag == "Untagged"))
        {
            Walk(root, root.name, s);
        }
        GameObject covers = GameObject.Find("LockedSpaces");
        if (covers != null)
        {
            // The count is the number of children under LockedSpaces, inactive ones included.
            s.WriteLine("locked tiles: " + covers.transform.childCount);
        }
        GameObject[] machines = GameObject.FindGameObjectsWithTag("Machine");
        s.WriteLine("machines: " + machines.Length);
        foreach (GameObject m in machines)
        {
            MachineController c = m.GetComponent<MachineController>();
            Vector3 p = m.transform.position;
            // Row comes from the grid position's y and column from its x; rotation is the z angle
            // in degrees.
            s.WriteLine($"  {c.machineId} row {F(c.gameGridPosition.y)} col {F(c.gameGridPosition.x)} rotation {F(m.transform.eulerAngles.z)} at ({F(p.x)}, {F(p.y)})");
        }
        // Resources with a parent are left out, so only top-level ones count as on the floor.
        GameObject[] resources = GameObject.FindGameObjectsWithTag("Resource").Where(r => r.transform.parent == null).ToArray();
        s.WriteLine("resources on the floor: " + resources.Length);
        foreach (GameObject r in resources)
        {
            Resource resource = r.GetComponent<ResourceController>().resource;
            Vector3 p = r.transform.position;
            // The null-conditional operators print an empty id and quantity when the controller
            // has no resource set.
            s.WriteLine($"  {resource?.id} x{resource?.quantity} at ({F(p.x)}, {F(p.y)})");
        }
        return s.ToString();
    }

    /// <summary>
    /// Two decimals in invariant culture: 1.919 prints "1.92" and 4.8f prints "4.8".
    /// </summary>
    private static string F(float value) => Math.Round(value, 2).ToString(CultureInfo.InvariantCulture);

    private static void Walk(GameObject g, string path, StringWriter s)
    {
        Button button = g.GetComponent<Button>();
        string text = g.GetComponent<Text>()?.text ?? g.GetComponent<TextMeshProUGUI>()?.text;
        TMP_InputField input = g.GetComponent<TMP_InputField>();
        Image image = g.GetComponent<Image>();
        // Each object gets at most one line, the first kind that matches in this order: button,
        // input, text, bar, resource image.
        if (button != null)
        {
            string label = string.Join(" | ", Labels(g));
            // The label joins every non-empty text in active descendants, so a button with
            // children "Sound" and "ON" shows "Sound | ON".
            s.WriteLine($"  [button] {path} \"{label}\"{(button.enabled && button.IsInteractable() ? "" : " (can't be pressed)")}");
        }
        else if (input != null)
        {
            s.WriteLine($"  [input] {path} \"{input.text}\"");
        }
        else if (text != null && !HasButtonAbove(g))
        {
            s.WriteLine($"  {path}: \"{text}\"");
        }
        else if (image != null && image.fillAmount < 1f)
        {
            s.WriteLine($"  [bar] {path} filled {F(image.fillAmount)}");
        }
        else if (image != null && image.sprite != null && image.sprite.name.StartsWith("RESOURCES_") && !HasButtonAbove(g))
        {
            s.WriteLine($"  [image] {path} {image.sprite.name}");
        }
        List<Transform> children = g.transform.Cast<Transform>().ToList();
        for (int i = 0; i < children.Count; i++)
        {
            GameObject child = children[i].gameObject;
            // Inactive children and grid tiles are skipped along with their whole subtrees;
            // objects that printed nothing are still descended into.
            if (!child.activeSelf || child.tag == "EditingGridElement")
            {
                continue;
            }
            // The index i counts every child, skipped ones included, matching the numbering that
            // Find uses for "#N".
            bool unique = children.Count(c => c.name == child.name) == 1;
            Walk(child, path + "/" + (unique ? child.name : "#" + i), s);
        }
    }

    private static bool HasButtonAbove(GameObject g)
    {
        // Every ancestor up to the root is checked, not just the parent.
        for (Transform t = g.transform.parent; t != null; t = t.parent)
        {
            if (t.GetComponent<Button>() != null)
            {
                return true;
            }
        }
        return false;
    }

    private static IEnumerable<string> Labels(GameObject g)
    {
        // Depth-first over the children only, not g itself; an inactive child is skipped together
        // with everything under it.
        foreach (Transform t in g.transform)
        {
            if (!t.gameObject.activeSelf)
            {
                continue;
            }
            string text = t.GetComponent<Text>()?.text ?? t.GetComponent<TextMeshProUGUI>()?.text;
            if (!string.IsNullOrEmpty(text))
            {
                yield return text;
            }
            foreach (string inner in Labels(t.gameObject))
            {
                yield return inner;
            }
        }
    }
}
