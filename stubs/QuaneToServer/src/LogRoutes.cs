// Part of the stand-in server (see Program.cs): the logger API, which keeps the app's log entries.
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace QuaneToServer
{
    public static class LogRoutes
    {
        public static void Map(IEndpointRouteBuilder open, Store store)
        {
            open.MapPost("Messaging/Logs", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    foreach (var log in (body as JsonArray ?? new JsonArray(body.DeepClone())).ToList())
                    {
                        store.List("logs").Add(log?.DeepClone());
                    }
                    return Results.Ok();
                }
            });

            // The stored entries, those of one organisation when it is named.
            open.MapGet("Messaging/Logs", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisationId");
                lock (store.Sync)
                {
                    return Json.Ok(new JsonArray(store.All("logs").Where(x => organisation == null || Json.L(x["OrganisationId"]) == organisation).Select(x => x.DeepClone()).ToArray()));
                }
            });
        }
    }
}
