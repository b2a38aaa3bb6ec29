using System;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace QuaneToServer.Tests
{
    /// <summary>The stand-in server on the app's local port, started in this process.</summary>
    public sealed class ServerFixture : IDisposable
    {
        public const string Url = "http://127.0.0.1:5080/";

        readonly WebApplication app;

        public ServerFixture() : this(3600)
        {
        }

        internal ServerFixture(int tokenLifetimeSeconds)
        {
            app = Program.Start("--urls", Url.TrimEnd('/'), "--TokenLifetime", tokenLifetimeSeconds.ToString());
        }

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
        }
    }

    /// <summary>Every server test binds the same port, so they run one class at a time.</summary>
    [CollectionDefinition("Server", DisableParallelization = true)]
    public class ServerCollection
    {
    }
}
