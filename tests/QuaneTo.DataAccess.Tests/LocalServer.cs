/*
 * Supplies an HTTP endpoint inside the test process for repository tests. LocalServer picks a free
 * loopback port, starts an HttpListener on it, and serves requests on a background loop. It also
 * points the Local entries of the three Constants tables at that address. Each request is recorded
 * before the handler chooses its status and body. Dispose restores the original table entries and
 * stops the listener, which ends the loop. The collection definition keeps these tests sequential
 * because the tables are static shared state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneTo.DataAccess.Tests
{
    /// <summary>
    /// Tests that point the local environment at a LocalServer change the shared Constants
    /// tables, so they run one at a time.
    /// </summary>
    [CollectionDefinition("LocalServer", DisableParallelization = true)]
    public class LocalServerCollection
    {
    }

    /// <summary>
    /// An HTTP listener on a free port of this machine that answers with the given handler and
    /// records each request (method, path, authorization header, body).
    /// </summary>
    public class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Func<string, string, (int, string)> handler;
        /// <summary>
        /// The Local entries are captured before the constructor replaces them, so that Dispose can
        /// put them back.
        /// </summary>
        private readonly Api localApi = Constants.ApiList[ApiType.Local];
        private readonly Api localFunctions = Constants.ApiFunctionsList[ApiType.Local];
        private readonly Api localEventHub = Constants.EventHubsList[ApiType.Local];

        public LocalServer(Func<string, string, (int, string)> handler)
        {
            this.handler = handler;
            // Binding to port 0 lets the system choose a free port. The probe is stopped straight
            // away to release that port for the HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // The serving loop runs unawaited in the background; it ends when the listener stops.
            Task.Run(Serve);

            Constants.ApiList[ApiType.Local] = new Api { Type = ApiType.Local, Url = Url, Key = "local", IdentityUrl = Url, SensorReceiverUrl = Url };
            Constants.ApiFunctionsList[ApiType.Local] = new Api { Type = ApiType.Local, Url = Url };
            // The event hub entry is an endpoint-style string whose EntityPath is sensors, which
            // is why the sensor test expects its POST to /eventhubs/sensors.
            Constants.EventHubsList[ApiType.Local] = new Api { Type = ApiType.Local, Url = "Endpoint=" + Url + ";EntityPath=sensors", Key = "sensors" };
        }

        public string Url { get; }

        public List<(string Method, string Path, string Authorization, string Body)> Requests { get; } = new List<(string, string, string, string)>();

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // GetContextAsync throws once Dispose stops and closes the listener; returning
                    // here ends the loop without surfacing that error.
                    return;
                }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = await reader.ReadToEndAsync();
                }
                var path = context.Request.Url.AbsolutePath;
                lock (Requests)
                {
                    // The authorization header is null when the request carries none; the tests
                    // compare it against the expected bearer value.
                    Requests.Add((context.Request.HttpMethod, path, context.Request.Headers["authorization"], body));
                }

                // The handler sees only the method and path, not the body. A null answer is sent
                // as an empty body.
                var (status, answer) = handler(context.Request.HttpMethod, path);
                var bytes = Encoding.UTF8.GetBytes(answer ?? string.Empty);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// The tables are restored before the listener stops, so no later test can reach this
        /// closed server through the Local environment.
        /// </summary>
        public void Dispose()
        {
            Constants.ApiList[ApiType.Local] = localApi;
            Constants.ApiFunctionsList[ApiType.Local] = localFunctions;
            Constants.EventHubsList[ApiType.Local] = localEventHub;
            listener.Stop();
            listener.Close();
        }
    }
}
