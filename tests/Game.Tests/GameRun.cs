using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as the player runs it: the stand-in game server, the scene table, the start scene, typed input.
public sealed class GameRun : IDisposable
{
    /// <summary>
    /// Shared by every run in the process and raised with Interlocked, so no two runs get the same
    /// account name.
    /// </summary>
    static int nextAccount = 0;
    public readonly string server;
    public readonly string account;

    // an account named after one made for a job in the seed (its "accounts"), else a new plain one
    public GameRun(string name = "tester")
    {
        // The port is only reserved for a moment by FreePort and then released, so the server can
        // bind it next.
        int port = FreePort();
        GameServer.GameServerHost.Start(port, Path.Combine(AppContext.BaseDirectory, "seed.json"));
        server = "http://127.0.0.1:" + port + "/";
        // The counter and the port keep accounts apart. For example, the first run on port 5123 is
        // "tester1_5123".
        account = name + Interlocked.Increment(ref nextAccount) + "_" + port;
        EngineHost.Reset();
        EngineHost.ContentRoot = Path.Combine(RepoRoot(), "src");
        // Each account gets its own data folder under the temp path, so files written by one run
        // are never read by another.
        EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "pelvelia-tests", account);
        Directory.CreateDirectory(EngineHost.DataPath);
        Scenes.Register(server, account, "secret");
        // a fresh player process: no profile nor racers left from the last run
        foreach (Type t in new[] { typeof(UserData), typeof(NPCManager) })
            t.GetField("_inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    // the start: log in (a new account registers), the first server, the main menu
    public GameRun Start()
    {
        Application.LoadLevel("Login");
        Until(() => Find("SelectServerPanel/OKBtn") != null);
        Click("SelectServerPanel/OKBtn");
        Until(() => Find("MainPanel") != null && Label("Main_Str_CharacterName") != null);
        Wait(1);
        return this;
    }

    /// <summary>
    /// The limit is in wall-clock seconds, not game time. Each pass checks done first, then steps
    /// the engine once.
    /// </summary>
    public void Until(Func<bool> done, float seconds = 20)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!done())
        {
            // The deadline is checked only while done is false, so a condition that turns true at
            // the last step still passes.
            Assert.True(DateTime.Now < end, "timed out");
            EngineHost.Step();
            Thread.Sleep(1);
        }
    }

    public void Wait(float seconds)
    {
        EngineHost.Run(seconds);
    }

    public GameObject Find(string path)
    {
        return Program.FindActive(path);
    }

    public void Click(string path)
    {
        GameObject go = Find(path);
        Assert.True(go != null, "no active " + path);
        NGUIHost.Click(go);
        EngineHost.Step();
    }

    public string Label(string path)
    {
        GameObject go = Find(path);
        // Null when the object is missing or inactive, or has no UILabel. Only the first label
        // counts.
        UILabel[] labels = go != null ? go.GetComponents<UILabel>() : new UILabel[0];
        return labels.Length > 0 ? labels[0].text : null;
    }

    public void Dispose()
    {
        // The engine is reset before the server stops, so no scene is left sending requests to a
        // closed port.
        EngineHost.Reset();
        GameServer.GameServerHost.Stop();
    }

    public static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static string RepoRoot()
    {
        string dir = AppContext.BaseDirectory;
        // Walks up from the test binary to the first folder holding src/Assets. The tests must run
        // from inside the repository.
        while (!Directory.Exists(Path.Combine(dir, "src", "Assets")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }
}
