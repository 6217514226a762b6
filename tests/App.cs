using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GotoSeeServer;
using QuavaVan;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestFramework("AppFramework", "GotoSee.Tests")]

// Sets GOTOSEE_SERVER before any test runs: Mono reads ServerAPI's fields when it compiles a method that names them.
public class AppFramework : Xunit.Sdk.XunitTestFramework
{
    public AppFramework(Xunit.Abstractions.IMessageSink sink) : base(sink)
    {
        App.Data.ToString();
    }
}

// One server and one data folder for the whole run: ServerAPI.Url and AppConst.AppConstr are read once a process.
static class App
{
    public static readonly string Data = Path.Combine(Path.GetTempPath(), "gotosee-tests-" + Guid.NewGuid().ToString("N"));
    public static ContentServer Server;

    static int port;

    static App()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Restart();
        Environment.SetEnvironmentVariable("GOTOSEE_SERVER", "http://127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("GOTOSEE_DATA", Path.Combine(Data, "app"));
    }

    public static void Restart()
    {
        Server = new ContentServer();
        Server.Start(port, Path.Combine(Data, "server"));
    }

    // A start as the player makes it; fresh: on an empty data folder, as on a new phone.
    public static void Start(bool fresh = true)
    {
        string app = Path.Combine(Data, "app");
        if (fresh && Directory.Exists(app))
            Directory.Delete(app, true);
        Directory.CreateDirectory(app);
        ContextManager.ClearContext();
        Assets.SelfCreated.Scripts.Utility.Util.preView = null;
        Program.Boot();
        EngineHost.Run(1);
    }

    public static void Do(string command)
    {
        Assert.True(Program.Command(command));
        EngineHost.Run(0.3f);
    }

    // Frames run until cond holds (network answers take their time), at most thirty seconds: a busy machine is slow.
    public static bool Until(Func<bool> cond)
    {
        for (int i = 0; i < 300 && !cond(); i++)
            EngineHost.Run(0.1f);
        return cond();
    }

    // The server's store, opened beside the running server.
    public static Store ServerStore()
    {
        return new Store(Path.Combine(Data, "server", "server.db"), null);
    }

    public static bool Active(string path)
    {
        var go = GameObject.Find(path);
        return go != null && go.activeInHierarchy;
    }
}
