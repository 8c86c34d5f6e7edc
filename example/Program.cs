// The host: does the phone engine's part. It sets the screen and save folder, loads the first scene,
// and turns typed commands, one a line, into frames and input. Frames run only inside commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Every argument other than "--ai" is taken as the save folder, so the last one wins: "--ai a
    /// b" turns on the hero's AI and saves under b, and with no arguments saves go to a saves
    /// folder in the working directory.
    /// </summary>
    public static void Main(string[] args)
    {
        string saves = Path.Combine(Directory.GetCurrentDirectory(), "saves");
        foreach (string arg in args)
        {
            if (arg == "--ai") Scenes.WithAI = true;
            else saves = arg;
        }
        // Set before the first scene loads, since CameraSize fits the camera to the screen's shape
        // on Awake and Tree maps positions onto these pixels.
        EngineHost.SetScreen(720, 1280);
        EngineHost.SetPersistentDataPath(saves);
        Scenes.Register();
        SceneManager.LoadScene("Loader");

        string line;
        // Reading ends at end of input, when the engine asks to quit, or when Run returns false
        // for "quit"; QuitRequested is checked before each read, so a quit raised by the last
        // command stops the loop before another line is read.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && Commands.Run(line))
        {
        }
    }
}

public static class Commands
{
    /// <summary>
    /// Every message of this class goes through this delegate, so assigning another one redirects
    /// all of them.
    /// </summary>
    public static Action<string> Print = Console.WriteLine;

    const string Usage = "Commands: tap X Y, key NAME, click PATH, drag PATH VALUE, wait SECONDS, look, quit";

    // Runs one command line; false on quit.
    public static bool Run(string line)
    {
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return true;
        float x, y;
        KeyCode key;
        // The key joins the verb and the count of its arguments, so "tap 100 200" matches "tap 2";
        // a wrong count, or a when clause that fails as in "wait abc", falls to the default and
        // prints the usage.
        switch (a[0] + " " + (a.Length - 1))
        {
            case "quit 0":
                return false;
            case "look 0":
                Look();
                break;
            case "wait 1" when Number(a[1], out x):
                EngineHost.Run(x);
                break;
            // One Step follows the touch, so its effect shows within a single frame; coordinates
            // are screen pixels, as Look prints them.
            case "tap 2" when Number(a[1], out x) && Number(a[2], out y):
                EngineHost.Touch(new Vector3(x, y));
                EngineHost.Step();
                break;
            // Case is ignored, and Enum.TryParse also takes a number, so "key space" and "key 32"
            // both give KeyCode.Space.
            case "key 1" when Enum.TryParse(a[1], true, out key):
                EngineHost.PressKey(key);
                EngineHost.Step();
                break;
            case "click 1":
                Click(a[1]);
                break;
            case "drag 2" when Number(a[2], out x):
                Drag(a[1], x);
                break;
            default:
                Print("Unknown command: " + line.Trim() + ". " + Usage);
                break;
        }
        return true;
    }

    static bool Number(string s, out float value)
    {
        // Invariant culture keeps "0.5" meaning a half on any machine; NumberStyles.Float also
        // allows a sign, surrounding spaces and an exponent such as "1e-1".
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    // The object at PATH (root name, then a Transform.Find path), or null.
    public static GameObject Find(string path)
    {
        // The part before the first slash names a root and the rest is searched under it, so
        // "Canvas/Start/Play" finds Play under the root Canvas's child Start; roots sharing a name
        // are tried in turn and the first holding the path wins.
        int slash = path.IndexOf('/');
        string root = slash < 0 ? path : path.Substring(0, slash);
        foreach (GameObject go in EngineHost.Roots)
        {
            if (go && go.name == root)
            {
                Transform t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
                if (t) return t.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Prints why and returns null when the object is missing or switched off by itself or an
    /// ancestor.
    /// </summary>
    static GameObject Active(string path)
    {
        GameObject go = Find(path);
        if (!go) Print(path + " not found");
        else if (!go.activeInHierarchy) Print(path + " is inactive");
        else return go;
        return null;
    }

    static void Click(string path)
    {
        GameObject go = Active(path);
        if (!go) return;
        // Down, up, then click, the order a real tap delivers them; each goes only to the first
        // component that handles it, and one frame is stepped afterwards.
        PointerEventData e = new PointerEventData();
        IPointerDownHandler down = go.GetComponent<IPointerDownHandler>();
        if (down != null) down.OnPointerDown(e);
        IPointerUpHandler up = go.GetComponent<IPointerUpHandler>();
        if (up != null) up.OnPointerUp(e);
        IPointerClickHandler click = go.GetComponent<IPointerClickHandler>();
        if (click != null) click.OnPointerClick(e);
        EngineHost.Step();
    }

    static void Drag(string path, float value)
    {
        GameObject go = Active(path);
        if (!go) return;
        // Only a ScrollRect can be dragged; the value goes straight into its normalized position
        // between OnBeginDrag and OnEndDrag, on x for a horizontal scroll and on y otherwise.
        ScrollRect scroll = go.GetComponent<ScrollRect>();
        if (!scroll)
        {
            Print(path + " is not a scroll");
            return;
        }
        PointerEventData e = new PointerEventData();
        IBeginDragHandler begin = go.GetComponent<IBeginDragHandler>();
        if (begin != null) begin.OnBeginDrag(e);
        if (scroll.horizontal) scroll.horizontalNormalizedPosition = value;
        else scroll.verticalNormalizedPosition = value;
        IDragHandler drag = go.GetComponent<IDragHandler>();
        if (drag != null) drag.OnDrag(e);
        IEndDragHandler end = go.GetComponent<IEndDragHandler>();
        if (end != null) end.OnEndDrag(e);
        EngineHost.Step();
    }

    // The scene's name and its active objects: Text texts, positions (world objects also the screen point to tap).
    public static void Look()
    {
        Print("Scene " + SceneManager.GetActiveScene().name);
        foreach (GameObject go in EngineHost.Roots)
        {
            if (go && go.activeSelf) Tree(go.transform, "  ");
        }
    }

    static void Tree(Transform t, string indent)
    {
        string s = indent + t.name;
        Text text = t.GetComponent<Text>();
        if (text) s += " \"" + text.text + "\"";
        if (((Vector2)t.position).magnitude > 0) s += " " + (Vector2)t.position;
        Camera cam = Camera.main;
        if (cam && t.GetComponent<Collider2D>())
        {
            // The screen's corners in world space; a position is mapped linearly between them, so
            // an object midway across gives x = Screen.width / 2, which is 360 on the 720-wide
            // screen.
            Vector3 min = cam.ScreenToWorldPoint(Vector3.zero), max = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
            s += string.Format(" tap {0:0} {1:0}", (t.position.x - min.x) / (max.x - min.x) * Screen.width, (t.position.y - min.y) / (max.y - min.y) * Screen.height);
        }
        Enemy enemy = t.GetComponent<Enemy>();
        if (enemy && enemy.State == EnemyState.Dead) s += " dead";
        Print(s);
        foreach (Transform child in t)
        {
            if (child.gameObject.activeSelf) Tree(child, indent + "  ");
        }
    }
}
