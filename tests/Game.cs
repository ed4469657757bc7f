/*
 * Builds one isolated game machine per xUnit test. The constructor resets the engine host and the
 * static singletons, starts the game server on a loopback port, and writes Setting.conf with this
 * machine's UDP ports and serial device path. If asked, it also links two ptys with socat, so the
 * test holds the board's end of the serial line. Tests then advance frames through Until, Paced,
 * Wait and Run, and reach game states with Boot, Login and Pay, in that order. Engine state, the
 * singletons and the settings file are all static and shared, so test parallelization is turned
 * off for the whole assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One game machine for a test: fresh engine and script state, GameServer in-process on a free
/// loopback port, a Setting.conf with free UDP ports, and, when asked, a socat pty pair for the board.
/// </summary>
public sealed class Game : IDisposable
{
    /// <summary>
    /// Scratch folder under the system temp path. It is also the engine's working folder, and
    /// Setting.conf is written here.
    /// </summary>
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "fishing-tests");
    /// <summary>
    /// Default phone used by Login, and by tests that credit money or buy items before logging in.
    /// </summary>
    public const string Phone = "01012345678";

    public readonly GameServer.Server Server;
    /// <summary>
    /// Per-game data root, named after the server port so that two games do not share files.
    /// </summary>
    public readonly string Root;
    /// <summary>
    /// SendUdp delivers to LocalPort as the host PC would. HostPort is written as Host_port, and a
    /// test can bind it to catch what the game forwards.
    /// </summary>
    public readonly int LocalPort = FreePort(true), HostPort = FreePort(true);
    /// <summary>
    /// TCP port of the in-process server; it also names Root and the pty path. FreePort releases
    /// the socket before returning, so the port is only likely to be free, not reserved.
    /// </summary>
    readonly int port = FreePort(false);
    /// <summary>
    /// Null unless a board was requested. Dispose kills it if it is still running.
    /// </summary>
    Process socat;
    public SerialPort Board;

    /// <summary>
    /// Runs once, before the first Game or ResetEngine call. It points the engine at the shared
    /// folder, silences console logging and registers the player's scenes.
    /// </summary>
    static Game()
    {
        Directory.CreateDirectory(Folder);
        EngineHost.WorkingFolder = Folder;
        EngineHost.LogToConsole = false;
        Player.Scenes.Register();
    }

    /// <summary>
    /// The resets come before the server starts and the settings are written, so the next boot sees
    /// none of the previous test's state.
    /// </summary>
    public Game(bool board = false)
    {
        EngineHost.Reset();
        // Reflection nulls the private static instances and the static SerialDataEvent, so
        // singletons and serial handlers left by an earlier game are dropped.
        typeof(SingletonSc<UserInfo>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(SingletonSc<FishData>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(UnitySerialPort).GetField("SerialDataEvent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Root = Path.Combine(Folder, "root" + port);
        EngineHost.DataRoot = Root;
        // The server reads from the data folder next to the test binaries, and its Output messages
        // are discarded.
        Server = new GameServer.Server(Path.Combine(AppContext.BaseDirectory, "data")) { Output = _ => { } };
        Server.Start(port);
        Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", "http://127.0.0.1:" + port);
        // The game-side pty path goes into Setting.conf as Port, so the game opens it as its
        // serial port.
        string tty = Path.Combine(Folder, "ttyGame" + port);
        // One machine entry. Its Imei of 7 matches the Imei header that Post sends.
        WriteSetting("[{\"Isei\":\"5401\",\"Imei\":\"7\",\"Host\":\"127.0.0.1\",\"Port\":\"" + tty + "\",\"Local_port\":\"" + LocalPort + "\",\"Host_port\":\"" + HostPort + "\"}]");
        if (board) OpenBoard(tty);
    }

    /// <summary>A clean engine with no game running, its data under the test folder.</summary>
    public static void ResetEngine()
    {
        EngineHost.Reset();
        EngineHost.DataRoot = Path.Combine(Folder, "helpers");
    }

    public static void WriteSetting(string json) { File.WriteAllText(Path.Combine(Folder, "Setting.conf"), json); }

    void OpenBoard(string tty)
    {
        // For example, ".../ttyGame40123" becomes ".../ttyBoard40123".
        string boardTty = tty.Replace("ttyGame", "ttyBoard");
        // socat joins two raw, non-echoing ptys back to back and symlinks them at both paths, so
        // bytes written on one side are read on the other.
        socat = Process.Start("socat", "pty,raw,echo=0,link=" + tty + " pty,raw,echo=0,link=" + boardTty);
        var clock = Stopwatch.StartNew();
        while (!(File.Exists(tty) && File.Exists(boardTty)) && clock.ElapsedMilliseconds < 5000) Thread.Sleep(10);
        Board = new SerialPort(boardTty) { ReadTimeout = 2000 };
        Board.Open();
    }

    /// <summary>
    /// Binding port 0 on loopback lets the OS choose a free port. The socket is read for its number
    /// and then closed.
    /// </summary>
    static int FreePort(bool udp)
    {
        if (udp)
        {
            using (var u = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0))) return ((IPEndPoint)u.Client.LocalEndPoint).Port;
        }
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int p = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return p;
    }

    /// <summary>
    /// The engine is reset first, then the server is stopped, the board closed and socat killed.
    /// </summary>
    public void Dispose()
    {
        EngineHost.Reset();
        Server.Dispose();
        Board?.Close();
        if (socat != null && !socat.HasExited) socat.Kill();
    }

    // ---- running ----

    public bool Until(Func<bool> condition, float seconds = 30f) { return EngineHost.RunUntil(condition, seconds); }

    /// <summary>Runs frames with a short real-time pause each, for what arrives on sockets and ptys.</summary>
    public bool Paced(Func<bool> condition, float seconds = 10f)
    {
        // The 1 ms real sleep per check gives socket and pty threads time to deliver data while
        // frames run. The call returns whether the condition held within the time.
        return EngineHost.RunUntil(() => { Thread.Sleep(1); return condition(); }, seconds);
    }

    /// <summary>Runs until the condition holds, failing with the screen's dump if it does not.</summary>
    public void Wait(Func<bool> condition, float seconds = 10f)
    {
        // On failure, the message joins the screen dump with every engine log line.
        Assert.True(Until(condition, seconds), EngineHost.Dump() + string.Join("\n", EngineHost.Logs));
    }

    public void Run(float seconds) { EngineHost.Run(seconds); }

    public string Scene { get { return EngineHost.CurrentScene; } }

    /// <summary>
    /// Loads the start scene, then waits up to 60 s for the expected scene. Pass "02 ingame" when
    /// server state should skip the intro.
    /// </summary>
    public void Boot(string expectedScene = "01 intro")
    {
        SceneManager.LoadScene(Player.Scenes.Start);
        Assert.True(Until(() => Scene == expectedScene, 60), EngineHost.Dump());
        // Half a second of frames after the scene change.
        Run(0.5f);
    }

    /// <summary>Boots into the intro and logs the player in, landing in game.</summary>
    public void Login(string phone = Phone)
    {
        // Login builds on Boot. It gives the intro two seconds of frames before the server logs
        // the phone in.
        Boot();
        Run(2f);
        Server.Command("login " + phone);
        Assert.True(Until(() => Scene == "02 ingame", 10), EngineHost.Dump());
        Run(1f);
    }

    /// <summary>Pays and waits until the play time is on the timer and the payment is acknowledged.</summary>
    public void Pay(int won)
    {
        Server.Command("pay " + won);
        // The timer becoming positive shows that the paid time arrived.
        Assert.True(Until(() => Timer.timeset > 0, 10), EngineHost.Dump());
        // The result is ignored, so Pay does not fail if the acknowledgement takes longer than 2
        // s.
        Until(() => Server.Command("state").Contains("\"payments\":0"), 2);
    }

    /// <summary>
    /// Looks TimerObject up on each access, so it always reads the current scene's timer.
    /// </summary>
    public TimerManager Timer { get { return Find("TimerObject").GetComponent<TimerManager>(); } }

    public GameObject Find(string path) { return GameObject.Find(path); }

    /// <summary>
    /// Returns null when either the object or its Text is missing, so Wait conditions can poll
    /// while screens load.
    /// </summary>
    public string Text(string path) { return Find(path)?.GetComponent<Text>()?.text; }

    public void Click(string path) { Assert.True(EngineHost.Click(path), "no button at " + path + "\n" + EngineHost.Dump()); }

    /// <summary>
    /// Walks the type and each base type with DeclaredOnly, so private fields of base classes are
    /// found too. If no type has the field it throws MissingFieldException, and a wrong T throws on
    /// the cast.
    /// </summary>
    public static T Field<T>(object target, string name)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new MissingFieldException(name);
    }

    /// <summary>Posts a form to the service as machine 7 would.</summary>
    public string Post(string form)
    {
        // Blocks on Result for the reply body, so it runs synchronously between frames.
        using (var client = new HttpClient())
        {
            var request = new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1:" + port + "/APi/iocpc.php")
            {
                Content = new StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")
            };
            request.Headers.Add("Imei", "7");
            return client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
        }
    }

    /// <summary>What the board has received so far, read until quiet.</summary>
    public string BoardReceived(string until, float seconds = 5f)
    {
        string got = "";
        // Appends ReadExisting on every paced frame until the text contains until, or time runs
        // out. Whatever arrived is returned either way, so a timeout shows up as partial text in
        // the caller's assertion.
        Paced(() => { got += Board.ReadExisting(); return got.Contains(until); }, seconds);
        return got;
    }

    public void SendUdp(string json)
    {
        using (var u = new UdpClient())
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
            u.Send(bytes, bytes.Length, "127.0.0.1", LocalPort);
        }
    }

    /// <summary>
    /// Resolves relative to Application.persistentDataPath.
    /// </summary>
    public string DataFile(string relative) { return Path.Combine(Application.persistentDataPath, relative); }
}
