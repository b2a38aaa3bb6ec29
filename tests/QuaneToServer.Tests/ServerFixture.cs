using System;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneToServer.Tests
{
    /// <summary>
    /// The stand-in server started in this process on a free port, with the app's local
    /// environment pointed at it for the fixture's lifetime.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        readonly WebApplication app;
        readonly Api localApi = Constants.ApiList[ApiType.Local];
        readonly Api localFunctions = Constants.ApiFunctionsList[ApiType.Local];

        public ServerFixture() : this(3600)
        {
        }

        internal ServerFixture(int tokenLifetimeSeconds)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            app = Program.Start("--urls", url.TrimEnd('/'), "--TokenLifetime", tokenLifetimeSeconds.ToString());
            Constants.ApiList[ApiType.Local] = new Api { Type = ApiType.Local, Url = url, Key = "local", IdentityUrl = url, SensorReceiverUrl = url };
            Constants.ApiFunctionsList[ApiType.Local] = new Api { Type = ApiType.Local, Url = url };
        }

        public void Dispose()
        {
            Constants.ApiList[ApiType.Local] = localApi;
            Constants.ApiFunctionsList[ApiType.Local] = localFunctions;
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
        }
    }

    /// <summary>Server tests change the shared local environment, so they run one at a time.</summary>
    [CollectionDefinition("Server", DisableParallelization = true)]
    public class ServerCollection
    {
    }
}
