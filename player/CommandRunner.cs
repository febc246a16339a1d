// The player's command reader: wait, tap, down, up, drag, set, show, screen, quit (design.md, "The start").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Turns text commands into host calls and pointer events sent straight to components. The host
/// starts on the first command other than quit or set, so set lines given before that are only
/// queued and get applied by each scene build.
/// </summary>
public class CommandRunner
{
    private readonly TextWriter output;
    private readonly string firstScene;
    /// <summary>
    /// Becomes true on the first command that needs the host; until then set only queues overrides.
    /// </summary>
    private bool started;

    public CommandRunner(TextWriter output, string firstScene = null)
    {
        this.output = output;
        this.firstScene = firstScene;
        // Register resets the host and clears the override list, so each runner begins with no
        // overrides.
        Scenes.Register();
    }

    // Runs one command line; false once the run is over (quit, end of the application).
    public bool Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string command = words[0];
        // rest is cut from the trimmed line, not rejoined from words, so inner spacing survives:
        // "set Foo.bar a  b" gives rest "Foo.bar a  b"; a one-word line gives "".
        string rest = words.Length > 1 ? line.Trim().Substring(command.Length).Trim() : "";
        // quit returns before the host is started, and set only queues; every other command starts
        // the host first.
        if (command == "quit") return false;
        if (command == "set")
        {
            Set(rest);
            return true;
        }
        if (!started)
        {
            started = true;
            Host.Start(firstScene);
        }
        switch (command)
        {
            case "wait":
                // Seconds are parsed with the invariant culture, so "0.5" reads the same in any
                // locale; an empty or malformed number throws out of Execute.
                Host.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "tap":
            case "down":
            case "up":
                Touch(command, rest);
                break;
            case "drag":
                Drag(words);
                break;
            case "screen":
                Screen();
                break;
            case "show":
                Show(rest);
                break;
            default:
                output.WriteLine("unknown command: " + command);
                break;
        }
        // Any command other than quit ends the run once the host reports a quit request, which
        // stops the read loop.
        return !Host.QuitRequested;
    }

    private void Set(string rest)
    {
        // The first space splits target from value, and the first dot in target splits component
        // from field: "set GameSettings.afterKeySequence 400" queues ("GameSettings",
        // "afterKeySequence", "400").
        int space = rest.IndexOf(' ');
        string target = space < 0 ? rest : rest.Substring(0, space);
        int dot = target.IndexOf('.');
        if (space < 0 || dot < 0)
        {
            output.WriteLine("set needs Component.field VALUE");
            return;
        }
        Scenes.overrides.Add((target.Substring(0, dot), target.Substring(dot + 1), rest.Substring(space + 1)));
        // Once started, the queued list is applied at once to the live objects; every queued
        // override is applied again, not only the new one.
        if (started) Scenes.ApplyOverrides();
    }

    // Prints an inspector value of each scene object with that component, the counterpart of `set`.
    private void Show(string target)
    {
        // A target without a dot prints nothing, and components that lack the field are skipped
        // without a message.
        int dot = target.IndexOf('.');
        if (dot < 0) return;
        foreach (var (c, f) in Scenes.Fields(target.Substring(0, dot), target.Substring(dot + 1)))
            if (f != null) output.WriteLine(target + ": " + f.GetValue(c));
    }

    private GameObject Find(string name)
    {
        // First an object a finger would hit, named NAME or NAME(Clone) as an instantiated copy is
        // named.
        GameObject found = Host.Objects().FirstOrDefault(o => Hit(o) && (o.name == name || o.name == name + "(Clone)"))
            // Else the shown text NAME (a tab's label): the tap goes up from it to the first handler, as from a finger.
            ?? Host.Objects().FirstOrDefault(o => o.activeInHierarchy && o.GetComponents<UnityEngine.UI.Text>().Any(t => t.enabled && t.text == name));
        // With no match in the SDK demo scene, the label goes to GUI.pendingClick and one frame
        // runs; null keeps the caller from sending pointer events.
        if (found == null)
        {
            // Immediate-mode GUI buttons (the SDK demo scene) are pressed by their label.
            if (SceneManager.GetActiveScene().name == "Yodo1Demo")
            {
                GUI.pendingClick = name;
                Host.Frame();
                return null;
            }
            output.WriteLine("no active object named " + name);
        }
        return found;
    }

    private static PointerEventData Pointer(Vector2 offset)
    {
        // Every event is placed at screen centre plus offset; handlers get a position but no
        // raycast result.
        return new PointerEventData { position = new Vector2(UnityEngine.Screen.width * 0.5f, UnityEngine.Screen.height * 0.5f) + offset };
    }

    // Sends a pointer event to the first object up the hierarchy that handles it, as the EventSystem does.
    private static void Send<T>(GameObject go, Action<T> call)
    {
        // Walks from the object to the root; the first level with any enabled handler gets the
        // event and the walk stops there, so parents above it never see it.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            // Components that are not Behaviours have no enabled flag and always count.
            List<T> handlers = t.gameObject.GetComponents<Component>().OfType<T>()
                .Where(h => !(h is Behaviour b) || b.enabled).ToList();
            if (handlers.Count == 0) continue;
            foreach (T h in handlers)
            {
                // A throwing handler is written to stderr and Host.Errors, and the other handlers
                // on that level still run.
                try { call(h); }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    Host.Errors.Add(e.ToString());
                }
            }
            return;
        }
    }

    // A finger hits an object unless all its graphics are switched off or let taps through, as a raycast does.
    private static bool Hit(GameObject go)
    {
        UnityEngine.UI.Graphic[] graphics = go.GetComponents<UnityEngine.UI.Graphic>();
        // An object with no Graphic counts as hit; with graphics, one enabled raycast target is
        // enough.
        return Shown(go) && (graphics.Length == 0 || graphics.Any(g => g.enabled && g.raycastTarget));
    }

    // An object under a switched-off canvas is not on the screen.
    private static bool Shown(GameObject go)
    {
        // A disabled Canvas on the object or any ancestor hides it even while the object is
        // active.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) return false;
        }
        return go.activeInHierarchy;
    }

    private void Touch(string command, string name)
    {
        GameObject go = Find(name);
        if (go == null) return;
        // tap sends down, runs a frame, then up and click; down sends only down; up sends only up.
        // Each ends with one more frame.
        if (command != "up") Send<IPointerDownHandler>(go, h => h.OnPointerDown(Pointer(Vector2.zero)));
        if (command == "tap") Host.Frame();
        if (command != "down") Send<IPointerUpHandler>(go, h => h.OnPointerUp(Pointer(Vector2.zero)));
        if (command == "tap") Send<IPointerClickHandler>(go, h => h.OnPointerClick(Pointer(Vector2.zero)));
        Host.Frame();
    }

    private void Drag(string[] words)
    {
        // Words are used as split, so the drag NAME must be a single word, unlike tap, down and
        // up.
        if (words.Length < 4)
        {
            output.WriteLine("drag needs NAME DX DY");
            return;
        }
        GameObject go = Find(words[1]);
        if (go == null) return;
        Vector2 delta = new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(Pointer(Vector2.zero)));
        Send<IBeginDragHandler>(go, h => h.OnBeginDrag(Pointer(Vector2.zero)));
        Host.Frame();
        // Four steps at a quarter, half, three quarters and all of the delta, each followed by a
        // frame: "drag Bat 100 0" sends x offsets 25, 50, 75, 100 from screen centre.
        for (int i = 1; i <= 4; i++)
        {
            Send<IDragHandler>(go, h => h.OnDrag(Pointer(delta * (i / 4f))));
            Host.Frame();
        }
        Send<IEndDragHandler>(go, h => h.OnEndDrag(Pointer(delta)));
        Send<IPointerUpHandler>(go, h => h.OnPointerUp(Pointer(delta)));
        Host.Frame();
    }

    // Prints the active objects that show text or take a tap, indented by depth.
    private void Screen()
    {
        // Scene name and Time.time to two decimals in invariant culture.
        output.WriteLine("== " + SceneManager.GetActiveScene().name + " at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s");
        foreach (GameObject go in Host.Objects())
        {
            if (!Shown(go)) continue;
            string text = null;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Behaviour b && !b.enabled) continue;
                // When several enabled text components are present, the last one in component
                // order wins.
                if (c is UnityEngine.UI.Text t && !string.IsNullOrEmpty(t.text)) text = t.text;
                if (c is TMPro.TMP_Text tmp && !string.IsNullOrEmpty(tmp.text)) text = tmp.text;
            }
            // Tappable needs a hit plus an enabled click, down, up or begin-drag handler on the
            // object itself, not on a parent.
            bool tappable = Hit(go) && go.GetComponents<Component>().Any(c => (!(c is Behaviour b) || b.enabled)
                && (c is IPointerClickHandler || c is IPointerDownHandler || c is IPointerUpHandler || c is IBeginDragHandler));
            if (text == null && !tappable) continue;
            int depth = 0;
            // Depth counts ancestors: a root object is not indented, a grandchild gets four
            // spaces.
            for (Transform t = go.transform.parent; t != null; t = t.parent) depth++;
            // Brackets mark tappable names; newlines become spaces so each object stays on one
            // output line.
            output.WriteLine(new string(' ', depth * 2) + (tappable ? "[" + go.name + "]" : go.name)
                + (text != null ? ": " + text.Replace("\n", " ") : ""));
        }
    }
}
