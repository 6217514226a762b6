// The start: loads MainScene (or the scene named by the argument), runs frames, and hands commands read from standard input to the scripts as input.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The engine runs for this amount after every command, as a following "wait 0.2" would, so the
    /// scripts can react before the next line is taken.
    /// </summary>
    const float AfterCommand = 0.2f;

    // The start that the tests share: the server setting's default, then the scene (MainScene unless named).
    public static void Boot(string scene = "MainScene")
    {
        // The server address is set only when the variable is missing or empty, so a value from
        // the caller's environment wins.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GOTOSEE_SERVER")))
            Environment.SetEnvironmentVariable("GOTOSEE_SERVER", "http://127.0.0.1:8087");
        EngineHost.Boot(scene);
    }

    static int Main(string[] args)
    {
        // UTF-8 without a byte order mark, so the first printed line starts with its own text and
        // non-ASCII names print intact.
        Console.OutputEncoding = new UTF8Encoding(false);
        // Standard input is read on a background thread into this queue, so frames keep running
        // while no line is waiting. CompleteAdding at end of input lets the loop tell an empty
        // queue from a finished one.
        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string l;
            while ((l = Console.ReadLine()) != null) lines.Add(l);
            lines.CompleteAdding();
        }) { IsBackground = true };

        Boot(args.Length > 0 ? args[0] : "MainScene");
        reader.Start();
        // The loop ends on a quit request from the scripts, on the quit command, or once input has
        // ended and every queued line is done. Shutdown runs in all three cases.
        while (!EngineHost.QuitRequested)
        {
            string line;
            // TryTake never blocks. With nothing queued, the engine steps with zero duration.
            if (lines.TryTake(out line))
            {
                if (!Command(line.Trim())) break;
                EngineHost.Run(AfterCommand);
            }
            else if (lines.IsCompleted) break;
            else EngineHost.Run(0);
        }
        EngineHost.Shutdown();
        return 0;
    }

    // false: quit.
    public static bool Command(string line)
    {
        // Empty entries are dropped, so a run of spaces separates words like one space. Blank
        // lines and lines starting with # are skipped.
        var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        // Any failure in a command prints one line starting with ?? and the run goes on. A missing
        // word raises IndexOutOfRangeException, so "wait" alone prints "?? missing argument for
        // wait".
        try
        {
            switch (words[0])
            {
                case "quit": return false;
                case "show": foreach (var root in EngineHost.Roots()) Show(root, 0); break;
                // Invariant culture makes "0.5" parse the same under every locale.
                case "wait": EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                // The key name is matched ignoring case, so "key escape" gives KeyCode.Escape.
                case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
                case "click":
                {
                    var go = Target(words[1]);
                    var ev = Pointer(go);
                    // Each event goes through Send on its own, so down, up and click may reach
                    // different ancestors of the target.
                    Send<IPointerDownHandler>(go, h => h.OnPointerDown(ev));
                    Send<IPointerUpHandler>(go, h => h.OnPointerUp(ev));
                    Send<IPointerClickHandler>(go, h => h.OnPointerClick(ev));
                    break;
                }
                case "type":
                {
                    var go = Target(words[1]);
                    var input = go.GetComponent<InputField>();
                    if (input == null) throw new Exception("no InputField on " + words[1]);
                    // A limit of three keeps spaces inside the text: "type Name hello world" gives
                    // "hello world". With no text, the field is set to empty.
                    var rest = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                    var text = rest.Length > 2 ? rest[2].Trim() : "";
                    input.text = text;
                    // onEndEdit is raised by hand after the text is set, as when the user finishes
                    // editing.
                    input.onEndEdit.Invoke(text);
                    break;
                }
                case "drag":
                {
                    var go = Target(words[1]);
                    var d = new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                    var ev = Pointer(go);
                    // As a finger: down, drag, then up before the drag ends.
                    Send<IPointerDownHandler>(go, h => h.OnPointerDown(ev));
                    Send<IBeginDragHandler>(go, h => h.OnBeginDrag(ev));
                    ev.dragging = true;
                    ev.delta = d;
                    // The pointer moves by d from the screen centre: "drag Panel 0 -100" ends 100
                    // below the centre on y.
                    ev.position += d;
                    Send<IDragHandler>(go, h => h.OnDrag(ev));
                    Send<IPointerUpHandler>(go, h => h.OnPointerUp(ev));
                    ev.dragging = false;
                    Send<IEndDragHandler>(go, h => h.OnEndDrag(ev));
                    break;
                }
                // The AR camera sees or loses an image target (Vuforia stand-in).
                case "found":
                case "lost":
                    // A false result from SetStatus is printed as a notice, and the command still
                    // counts as handled.
                    if (!Vuforia.VuforiaStandIn.SetStatus(words[1], words[0] == "found")) Console.WriteLine("?? no change for target " + words[1]);
                    break;
                // The phone's album or camera answers with the file, as the Android side calls UnitySendMessage.
                case "pick":
                {
                    var plugin = GameObject.Find("UnityPlugin");
                    if (plugin == null) throw new Exception("no UnityPlugin object");
                    // Everything after the first space is the file, so names with spaces survive.
                    // A relative path is made absolute from the current directory.
                    plugin.SendMessage("PhotoPicked", System.IO.Path.GetFullPath(line.Substring(line.IndexOf(' ') + 1).Trim()));
                    break;
                }
                default: Console.WriteLine("?? unknown command " + words[0]); break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("?? " + (e is IndexOutOfRangeException ? "missing argument for " + words[0] : e.Message));
        }
        return true;
    }

    // A path with '/' as GameObject.Find takes it; a bare name: the first active object of that name.
    static GameObject Target(string path)
    {
        // Paths go to GameObject.Find. Bare names are searched depth-first through each root in
        // turn, and the first match wins.
        var go = path.IndexOf('/') >= 0 ? GameObject.Find(path) : EngineHost.Roots().Select(r => Named(r, path)).FirstOrDefault(g => g != null);
        if (go == null) throw new Exception("no active object " + path);
        return go;
    }

    static GameObject Named(GameObject go, string name)
    {
        // An inactive object ends the search here, so its children are never matched.
        if (!go.activeSelf) return null;
        if (go.name == name) return go;
        foreach (Transform t in go.transform)
        {
            var r = Named(t.gameObject, name);
            if (r != null) return r;
        }
        return null;
    }

    static PointerEventData Pointer(GameObject go)
    {
        // Every synthetic pointer sits at the screen centre, for example 540, 960 on a 1080 by
        // 1920 screen.
        var pos = new Vector2(Screen.width / 2f, Screen.height / 2f);
        return new PointerEventData(EventSystem.current) { position = pos, pressPosition = pos, pointerPress = go, clickCount = 1 };
    }

    // As Unity's event system: the handlers on the nearest object, from the target up, that has any.
    static void Send<T>(GameObject go, Action<T> call) where T : class
    {
        // The walk goes up from the target. The first level with any live handler gets the event
        // and the walk stops; with none anywhere, nothing is sent.
        for (var t = go.transform; t != null; t = t.parent)
        {
            var handlers = t.GetComponents<Component>().OfType<T>()
                .Where(h => !(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled).ToList();
            if (handlers.Count == 0) continue;
            foreach (var h in handlers)
            {
                // A throwing handler is logged and the remaining handlers still run.
                try { call(h); } catch (Exception e) { Debug.LogException(e); }
            }
            return;
        }
    }

    static void Show(GameObject go, int depth)
    {
        // Inactive objects and their whole subtree are left out of the listing.
        if (!go.activeSelf) return;
        // Each level indents by two spaces: a Text "OK" at depth 2 prints as four spaces, the
        // name, then "OK" in quotes.
        var sb = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
        var text = go.GetComponent<Text>();
        if (text != null) sb.Append(" \"").Append(Escape(text.text)).Append('"');
        var input = go.GetComponent<InputField>();
        if (input != null) sb.Append(" [input \"").Append(Escape(input.text)).Append("\"]");
        var image = go.GetComponent<Image>();
        if (image != null && image.sprite != null) sb.Append(" [image]");
        var toggle = go.GetComponent<Toggle>();
        if (toggle != null) sb.Append(toggle.isOn ? " [on]" : " [off]");
        Console.WriteLine(sb);
        foreach (Transform t in go.transform) Show(t.gameObject, depth + 1);
    }

    /// <summary>
    /// Null becomes empty and each newline becomes a backslash followed by n, so every object stays
    /// on one output line.
    /// </summary>
    static string Escape(string s) { return (s ?? "").Replace("\n", "\\n"); }
}
