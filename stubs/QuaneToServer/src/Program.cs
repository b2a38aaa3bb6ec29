// Stand-in for the product's servers: one process on 127.0.0.1 serves the backend API, the
// functions API, the logger API, the sensor receiver (event hub stand-in) and the identity
// provider at the root of one port. Their paths do not collide.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace QuaneToServer
{
    public static class Program
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        public static void Main(string[] args)
        {
            var app = Start(args);
            app.WaitForShutdown();
        }

        /// <summary>
        /// Builds and starts the server. Arguments as for "dotnet run": --urls to listen elsewhere,
        /// --TokenLifetime for the id token lifetime in seconds, --seed for another seed file.
        /// </summary>
        public static WebApplication Start(params string[] args)
        {
            var app = Build(args);
            app.Start();
            return app;
        }

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls(DefaultUrl);
            }
            // Image and attachment uploads carry base64 files.
            builder.WebHost.ConfigureKestrel(o => o.Limits.MaxRequestBodySize = 100 * 1024 * 1024);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

            var seed = Path.Combine(AppContext.BaseDirectory, builder.Configuration["seed"] ?? "seed.json");
            var lifetime = int.Parse(builder.Configuration["TokenLifetime"] ?? "3600");
            var url = (builder.Configuration["urls"] ?? DefaultUrl).Split(';')[0].Replace("0.0.0.0", "127.0.0.1").Replace("*", "127.0.0.1").Replace("+", "127.0.0.1").TrimEnd('/') + "/";
            var store = new Store(File.ReadAllText(seed), new Tokens(lifetime), url);
            builder.Services.AddSingleton(store);

            var app = builder.Build();

            // The sensor routes are called with a double slash ("sensorstemperatures//details").
            app.Use((context, next) =>
            {
                var path = context.Request.Path.Value;
                if (path != null && path.Contains("//"))
                {
                    context.Request.Path = new PathString(Regex.Replace(path, "/{2,}", "/"));
                }
                return next(context);
            });
            app.UseRouting();

            // Routes the app calls without a bearer token.
            var open = app.MapGroup("/");
            // Routes that check the bearer id token this server issued.
            var api = app.MapGroup("/").AddEndpointFilter(async (context, next) =>
            {
                var user = store.Authenticate(context.HttpContext);
                if (user == null)
                {
                    return Results.Unauthorized();
                }
                context.HttpContext.Items[Store.UserKey] = user;
                return await next(context);
            });

            IdentityRoutes.Map(open, store);
            UserRoutes.Map(open, api, store);
            ChecklistRoutes.Map(api, store);
            ChatRoutes.Map(api, store);
            ActivityRoutes.Map(api, store);
            AuditRoutes.Map(api, store);
            MasterDataRoutes.Map(open, api, store);
            SensorRoutes.Map(open, api, store);
            FileRoutes.Map(open, store);
            LogRoutes.Map(open, store);

            return app;
        }
    }
}
