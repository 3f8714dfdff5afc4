// The start program: plays the part of the Unity player. It loads a scene, runs frames and reads typed commands.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Loads the scene named by the first argument, or StartScene if there is none. It then runs
    /// one command per input line until input ends or a line trims to quit; empty results print
    /// nothing.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "StartScene");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string output = Run(line);
            if (output.Length > 0) { Console.WriteLine(output); }
        }
    }

    /// <summary>
    /// Set after the first Start, so later calls only reset and reload. Registering again would add
    /// a second SceneLoaded handler and print each scene name twice.
    /// </summary>
    static bool registered;

    public static void Start(string scene)
    {
        if (!registered)
        {
            Scenes.Register();
            Engine.SceneLoaded += name => Console.WriteLine("scene " + name);
            registered = true;
        }
        Engine.Reset();
        Engine.LoadScene(scene);
        Engine.Frame();
    }

    // One typed command; returns what it prints.
    public static string Run(string line)
    {
        // A null separator splits on any whitespace and RemoveEmptyEntries drops the gaps, so "tap
        // InputMove 10 20" yields four words.
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) { return ""; }
        try
        {
            switch (w[0])
            {
                case "click":
                    // Several active objects can share a name; the first one that carries a Button
                    // wins.
                    Button button = Active(w[1]).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null);
                    if (button == null) { return "no active button " + w[1]; }
                    button.onClick.Invoke();
                    Engine.Frame();
                    return "";
                case "tap":
                case "drag":
                    var data = new PointerEventData(null) { position = new Vector2(Number(w[2]), Number(w[3])) };
                    // tap needs an object with IPointerDownHandler and drag needs one with
                    // IDragHandler, so a same-named panel without the right handler is skipped.
                    GameObject target = Active(w[1]).FirstOrDefault(o => w[0] == "tap" ? o.GetComponent<IPointerDownHandler>() != null : o.GetComponent<IDragHandler>() != null);
                    if (target == null) { return "no active panel " + w[1]; }
                    if (w[0] == "tap") { target.GetComponent<IPointerDownHandler>().OnPointerDown(data); }
                    else { target.GetComponent<IDragHandler>().OnDrag(data); }
                    Engine.Frame();
                    return "";
                case "mouse":
                    // The mouse is set down only for the single Engine.Frame call, then set up
                    // again at the origin.
                    Input.SetMouse(true, new Vector3(Number(w[1]), Number(w[2]), 0));
                    Engine.Frame();
                    Input.SetMouse(false, Vector3.zero);
                    return "";
                case "wait":
                    Engine.Run(Number(w[1]));
                    return "";
                case "show":
                    return Show();
                case "peer":
                    // Any second word other than join or ready calls Leave.
                    string said = w[1] == "join" ? SecondDevice.Join() : w[1] == "ready" ? SecondDevice.Ready() : SecondDevice.Leave();
                    Engine.Frame();
                    return said;
                default:
                    return "unknown command: " + w[0];
            }
        }
        catch (IndexOutOfRangeException)
        {
            return "missing argument: " + line;
        }
        catch (FormatException)
        {
            return "not a number: " + line;
        }
    }

    /// <summary>
    /// Invariant culture makes "1.5" parse on any machine; "1,5" throws a FormatException, which
    /// Run reports.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Builds the root-first path, for example UiCanvas/ShotLeft for ShotLeft under UiCanvas.
    /// </summary>
    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    // Active objects named NAME, or whose path ends with A/B.
    static System.Collections.Generic.IEnumerable<GameObject> Active(string name)
    {
        // The leading slash keeps "Button" from matching a path that ends in "StartButton".
        // Inactive objects, and objects under inactive parents, are skipped.
        return Engine.SceneObjects.Where(o => o.activeInHierarchy && (o.name == name || PathOf(o.transform).EndsWith("/" + name)));
    }

    /// <summary>
    /// Lists the scene name, then each active Text as "path: text", then each active object with a
    /// Collider2D as its name with x and y to two decimals, for example "TopTank (0.00, 3.00)".
    /// </summary>
    public static string Show()
    {
        var sb = new StringBuilder(Engine.CurrentScene);
        foreach (GameObject o in Engine.SceneObjects.Where(o => o.activeInHierarchy))
        {
            Text text = o.GetComponent<Text>();
            if (text != null) { sb.Append("\n").Append(PathOf(o.transform)).Append(": ").Append(text.text); }
        }
        foreach (GameObject o in Engine.SceneObjects.Where(o => o.activeInHierarchy && o.GetComponent<Collider2D>() != null))
        {
            Vector3 p = o.transform.position;
            sb.Append("\n").Append(o.name).Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.00}, {1:0.00})", p.x, p.y));
        }
        return sb.ToString();
    }
}
