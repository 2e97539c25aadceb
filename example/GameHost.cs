// The start: a console host that builds the game's two scenes (Scenes.cs), loads the menu and runs the frame loop
// on commands read from standard input, one a line: click, press, move, release, wait, trigger, collide, send, screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the state that carries from one command to the next: the pointer's last position and
/// target, and the per-name counters that number cloned objects until the next scene load.
/// </summary>
public static class GameHost
{
    /// <summary>
    /// Last position given to press, move or click; release reuses it, so "press - 10 20" then
    /// "release" lets go at (10, 20).
    /// </summary>
    static Vector2 pointer;
    /// <summary>
    /// What the pointer is over, handed to Input with every pointer change. Press sets it ("-"
    /// clears it), click sets it only for objects with a Collider, and it then stays for later move
    /// and release commands.
    /// </summary>
    static GameObject pointerTarget;
    // Objects the game makes from a prefab whose name ends in '#' get a number in its place: "CueRow#" -> "CueRow1".
    static readonly Dictionary<string, int> numbers = new Dictionary<string, int>();

    public static void Main(string[] args)
    {
        Setup();
        string line;
        // Setup runs once, then each input line is executed with its output on standard output.
        // The quit flag is checked before each read, so a command that asks to quit still
        // finishes, and end of input also ends the loop.
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            Execute(line, Console.Out);
        }
    }

    public static void Setup()
    {
        // Float text written later by ToString("F2") and ToString("F1") follows the current
        // culture, so this keeps a point as the decimal separator on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Build index 0 is the menu and 1 the game; loading an index calls the builder registered
        // for it.
        SceneManager.RegisterScene(0, Scenes.BuildMenu);
        SceneManager.RegisterScene(1, Scenes.BuildGame);
        // After the scene's Awake and before its Start, as the editor left the cards when it saved the scene.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            // Each scene numbers its clones from 1 again, so the first "CueRow#" made in a fresh
            // scene is CueRow1 whatever the previous scene had.
            numbers.Clear();
            // Only the menu scene has level cards, so only it gets their difficulty and properties
            // set here.
            if (scene.buildIndex == 0) Scenes.SetCardProperties();
        };
        // The menu loads and two frames run before any command is read, and clones made meanwhile
        // are named, so the first command can already address them by their numbered names.
        SceneManager.LoadScene(0);
        Engine.Frame();
        Engine.Frame();
        NameClones();
    }

    public static void Execute(string line, TextWriter output)
    {
        // Passing null as the separator splits on any whitespace, and empty entries are dropped,
        // so "click   Card1" gives two words.
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with '#' do nothing, not even clone naming.
        if (a.Length == 0 || a[0].StartsWith("#")) return;
        try
        {
            switch (a[0])
            {
                case "click":
                    Click(Need(a[1]));
                    break;
                case "press":
                    // The target is set before the position, since Pointer hands both to Input
                    // together; x and y are screen coordinates.
                    pointerTarget = a[1] == "-" ? null : Need(a[1]);
                    Pointer(new Vector2(Number(a[2]), Number(a[3])), true);
                    break;
                case "move":
                    Pointer(new Vector2(Number(a[1]), Number(a[2])), true);
                    break;
                case "release":
                    Pointer(pointer, false);
                    break;
                case "wait":
                    Engine.Run(Number(a[1]));
                    break;
                case "trigger":
                    // A has entered B: it stands where B is.
                    GameObject entering = Need(a[1]), other = Need(a[2]);
                    // The entering object takes the other's x and y but keeps its own z.
                    entering.transform.position = new Vector3(other.transform.position.x, other.transform.position.y, entering.transform.position.z);
                    // The other object's Collider is passed as the trigger partner; the frame
                    // after it lets the scripts react.
                    entering.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
                    Engine.Frame();
                    break;
                case "collide":
                    Collide(Need(a[1]), Need(a[2]));
                    break;
                case "send":
                    // An optional whole-number argument goes with the message, so "send NAME
                    // METHOD 3" passes 3; a non-integer argument gives the usage line.
                    Need(a[1]).SendMessage(a[2], a.Length > 3 ? (object)int.Parse(a[3]) : null);
                    Engine.Frame();
                    break;
                case "screen":
                    // With a name only that object and everything under it is printed; without
                    // one, the whole scene.
                    PrintScreen(a.Length > 1 ? Need(a[1]) : null, output);
                    Engine.Frame();
                    break;
                default:
                    output.WriteLine("? unknown command: " + a[0]);
                    break;
            }
        }
        catch (ArgumentException e)
        {
            // Need's failure lands here; its message already starts with "? ", like the other
            // error lines.
            output.WriteLine(e.Message);
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            // A missing word reads past the array end and a bad number fails to parse; both print
            // the usage line. Other exceptions are not caught here.
            output.WriteLine("? usage: click NAME | press NAME|- X Y | move X Y | release | wait SECONDS | trigger A B | collide A B | send NAME METHOD [INT] | screen [NAME]");
        }
        // Runs after every command, failed ones included, so objects made during it are numbered
        // before the next command names them.
        NameClones();
    }

    /// <summary>
    /// Only the invariant format is accepted: "0.5" parses, "0,5" fails and gives the usage line.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // The first active scene object of that name, else an inactive one.
    static GameObject Need(string name)
    {
        // An active object wins even when an inactive one of the same name comes earlier in
        // Engine.objects; among equals, the earlier one wins.
        GameObject go = Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy) ?? Engine.objects.FirstOrDefault(g => g.name == name);
        if (go == null) throw new ArgumentException("? no object named " + name);
        return go;
    }

    static void Pointer(Vector2 p, bool held)
    {
        pointer = p;
        Input.SetPointer(p, held, pointerTarget);
        // One frame is stepped after every pointer change so scripts see it.
        Engine.Frame();
    }

    static void Click(GameObject go)
    {
        // UI objects without a Collider are pressed with no target, as if over empty space.
        pointerTarget = go.GetComponent<Collider>() != null ? go : null;
        // The press lands on the object's screen point through the main camera and lasts one
        // frame.
        Pointer(Camera.main.WorldToScreenPoint(go.transform.position), true);
        // The release gets no frame of its own; the frame at the end is the one that sees it.
        Input.SetPointer(pointer, false, pointerTarget);
        Button button = go.GetComponent<Button>();
        try
        {
            // The listeners run only if the button is active, not hidden by an animator or a
            // transparent group above it, and interactable, so clicking a closed window's button
            // does nothing.
            if (button != null && go.activeInHierarchy && !Hidden(go.transform) && button.IsInteractable()) button.onClick.Invoke();
        }
        catch (Exception e)
        {
            // As the engine does with a script's exception: logged, and the frame goes on.
            Console.Error.WriteLine(e);
        }
        Engine.Frame();
    }

    // The plainest contact: bodies of equal mass meeting head on swap velocities.
    static void Collide(GameObject a, GameObject b)
    {
        Rigidbody ra = a.GetComponent<Rigidbody>(), rb = b.GetComponent<Rigidbody>();
        // Velocity of A relative to B, taken before the swap; a missing Rigidbody counts as
        // standing still. A moving at (2, 0) into B at rest gives (2, 0), after which A stops and
        // B moves at (2, 0).
        Vector3 relative = (ra != null ? ra.velocity : Vector3.zero) - (rb != null ? rb.velocity : Vector3.zero);
        // Only two bodies swap; an object striking one without a Rigidbody keeps its velocity.
        if (ra != null && rb != null)
        {
            Vector3 v = ra.velocity;
            ra.velocity = rb.velocity;
            rb.velocity = v;
        }
        a.SendMessage("OnCollisionEnter", new Collision(b.GetComponent<Collider>(), relative));
        // Each side is told of the other's collider and of the relative velocity as it sees it, so
        // B gets the negated value.
        b.SendMessage("OnCollisionEnter", new Collision(a.GetComponent<Collider>(), Vector3.zero - relative));
        Engine.Frame();
    }

    // A run of like objects (same name, same look) prints as one line: "StatBar x9 (first place): ...".
    static void PrintScreen(GameObject root, TextWriter output)
    {
        var lines = new List<(string name, string place, string shows, int count)>();
        // Objects print in Engine.objects order; the root counts as under itself, and everything
        // below a hidden window is left out too.
        foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy && (root == null || Under(g.transform, root.transform)) && !Hidden(g.transform)))
        {
            string shows = Shows(g);
            // Skipped objects do not break a run: two like objects with an empty one between still
            // print as one line.
            if (shows == "") continue;
            float z = g.transform.eulerAngles.z;
            // Rotation is added, to one decimal, only when the z angle is more than 0.05 degrees
            // in size.
            string place = Point(g.transform.position) + (Mathf.Abs(z) > 0.05f ? " rot " + z.ToString("F1") : "");
            // A match with the previous line keeps that line's first place and adds one to its
            // count, so three like StatBar objects in a row print once as "StatBar x3".
            if (lines.Count > 0 && lines[^1].name == g.name && lines[^1].shows == shows) lines[^1] = (g.name, lines[^1].place, shows, lines[^1].count + 1);
            else lines.Add((g.name, place, shows, 1));
        }
        foreach (var l in lines) output.WriteLine(l.name + (l.count > 1 ? " x" + l.count : "") + " " + l.place + ":" + l.shows);
        // An empty result still prints one line, so each screen command answers.
        if (lines.Count == 0) output.WriteLine("(nothing shown)");
    }

    // Hidden under a window or control whose animator is not in its shown bool or state, or under a transparent canvas group.
    static bool Hidden(Transform t)
    {
        Animator a = t.GetComponent<Animator>();
        CanvasGroup group = t.GetComponent<CanvasGroup>();
        // Only animators registered in shownBy can hide: a window keyed "Visible" is hidden while
        // that bool is off and its state is something else, and so is everything under it, as the
        // check climbs through each parent. A group counts only at alpha exactly 0.
        return (a != null && Scenes.shownBy.TryGetValue(a, out string key) && !a.GetBool(key) && a.state != key)
            || (group != null && group.alpha == 0) || (t.parent != null && Hidden(t.parent));
    }

    /// <summary>
    /// Only x and y print, each to two decimals; z is dropped.
    /// </summary>
    static string Point(Vector3 p) => "(" + p.x.ToString("F2") + ", " + p.y.ToString("F2") + ")";

    static bool Under(Transform t, Transform root) => t == root || (t.parent != null && Under(t.parent, root));

    // What an object shows, in one compact form: text, sprites, colours, renderers, lines, animation, alpha, sound.
    static string Shows(GameObject g)
    {
        // Each component adds a fragment starting with a space, so an empty result means the
        // object shows nothing and is skipped.
        string s = "";
        foreach (Component c in g.GetComponents<Component>())
        {
            switch (c)
            {
                case TextMeshProUGUI t when t.enabled && t.text != "":
                    s += " \"" + t.text + "\"" + Tint(t.color);
                    break;
                case Image i when i.enabled:
                    // A missing sprite leaves just "image" and any tint, since a null name adds
                    // nothing to the string.
                    s += " image " + i.sprite?.name + Tint(i.color);
                    break;
                case SpriteRenderer r when r.enabled:
                    s += " sprite " + r.sprite?.name + Tint(r.color);
                    break;
                case LineRenderer l when l.enabled:
                    s += " line " + string.Join("-", l.positions.Select(Point));
                    break;
                // Cases are tried in order, so sprite and line renderers matched above never reach
                // this general one.
                case Renderer r when r.enabled:
                    s += " mesh " + r.sharedMaterial?.name;
                    break;
                case Animator a when a.state != null || a.trueBools.Count > 0:
                    // "-" stands for no state, and the true bools follow it.
                    s += " anim " + (a.state ?? "-") + string.Concat(a.trueBools.Select(b => " " + b));
                    break;
                case Animation a when a.playing != null:
                    s += " plays " + a.playing;
                    break;
                case CanvasGroup cg:
                    // A group prints its alpha always, even at 1.
                    s += " alpha " + cg.alpha;
                    break;
                case AudioSource a when a.isPlaying:
                    s += " sound " + a.clip?.name;
                    break;
                case Button b when !b.IsInteractable():
                    s += " locked";
                    break;
            }
        }
        return s;
    }

    /// <summary>
    /// Opaque white adds nothing; any other colour prints as RGBA hex, each channel scaled to
    /// 0..255 and rounded. (1, 0.5, 0, 1) gives 127.5 for green, which Math.Round takes to the even
    /// 128, so " #FF8000FF".
    /// </summary>
    static string Tint(Color c) => c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1 ? ""
        : " #" + string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => ((int)Math.Round(v * 255)).ToString("X2")));

    static void NameClones()
    {
        // Renamed objects no longer end in '#', so each is numbered only once.
        foreach (GameObject g in Engine.objects.Where(g => g.name.EndsWith("#")))
        {
            // TrimEnd removes every trailing '#'; the counter goes on within the scene, so after
            // CueRow1 to CueRow3 the next "CueRow#" becomes CueRow4.
            string name = g.name.TrimEnd('#');
            numbers[name] = numbers.TryGetValue(name, out int n) ? n + 1 : 1;
            g.name = name + numbers[name];
        }
    }

    // Sets inspector fields, private serialized ones too, in pairs: Set(x, "a", 1, "b", 2).
    public static void Set(object target, string field, object value, params object[] more)
    {
        // The field is looked up on the object's runtime type, public or not; an unknown name
        // yields null and the SetValue call throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        // The rest is consumed two at a time by recursion; a last item without a partner is
        // ignored.
        if (more.Length > 1) Set(target, (string)more[0], more[1], more.Skip(2).ToArray());
    }

    // Helpers that make scene objects: world objects at local (x, y), UI objects at pixels from their parent.
    public static GameObject Make(string name, Transform parent, float x, float y, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        // The parent is set without keeping the world position, so x and y below are local to the
        // parent.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static GameObject UI(string name, Transform parent, float x, float y, params Type[] types)
        => Make(name, parent, x, y, types.Prepend(typeof(RectTransform)).ToArray());

    public static RectTransform RT(Component c) => (RectTransform)c.transform;

    public static Image Img(string name, Transform parent, float x, float y, string sprite, params Type[] types)
    {
        Image image = UI(name, parent, x, y, types.Prepend(typeof(Image)).ToArray()).GetComponent<Image>();
        image.sprite = Art(sprite);
        return image;
    }

    public static TextMeshProUGUI Txt(string name, Transform parent, float x, float y, string text, params Type[] types)
    {
        TextMeshProUGUI t = UI(name, parent, x, y, types.Prepend(typeof(TextMeshProUGUI)).ToArray()).GetComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    public static Button OnClick(GameObject go, UnityAction action)
    {
        Button button = go.AddComponent<Button>();
        // The action is added before the click sound, so it runs first; while Scenes.audio is null
        // no sound listener is added.
        button.onClick.AddListener(action);
        if (Scenes.audio != null) button.onClick.AddListener(Scenes.audio.OnButtonClicked);
        return button;
    }

    public static Button Btn(string name, Transform parent, float x, float y, string sprite, UnityAction action)
        => OnClick(Img(name, parent, x, y, sprite).gameObject, action);

    public static SpriteRenderer Spr(string name, Transform parent, float x, float y, string sprite, params Type[] types)
    {
        SpriteRenderer r = Make(name, parent, x, y, types.Prepend(typeof(SpriteRenderer)).ToArray()).GetComponent<SpriteRenderer>();
        r.sprite = Art(sprite);
        return r;
    }

    // Blank placeholder art: a sprite or clip with just a name.
    public static Sprite Art(string name) => name == null ? null : new Sprite(name, 100, 100);

    /// <summary>
    /// Clips last 0.3 seconds unless given a length, such as the 600-second music.
    /// </summary>
    public static AudioClip Clip(string name, float length = 0.3f) => new AudioClip(name, length);
}
