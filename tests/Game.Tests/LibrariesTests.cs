/*
 * Checks two library pieces from the outside. An Orders list must come back whole from
 * LocalUtils.Utils JSON. A WWWAdapter GET must return at once and finish only later, while a local
 * HttpListener holds back its reply.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

public class LibrariesTests
{
    [Fact]
    public void OrdersSurviveTheJsonRoundTrip()
    {
        Orders orders = new Orders();
        orders.addOrder("SN-1", "receipt-1");
        orders.addOrder("SN-2", "receipt-2");

        Orders back = LocalUtils.Utils.FromJson<Orders>(LocalUtils.Utils.ToJson(orders));

        Assert.Equal(2, back.allOrders.Count);
        Assert.Equal("SN-2", back.findOrder("receipt-2").orderSN);
        // Empty JSON text gives null, not an empty Orders.
        Assert.Null(LocalUtils.Utils.FromJson<Orders>(string.Empty));
    }

    [Fact]
    public async Task WWWAdapterGetsBytesThroughHttpRequestWithoutBlocking()
    {
        // Binding to port 0 lets the system pick a free port. The probe is stopped at once so the
        // HttpListener can claim that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using HttpListener server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        SemaphoreSlim release = new SemaphoreSlim(0);
        Task serve = Task.Run(async () =>
        {
            HttpListenerContext ctx = await server.GetContextAsync();
            // The reply waits on the semaphore, so the request is still open when isDone is
            // checked as false below.
            await release.WaitAsync(5000);
            ctx.Response.StatusCode = 202;
            ctx.Response.OutputStream.Write(new byte[] { 1, 2, 3 });
            ctx.Response.Close();
        });

        if (ResourceManager.instance == null) new UnityEngine.GameObject("ResourceManager").AddComponent<ResourceManager>();
        AbstractWWWAdapter www = WWWAdapter.WWWGet("http://127.0.0.1:" + port + "/file");
        Assert.False(www.isDone);
        release.Release();
        DateTime deadline = DateTime.UtcNow.AddSeconds(10);
        // Polls every 10 ms for at most 10 seconds, so a stalled request fails the asserts instead
        // of hanging the test.
        while (!www.isDone && DateTime.UtcNow < deadline)
        {
            await Task.Delay(10);
        }
        await serve;

        Assert.Null(www.error);
        Assert.Equal(new byte[] { 1, 2, 3 }, www.bytes);
        Assert.Equal(1f, www.progress);
        www.Dispose();
    }
}
