/*
 * Answers HTTP requests for tests. The constructor takes a free loopback port, starts an
 * HttpListener there and runs a background loop. For each request the loop reads the body, records
 * it in Requests and writes back the handler's status and body as JSON. Dispose closes the
 * listener, which ends the loop.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Scalable.Tests.Support
{
    /// <summary>A small HTTP listener on 127.0.0.1 that answers each request through a handler the test gives.</summary>
    public sealed class TestHttpServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public TestHttpServer(Func<HttpListenerRequest, string, (int status, string body)> handler)
        {
            // Port 0 makes the OS pick a free port; its number is read back and the probe released
            // so the HttpListener can bind the same one.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContextAsync throws once Dispose has closed the listener, and returning
                    // then ends the loop.
                    try { context = await listener.GetContextAsync(); } catch { return; }
                    var body = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd();
                    // The request is recorded before the handler runs, so Requests holds every
                    // request the loop read.
                    Requests.Enqueue((context.Request, body));
                    var (status, reply) = handler(context.Request, body);
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    // A null reply goes out as an empty body.
                    var bytes = Encoding.UTF8.GetBytes(reply ?? "");
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
        }

        public int Port { get; }

        public string Address => $"http://127.0.0.1:{Port}";

        public ConcurrentQueue<(HttpListenerRequest request, string body)> Requests { get; } = new ConcurrentQueue<(HttpListenerRequest, string)>();

        public void Dispose() => listener.Close();
    }
}
