using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using QuaneTo.DataAccess;

namespace QuaneTo.Droid.Tests
{
    /// <summary>
    /// The stand-in backend started in this process on a free port, with the app's local
    /// environment pointed at it while it runs.
    /// </summary>
    public sealed class Server : IDisposable
    {
        readonly WebApplication app;
        readonly Api localApi = DataAccess.Constants.ApiList[ApiType.Local];
        readonly Api localFunctions = DataAccess.Constants.ApiFunctionsList[ApiType.Local];
        readonly Api localLogger = DataAccess.Constants.ApiLoggerList[ApiType.Local];
        readonly Api localEventHub = DataAccess.Constants.EventHubsList[ApiType.Local];

        /// <summary>Arguments as for the server's start, e.g. --seed for another seed file or --urls
        /// to start again where a server was.</summary>
        public Server(params string[] arguments)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            var urls = Array.IndexOf(arguments, "--urls");
            if (urls >= 0)
            {
                url = arguments[urls + 1].TrimEnd('/') + "/";
            }
            app = QuaneToServer.Program.Build(new[] { "--urls", url.TrimEnd('/') }.Concat(arguments).ToArray());
            app.Use((context, next) =>
            {
                lock (Requests)
                {
                    Requests.Add(context.Request.Path + context.Request.QueryString);
                }
                return next(context);
            });
            app.Start();
            DataAccess.Constants.ApiList[ApiType.Local] = new Api { Type = ApiType.Local, Url = url, Key = "local", IdentityUrl = url, SensorReceiverUrl = url };
            DataAccess.Constants.ApiFunctionsList[ApiType.Local] = new Api { Type = ApiType.Local, Url = url };
            DataAccess.Constants.ApiLoggerList[ApiType.Local] = new Api { Type = ApiType.Local, Url = url };
            DataAccess.Constants.EventHubsList[ApiType.Local] = new Api { Type = ApiType.Local, Url = "Endpoint=" + url + ";EntityPath=sensors", Key = "sensors" };
        }

        /// <summary>The path and query of each request the server got, in order.</summary>
        public List<string> Requests { get; } = new List<string>();

        /// <summary>What the server holds.</summary>
        public QuaneToServer.Store Store => app.Services.GetRequiredService<QuaneToServer.Store>();

        public void Dispose()
        {
            DataAccess.Constants.ApiList[ApiType.Local] = localApi;
            DataAccess.Constants.ApiFunctionsList[ApiType.Local] = localFunctions;
            DataAccess.Constants.ApiLoggerList[ApiType.Local] = localLogger;
            DataAccess.Constants.EventHubsList[ApiType.Local] = localEventHub;
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
        }
    }
}
