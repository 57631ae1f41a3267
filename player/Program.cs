// Stand-in for the Unity player: runs PELVELIA's frame loop and reads typed commands standing in for the touch screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// Lines read from the console on a background thread are queued and executed one at a time, and a
/// frame runs whenever the queue is empty.
/// </summary>
public static class Program
{
    /// <summary>
    /// BlockingCollection carries lines from the console reader thread to the main loop, which is
    /// the only one that drains it.
    /// </summary>
    static readonly BlockingCollection<string> commands = new BlockingCollection<string>();
    static readonly Stopwatch clock = Stopwatch.StartNew();
    /// <summary>
    /// Counts the frames stepped since start; together with clock it sets each frame's due time at
    /// 60 frames per second.
    /// </summary>
    static double frames = 0;

    public static int Main(string[] args)
    {
        // Arguments are positional: server URL, user, password, lobby port. Each one that is
        // missing keeps its default.
        string server = args.Length > 0 ? args[0] : "http://127.0.0.1:8080/";
        string user = args.Length > 1 ? args[1] : "player";
        string password = args.Length > 2 ? args[2] : "123456";
        LobbySystem.LobbyServerPort = args.Length > 3 ? int.Parse(args[3]) : LobbySystem.LobbyServerPort;
        LogFileUploader.url = server + "LoggerUploader.php";
        EngineHost.ContentRoot = FindContentRoot();
        // Each user gets a data folder of their own, for example pelvelia-player in the temp
        // directory for the default user.
        EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "pelvelia-" + user);
        Directory.CreateDirectory(EngineHost.DataPath);
        // Scenes and prefabs are registered before the first LoadLevel so that Login can be built.
        Scenes.Register(server, user, password);
        Application.LoadLevel("Login");
        // A background thread does not keep the process alive if the loop ends while ReadLine is
        // still blocked; end of input marks the queue complete.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        // Each pass takes one queued command. With none queued, the loop exits if input has ended,
        // or else steps a frame. Consecutive commands get no frame between them except those
        // Execute adds itself.
        while (!EngineHost.QuitRequested)
        {
            string line;
            if (commands.TryTake(out line, 0))
            {
                if (!Execute(line.Trim()))
                    break;
            }
            else if (commands.IsCompleted)
                break;
            else
                Frame();
        }
        return 0;
    }

    static string FindContentRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Assets")))
            dir = Path.GetDirectoryName(dir);
        return dir != null ? Path.Combine(dir, "src") : Directory.GetCurrentDirectory();
    }

    // one frame, paced to real time so that the servers' answers arrive within the game time they take
    static void Frame()
    {
        EngineHost.Step();
        frames++;
        // Milliseconds the clock is behind frame n's due time n*1000/60. After 120 frames the due
        // time is 2000 ms, so at 1990 ms elapsed the loop sleeps 10 ms. When frames are running
        // late, they run without sleeping until they catch up.
        int ahead = (int)(frames * 1000.0 / 60.0 - clock.ElapsedMilliseconds);
        if (ahead > 0)
            Thread.Sleep(ahead);
    }

    static bool Execute(string line)
    {
        // Blank lines and lines starting with # are skipped with no echo and no frame.
        if (line.Length == 0 || line.StartsWith("#"))
            return true;
        // Splitting into at most three parts lets type's text keep its spaces: 'type Input hello
        // world' gives the text 'hello world'.
        string[] parts = line.Split(new[] { ' ' }, 3);
        string verb = parts[0];
        string arg = parts.Length > 1 ? parts[1] : string.Empty;
        Console.WriteLine("> " + line);
        switch (verb)
        {
            case "quit":
                return false;
            case "wait":
                // Seconds are parsed in the invariant culture, so '1.5' runs 1500 ms of frames
                // whatever the system locale.
                double until = clock.ElapsedMilliseconds + double.Parse(arg, System.Globalization.CultureInfo.InvariantCulture) * 1000;
                while (clock.ElapsedMilliseconds < until && !EngineHost.QuitRequested)
                    Frame();
                return true;
            case "show":
                Show();
                return true;
            case "key":
                KeyCode key;
                // A KeyCode name is tried first; otherwise a public static field of UICamera with
                // that name is converted to a KeyCode.
                if (!Enum.TryParse(arg, out key))
                {
                    var field = typeof(UICamera).GetField(arg);
                    if (field == null)
                    {
                        Console.WriteLine("no key " + arg);
                        return true;
                    }
                    key = (KeyCode)Convert.ToInt32(field.GetValue(null));
                }
                NGUIHost.Key(key);
                break;
            case "click":
            case "press":
            case "release":
            case "type":
                // Names that are unknown or inactive print a notice and step no frame.
                GameObject go = FindActive(arg);
                if (go == null)
                {
                    Console.WriteLine("no active object " + arg);
                    return true;
                }
                if (verb == "click")
                    NGUIHost.Click(go);
                else if (verb == "type")
                    NGUIHost.Type(go, parts.Length > 2 ? parts[2] : string.Empty);
                else
                    NGUIHost.Press(go, verb == "press");
                break;
            default:
                Console.WriteLine("commands: click NAME, press NAME, release NAME, type NAME TEXT, key KEYCODE, wait SECONDS, show, quit");
                return true;
        }
        // key, click, press, release and type end with one frame, so the input is handled before
        // the next command.
        Frame();
        return true;
    }

    // the active object of that name, or of a path such as ShopPanel/OKBtn (each part an ancestor of the next)
    public static GameObject FindActive(string path)
    {
        string[] names = path.Split('/');
        GameObject found = null;
        // Every object under every root is visited even after a match; found keeps the first match
        // in depth-first order.
        foreach (GameObject root in EngineHost.RootObjects())
            Visit(root.transform, t =>
            {
                if (found == null && t.gameObject.activeInHierarchy && t.name == names[names.Length - 1] && Matches(t, names))
                    found = t.gameObject;
            });
        return found;
    }

    static bool Matches(Transform t, string[] names)
    {
        // The earlier segments are matched from the nearest ancestor upward, in order, skipping
        // ancestors that match none: 'ShopPanel/OKBtn' accepts ShopPanel/Frame/OKBtn. A
        // one-segment path starts at i = -1 and always matches.
        int i = names.Length - 2;
        for (Transform p = t.parent; p != null && i >= 0; p = p.parent)
        {
            if (p.name == names[i])
                i--;
        }
        return i < 0;
    }

    static void Visit(Transform t, Action<Transform> fn)
    {
        // Pre-order: each parent is visited before its children.
        fn(t);
        foreach (Transform child in t)
            Visit(child, fn);
    }

    // the screen: the texts of the active labels, by the panel that holds them
    public static void Show()
    {
        foreach (GameObject root in EngineHost.RootObjects())
            Visit(root.transform, t =>
            {
                // Only the first UILabel of an active object is printed.
                UILabel[] labels = t.gameObject.activeInHierarchy ? t.GetComponents<UILabel>() : new UILabel[0];
                UILabel label = labels.Length > 0 ? labels[0] : null;
                if (label == null || string.IsNullOrEmpty(label.text))
                    return;
                Transform panel = t;
                // Climbs to the nearest object, itself included, whose name without (Clone) ends
                // in Panel, or else to the root. For example, ShopPanel(Clone)/Frame/Price prints
                // as 'ShopPanel(Clone)/Price: text'.
                while (panel.parent != null && !panel.name.Replace("(Clone)", "").EndsWith("Panel"))
                    panel = panel.parent;
                Console.WriteLine(panel.name + "/" + t.name + ": " + label.text);
            });
    }
}
