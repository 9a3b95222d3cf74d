/*
 * Runs HttpWrapper against a local HttpListener that answers every request with whatever the test
 * last put in answer, serialized with protobuf, and logs each request's cmd header. The
 * constructor builds the engine objects the wrapper needs and points HttpBehaviour at the
 * listener. Each test sets answer, starts a call and pumps engine frames until a callback fires,
 * then checks the callbacks, the logged commands and the wrapper's state. Dispose closes the
 * listener, which ends the serving thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ProtoBuf;
using UnityEngine;
using Xunit;

public class HttpWrapperTests : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    /// <summary>
    /// Filled on the serving thread and read by the tests, so writes take the lock.
    /// </summary>
    readonly List<string> commands = new List<string>();
    /// <summary>
    /// One reply shared by every request of a test, so it must be set before the call that should
    /// receive it.
    /// </summary>
    object answer;

    public HttpWrapperTests()
    {
        EngineLoop.Reset();
        // Port 0 lets the OS pick a free port; the probe is stopped so the HttpListener can bind
        // that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // Background, so a thread still blocked in GetContext does not keep the process alive.
        new Thread(Serve) { IsBackground = true }.Start();

        new GameObject("ResourceManager").AddComponent<ResourceManager>();
        new GameObject("http").AddComponent<HttpBehaviour>();
        SingletonBehaviour<HttpBehaviour>.instance.F = "http://127.0.0.1:" + port + "/";
        Widgets<Loading>(3, 2).pars[1].SetActive(true);
        new GameObject("wrapper").AddComponent<HttpWrapper>();
    }

    /// <summary>
    /// Builds an inactive object holding the given number of inactive children and panels, adds T,
    /// and only then activates it, so T is added to an object whose lists are already filled.
    /// </summary>
    static GameObjectContainer Widgets<T>(int objects, int panels) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var pars = go.AddComponent<GameObjectContainer>();
        pars.pars = new List<GameObject>();
        for (int i = 0; i < objects; i++)
        {
            var child = new GameObject("o" + i);
            child.SetActive(false);
            pars.pars.Add(child);
        }
        go.AddComponent<UIPanelContainer>().panels = new List<UIPanel>();
        for (int i = 0; i < panels; i++)
            go.GetComponent<UIPanelContainer>().panels.Add(new GameObject("p" + i).AddComponent<UIPanel>());
        go.AddComponent<T>();
        go.SetActive(true);
        return pars;
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            // Close in Dispose makes GetContext throw, which ends the loop.
            try { ctx = listener.GetContext(); } catch { return; }
            lock (commands) commands.Add(ctx.Request.Headers["cmd"]);
            var ms = new MemoryStream();
            Serializer.NonGeneric.Serialize(ms, answer);
            ctx.Response.OutputStream.Write(ms.ToArray(), 0, (int)ms.Length);
            ctx.Response.Close();
        }
    }

    static void RunUntil(Func<bool> done)
    {
        // Gives up after ten seconds without failing; the asserts that follow report the outcome.
        var end = DateTime.UtcNow.AddSeconds(10);
        while (!done() && DateTime.UtcNow < end)
        {
            EngineLoop.RunFrame();
            // The pause lets the serving thread answer between frames.
            Thread.Sleep(5);
        }
    }

    static LookForInitResp Timers()
    {
        // Stays null unless InitLookFor invokes the callback before it returns.
        LookForInitResp init = null;
        SingletonBehaviour<HttpWrapper>.instance.InitLookFor(r => init = r, null);
        return init;
    }

    [Fact]
    public void SilverLookForMovesOnlyTheSilverTimer()
    {
        answer = new LookForRespExt { resp = new LookForResp { type = LookForResp.Result_success, silverCoolDown = 300000, coolDown = 7000 }, initResp = new LookForInitResp(), playerInfo = new PlayerInfo() };
        SingletonBehaviour<HttpWrapper>.instance.ServerTime = 1000000;
        long normalBefore = Timers().nextFreeTime;
        LookForResp got = null;
        bool failed = false;

        SingletonBehaviour<HttpWrapper>.instance.DoLookFor(1, true, r => got = r, () => failed = true);
        RunUntil(() => got != null || failed);

        Assert.NotNull(got);
        Assert.Equal(new[] { "DoLookFor" }, commands.ToArray());
        // The reply carries both cooldowns, yet only the silver free time may change: it takes
        // silverCoolDown as is (300000, not ServerTime plus it), and nextFreeTime keeps its
        // earlier value despite coolDown 7000.
        Assert.Equal(300000, Timers().nextSilverFreeTime);
        Assert.Equal(normalBefore, Timers().nextFreeTime);
    }

    [Fact]
    public void RejectedAlertRespReachesOnErrorAndShowError()
    {
        answer = new AlertResp { success = false, reason = "no_such_thing" };
        bool finished = false, failed = false;
        var isInited = typeof(HttpWrapper).GetField("isInited", BindingFlags.NonPublic | BindingFlags.Instance);
        // Marks the wrapper as initialised so the test can see the rejection clear the flag.
        isInited.SetValue(SingletonBehaviour<HttpWrapper>.instance, true);

        SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ServerAccept, AlertResp>("Anything", new ServerAccept(),
            r => finished = true, () => failed = true);
        RunUntil(() => failed || finished);

        Assert.True(failed);
        Assert.False(finished);
        Assert.False((bool)isInited.GetValue(SingletonBehaviour<HttpWrapper>.instance));
    }

    [Fact]
    public void AnEmptyReplyIsRetriedOnceOnly()
    {
        answer = new ServerAccept();
        int failures = 0;

        SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ServerAccept, ServerAccept>("Anything", new ServerAccept(), null, () => failures++);
        RunUntil(() => failures >= 2);
        // After the second failure, 100 more frames give any third attempt time to show up.
        for (int i = 0; i < 100; i++)
        {
            EngineLoop.RunFrame();
            Thread.Sleep(5);
        }

        Assert.Equal(2, failures);
        Assert.Equal(new[] { "Anything", "Anything" }, commands.ToArray());
    }

    public void Dispose()
    {
        listener.Close();
        EngineLoop.Reset();
    }
}
