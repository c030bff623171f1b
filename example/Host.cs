/*
 * Runs the game with no renderer, driven by text commands. Setup reads paired command-line
 * settings, registers every scene and prefab on its first call, stores the nick and loads Start
 * and then the requested scene. RunLoop runs frames at about 60 a second while a background thread
 * queues lines from the input, and each line goes to Execute. Execute splits a line into tokens
 * and acts on objects named by slash paths: it sends messages, types into inputs, moves sliders,
 * sets buttons and axes, waits, prints the scene or pauses and quits. In this file only Tick calls
 * EngineHost.Frame.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using Boomlagoon.JSON;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

// The engine's part: the settings, the scene list, frames in real time and the commands read from stdin.
public static class Host
{
    /// <summary>
    /// Set by Setup and read when the Menu scene is built; mapsUrl stays null unless --maps is
    /// given, and that leaves map downloading off in the menu.
    /// </summary>
    internal static string server, mapsUrl;
    /// <summary>
    /// Filled once from the JsonMaps resource; it names the map scenes and also lists the menu's
    /// maps, so it has to be filled before Menu is built.
    /// </summary>
    internal static List<string> maps;
    static Stopwatch clock = Stopwatch.StartNew();
    static double last;

    public static void Main(string[] args)
    {
        Setup(args);
        RunLoop(System.Console.In);
    }

    public static void Setup(string[] args)
    {
        // By default the Menu scene loads and the nick is Player plus a number from 1 to 999,
        // because the int overload of Random.Range excludes its upper bound.
        string scene = "Menu", nick = "Player" + Random.Range(1, 1000);
        server = "localhost";
        mapsUrl = null;
        // Settings come in name-value pairs, so the index steps by two, and a trailing name with
        // no value gets an empty string. An unknown name is reported, and the item after it is
        // still skipped as its value. --maps stores its value both in mapsUrl and in
        // URLStorage.jsonMaps.
        for (int i = 0; i < args.Length; i += 2)
        {
            string v = i + 1 < args.Length ? args[i + 1] : "";
            if (args[i] == "--scene") scene = v;
            else if (args[i] == "--server") server = v;
            else if (args[i] == "--nick") nick = v;
            else if (args[i] == "--maps") mapsUrl = URLStorage.jsonMaps = v;
            else System.Console.WriteLine("error: unknown setting " + args[i]);
        }
        // This guard limits scene and prefab registration to the first Setup; a later call only
        // resets the settings, stores the nick and reloads scenes.
        if (maps == null)
        {
            maps = new List<string>();
            // JsonMaps is read as an array of arrays, and every third entry of each inner array,
            // from index 0, is a map name: an inner array A,x,y,B,x,y yields A and B.
            JSONArray list = JSONArray.Parse(((TextAsset)Resources.Load("JsonMaps", typeof(TextAsset))).text);
            for (int i = 0; i < list.Length; i++)
                for (int j = 0; j < list[i].Array.Length; j += 3)
                    maps.Add(list[i].Array[j].Str);
            EngineHost.AddScene("Start", () => { });
            EngineHost.AddScene("Menu", MenuScene.Build);
            foreach (string map in maps)
                EngineHost.AddScene(map, MapScene.Build);
            EngineHost.AddScene("MapCreator", MapScene.BuildMapCreator);
            EngineHost.AddScene("HOTweenExample", () =>
            {
                GameObject sprite = Kit.Obj("Sprite");
                Kit.Add<UISprite>(sprite);
                Kit.Add<nHOTweenExample>(sprite).target = sprite;
            });
            MapScene.RegisterPrefabs();
        }
        ObscuredPrefs.SetString("Nick", nick);
        // Start always loads first, then the requested scene unless it is Start itself, so --scene
        // Start loads it once.
        EngineHost.LoadScene("Start");
        if (scene != "Start")
            EngineHost.LoadScene(scene);
    }

    public static void RunLoop(System.IO.TextReader input)
    {
        Queue<string> lines = new Queue<string>();
        bool end = false;
        // Blocking reads happen on a background thread, so they never hold up frames; the queue
        // and the end flag are only touched under the lock.
        new Thread(() =>
        {
            string line;
            while ((line = input.ReadLine()) != null)
                lock (lines) lines.Enqueue(line);
            lock (lines) end = true;
        }) { IsBackground = true }.Start();
        EngineHost.quit = false;
        // Each pass runs one frame and then executes at most one queued line, so commands are a
        // frame apart. The loop ends on quit, or once input has ended and the queue is empty.
        while (!EngineHost.quit)
        {
            Tick();
            string line = null;
            lock (lines)
            {
                if (lines.Count > 0) line = lines.Dequeue();
                else if (end) break;
            }
            if (line != null)
                Execute(line);
        }
    }

    public static void Execute(string line)
    {
        List<string> t = new List<string>();
        // A token is a quoted run without its quotes, or a run of non-space characters. So type
        // "UI Root/Chat/Input" hi there gives type, UI Root/Chat/Input, hi and there.
        foreach (Match m in Regex.Matches(line, "\"([^\"]*)\"|\\S+"))
            t.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Value);
        if (t.Count == 0)
            return;
        try
        {
            // rest joins the tokens after a with single spaces, so repeated spaces and inner
            // quotes in the line are lost.
            string a = t.Count > 1 ? t[1] : "", rest = t.Count > 2 ? string.Join(" ", t.GetRange(2, t.Count - 2)) : "";
            switch (t[0])
            {
                case "send":
                    // t[2] is the message name, and the part of rest after it and one space goes
                    // through Arg. For example, send Round Name 1.5,2 sends Name with Vector2(1.5,
                    // 2); with no further token the message has no argument. A missing name
                    // throws, and the catch below reports it.
                    Find(a).SendMessage(t[2], t.Count > 3 ? Arg(rest.Substring(t[2].Length + 1)) : null);
                    break;
                case "type":
                    UIInput input = Find(a).GetComponent<UIInput>();
                    input.value = rest;
                    input.Submit();
                    break;
                case "slide": Find(a).GetComponent<UISlider>().value = Float(rest); break;
                case "key": Input.SetButton(a, rest == "down"); break;
                case "axis": Input.SetAxis(a, Float(rest)); break;
                case "wait":
                    // Frames keep running for the given seconds without reading commands; lines
                    // that arrive meanwhile wait in the queue.
                    double until = clock.Elapsed.TotalSeconds + Float(a);
                    while (clock.Elapsed.TotalSeconds < until)
                        Tick();
                    break;
                case "show":
                    foreach (UILabel label in Object.FindObjectsOfType<UILabel>())
                        System.Console.WriteLine(Path(label.transform) + ": " + label.text.Replace("\n", "\\n"));
                    // No renderer: the sprites, the view and each player's body in words.
                    foreach (UISprite sprite in Object.FindObjectsOfType<UISprite>())
                        System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "sprite {0}: position {1:F1},{2:F1} scale {3:F1} alpha {4:F2}", Path(sprite.transform),
                            sprite.transform.localPosition.x, sprite.transform.localPosition.y, sprite.transform.localScale.x, sprite.alpha));
                    foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                        if (camera.enabled)
                            Place("view", camera.transform);
                    foreach (ControllerSystem c in Object.FindObjectsOfType<ControllerSystem>())
                        foreach (GameObject body in new[] { c.hunter, c.propController.selectProp.gameObject })
                            if (body.activeInHierarchy)
                                Place("body", body.transform);
                    break;
                case "pause":
                case "resume":
                    EngineHost.SendToAll("OnApplicationPause", t[0] == "pause");
                    break;
                case "quit": EngineHost.quit = true; break;
                default: System.Console.WriteLine("error: unknown command " + t[0]); break;
            }
        }
        catch (System.Exception e)
        {
            // Any failure, such as no matching object, a bad number or a missing token, is printed
            // with its line, and the loop goes on.
            System.Console.WriteLine("error: " + line + ": " + e.Message);
        }
    }

    // One frame, about 60 a second in real time.
    static void Tick()
    {
        // Sleeps until 1/60 s after the last frame. With last 1.000 and now 1.005 that is (1.01667
        // - 1.005) * 1000, truncated to 11 ms. A frame already due skips the sleep.
        int ms = (int)((last + 1 / 60.0 - clock.Elapsed.TotalSeconds) * 1000);
        if (ms > 0)
            Thread.Sleep(ms);
        double now = clock.Elapsed.TotalSeconds;
        // The step is the real time since the last frame, capped at 0.1 s, so a long wait yields a
        // single 0.1 s step.
        EngineHost.Frame((float)System.Math.Min(now - last, 0.1));
        last = now;
    }

    // The object at a path of names from its root; inactive objects too.
    static GameObject Find(string path)
    {
        // Appending '/' makes cut the full length for a path with no slash, so Root matches a root
        // by name, and Root/A/B matches root Root and then child path A/B. A root without that
        // child does not end the search.
        int cut = (path + "/").IndexOf('/');
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
        {
            Transform t = go.transform.parent == null && go.name == path.Substring(0, cut) ? go.transform : null;
            if (t != null && cut < path.Length)
                t = t.FindChild(path.Substring(cut + 1));
            if (t != null)
                return t.gameObject;
        }
        throw new System.Exception("no object " + path);
    }

    static string Path(Transform t)
    {
        // Gives the root-first, slash-joined path that Find takes back.
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    static void Place(string what, Transform t)
    {
        System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1}: position {2:F1},{3:F1},{4:F1} angles {5:F1},{6:F1},{7:F1}",
            what, Path(t), t.position.x, t.position.y, t.position.z, t.eulerAngles.x, t.eulerAngles.y, t.eulerAngles.z));
    }

    static float Float(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // An int, true/false, a float, x,y a Vector2, x,y,z a Vector3, else the text.
    static object Arg(string s)
    {
        int i;
        bool b;
        float f;
        string[] v = s.Split(',');
        // Order matters: 5 becomes an int and True a bool before any float check. After that the
        // first comma piece decides: 1.5 gives a float, 1.5,2 a Vector2 and 3,4,5 a Vector3, and
        // pieces past the third are ignored. A non-numeric first piece returns the whole text,
        // while a bad later piece throws from Float.
        if (int.TryParse(s, out i)) return i;
        if (bool.TryParse(s, out b)) return b;
        if (!float.TryParse(v[0], NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return s;
        if (v.Length == 1) return f;
        if (v.Length == 2) return new Vector2(f, Float(v[1]));
        return new Vector3(f, Float(v[1]), Float(v[2]));
    }
}
