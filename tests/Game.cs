using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The program run in this process as the host runs it: its commands, and what it prints.
static class Game
{
    public const string Server = "127.0.0.1";
    static PhotonServer.Server server;

    public static string Start(params string[] args)
    {
        if (PhotonNetwork.connected)
            PhotonNetwork.Disconnect();
        EngineHost.Reset();
        DispatcherSystem.ClearEvents();
        // qInput makes its object once a process; a new game here needs it made again.
        typeof(qInput).GetField("isCreateObject", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        return Capture(() => { Host.Setup(args); Host.Execute("wait 0.1"); });
    }

    public static string Do(params string[] commands)
    {
        return Capture(() => { foreach (string c in commands) Host.Execute(c); });
    }

    public static string Show()
    {
        return Do("show");
    }

    // Runs frames until the condition holds or the seconds are gone.
    public static bool Until(Func<bool> condition, double seconds = 10)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > seconds)
                return false;
            Do("wait 0.1");
        }
        return true;
    }

    // The Menu's room list, refreshed until it holds the text.
    public static bool Lists(string text)
    {
        return Until(() => Do("send \"UI Root/PlayGame/Refresh\" OnClick", "show").Contains(text), 15);
    }

    public static bool Shows(string text, double seconds = 10)
    {
        return Until(() => Show().Contains(text), seconds);
    }

    // The stand-in game server on this machine, shared by the tests; the last test's player here leaves it.
    public static void Serve()
    {
        if (PhotonNetwork.connected)
            PhotonNetwork.Disconnect();
        if (server == null)
        {
            server = new PhotonServer.Server();
            server.Start(Server, 5055);
        }
    }

    // A player here in the Menu, connected to the server.
    public static void Connect(string nick)
    {
        Serve();
        Start("--server", Server, "--nick", nick);
        Do("send \"UI Root/Menu/Connect\" OnClick");
        Assert.True(Shows("UI Root/PlayGame/Online"));
    }

    // A room made here on the map, then the map scene.
    public static void CreateRoom(string name, string map = "Station")
    {
        Do("send \"UI Root/PlayGame/Create\" OnClick", "wait 0.1", "type \"UI Root/CreateServer/Name\" " + name,
           "send \"UI Root/CreateServer/SelectMap\" OnClick", "send \"UI Root/CreateServer\" OnSelectMap " + map);
        Assert.True(Until(() => Application.loadedLevelName == map));
    }

    static string Capture(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }
}

// A second player: the example program in its own process, its commands on stdin.
class Player : IDisposable
{
    Process process;
    StringBuilder output = new StringBuilder();

    public Player(string nick)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "Example.dll"), "--server", Game.Server, "--nick", nick })
            info.ArgumentList.Add(a);
        process = Process.Start(info);
        process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
    }

    public string Output
    {
        get { lock (output) return output.ToString(); }
    }

    // Connects from the Menu and makes a room on the map, as a user would.
    public void CreateRoom(string name, string map)
    {
        Do("send \"UI Root/Menu/Connect\" OnClick", "wait 1.5", "send \"UI Root/PlayGame/Create\" OnClick", "wait 0.2",
           "type \"UI Root/CreateServer/Name\" " + name, "send \"UI Root/CreateServer/SelectMap\" OnClick",
           "send \"UI Root/CreateServer\" OnSelectMap " + map);
    }

    public void Do(params string[] commands)
    {
        foreach (string c in commands)
            process.StandardInput.WriteLine(c);
        process.StandardInput.Flush();
    }

    // Asks for its labels until one holds the text, while this process runs its frames.
    public bool Shows(string text, double seconds = 15)
    {
        return Game.Until(() => { Do("show"); Game.Do("wait 0.2"); return Output.Contains(text); }, seconds);
    }

    public void Dispose()
    {
        try { Do("quit"); } catch (IOException) { }
        if (!process.WaitForExit(5000))
            process.Kill();
    }
}
