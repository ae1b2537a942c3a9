using FairyGUI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One scene built through the example's Scene, in a new data folder, against the content-server stand-in
/// started once in this process.
/// </summary>
public class Host
{
    static string server;
    public static string ServerData = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/server/data"));
    public MainController main;
    public string data;

    public Host(bool online = true, int width = 1080, int height = 1920, string data = null)
    {
        if (server == null)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            ContentServer.Start(ServerData, port);
            server = "http://127.0.0.1:" + port + "/";
        }
        AppConfig.ServerUrl = server;
        // Each Host gets a fresh temp folder unless a test passes one in to reopen the same data,
        // as in a restart.
        this.data = data ?? Path.Combine(Path.GetTempPath(), "arscreen-" + Guid.NewGuid().ToString("N"));
        MainController.status = MainController.StatusEffect.Rec_Start;
        MainController.status_c = MainController.CameraEffect.Front_Camera;
        main = Scene.Build(this.data, width, height);
        if (!online)
        {
            Application.internetReachability = NetworkReachability.NotReachable;
        }
        Step();
    }

    public string Text { get { return data + "/LuanRuTempText/"; } }
    public List<string> Calls { get { return AndroidJavaObject.Calls.Select(c => (string)c[0]).ToList(); } }

    /// <summary>
    /// The do-while always steps at least one frame, so Step() is one frame and Step(2) is about
    /// 120.
    /// </summary>
    public void Step(float seconds = 0)
    {
        do
        {
            Engine.Step(1f / 60);
            seconds -= 1f / 60;
        }
        while (seconds > 0);
    }

    /// <summary>
    /// Steps frames, giving web requests real time, until the condition holds.
    /// </summary>
    public void Until(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            // Fails the test after 10 s of real time.
            Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
            Thread.Sleep(2);
            Step();
        }
    }

    public GObject Find(string path)
    {
        return GRoot.inst.Find(path);
    }

    public bool Click(string path)
    {
        return Find(path).Tap();
    }

    public GList Categories { get { return Find("ModelPlane/CategoryPlane/Categorylist").asList; } }
    public GList Models { get { return Find("ModelPlane/Model_list").asList; } }

    /// <summary>
    /// Starts online and waits for the first category's models.
    /// </summary>
    public static Host Loaded()
    {
        Host h = new Host();
        h.Until(() => h.Models.numItems > 0);
        return h;
    }
}
