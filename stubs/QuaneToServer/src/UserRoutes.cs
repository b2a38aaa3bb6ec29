// Part of the stand-in server (see Program.cs): app version, users, organisations, modules,
// data-set change times and the blob access for an organisation.
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace QuaneToServer
{
    public static class UserRoutes
    {
        public static void Map(IEndpointRouteBuilder open, IEndpointRouteBuilder api, Store store)
        {
            open.MapGet("hms/minimalappversion", () =>
            {
                lock (store.Sync)
                {
                    return Json.Ok(store.Record("appVersion"));
                }
            });

            // Registers the signed-in identity user on the backend if it is new; a demo user joins
            // the demo organisation.
            api.MapPost("userToken", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var uid = (string)body["uid"];
                    var user = store.UserBySubject(uid);
                    if (user == null)
                    {
                        user = new JsonObject
                        {
                            ["Auth0UserID"] = uid,
                            ["UserID"] = Store.NextId(store.List("users"), "UserID"),
                            ["Email"] = (string)body["email"],
                            ["Name"] = (string)body["name"],
                            ["UserName"] = (string)body["name"],
                            ["Language"] = "en",
                            ["#Organisations"] = new JsonArray()
                        };
                        store.List("users").Add(user);
                    }
                    if (Json.B(body["isDemo"]))
                    {
                        var demo = Json.L(store.Record("demo")?["Organisation"]);
                        if (!Store.BelongsTo(user, demo))
                        {
                            ((JsonArray)user["#Organisations"]).Add(demo);
                        }
                        user["Organisation"] = demo;
                    }
                    user["Organisation"] ??= ((JsonArray)user["#Organisations"]).FirstOrDefault()?.DeepClone() ?? 0;
                    return Json.Ok(new JsonArray(store.UserOut(user)));
                }
            });

            api.MapGet("hms/show_userexists_v6", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var user = store.FindUser(Json.Q(context, "user_id"));
                    return user == null ? Results.Unauthorized() : Json.Ok(store.UserOut(user));
                }
            });

            api.MapGet("user", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                var activeOnly = Json.B(Json.Q(context, "is_active"));
                lock (store.Sync)
                {
                    var users = store.All("users")
                        .Where(x => Store.BelongsTo(x, organisation) && (!activeOnly || x["#Inactive"] == null))
                        .Select(store.UserOut)
                        .ToArray();
                    return Json.Ok(new JsonObject
                    {
                        ["Results"] = new JsonArray(users),
                        ["HasNextPage"] = false,
                        ["CurrentPage"] = 1,
                        ["RowsPerPage"] = users.Length,
                        ["TotalResults"] = users.Length,
                        ["TotalPages"] = 1
                    });
                }
            });

            // The user's organisations; Active marks the one the user works in.
            api.MapGet("hms/userorganisation_v5", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var user = store.FindUser(Json.Q(context, "user_id")) ?? store.CurrentUser(context);
                    var active = Json.L(user["Organisation"]);
                    var organisations = store.All("organisations")
                        .Where(x => Store.BelongsTo(user, Json.L(x["Organisation"])))
                        .Select(x =>
                        {
                            var result = (JsonObject)Json.Out(x);
                            result["Active"] = Json.L(x["Organisation"]) == active;
                            return result;
                        });
                    return Json.Ok(new JsonArray(organisations.ToArray()));
                }
            });

            api.MapPut("hms/userorganisation", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var user = store.FindUser(Json.Text(body["user_id"])) ?? store.CurrentUser(context);
                    var organisation = Json.L(body["organisation_id"]);
                    if (!Store.BelongsTo(user, organisation))
                    {
                        return Results.StatusCode(403);
                    }
                    user["Organisation"] = organisation;
                    return Json.Ok(store.UserOut(user));
                }
            });

            api.MapGet("organisation/getUserOrganisationModules", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                lock (store.Sync)
                {
                    var userId = Store.UserId(store.CurrentUser(context));
                    var modules = (store.Organisation(organisation)?["#Modules"] as JsonArray ?? new JsonArray())
                        .Select(x =>
                        {
                            var module = (JsonObject)Json.Out(x);
                            module["Organisation"] = organisation;
                            module["UserID"] = userId;
                            return module;
                        });
                    return Json.Ok(new JsonArray(modules.ToArray()));
                }
            });

            // When a data set last changed; the type may carry ":<location>" after its name.
            api.MapGet("caching", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                var type = (Json.Q(context, "type") ?? string.Empty).Split(':')[0];
                lock (store.Sync)
                {
                    return Json.Ok(new JsonObject { ["LastChangeDate"] = Json.Utc(store.LastChange(organisation, type)) });
                }
            });

            api.MapGet("blob", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                lock (store.Sync)
                {
                    var sas = store.Sas(organisation);
                    return Json.Ok(new JsonObject
                    {
                        ["customFiles"] = new JsonObject { ["organisation"] = sas, ["shared"] = store.Sas(0) },
                        ["organisation"] = sas
                    });
                }
            });
        }
    }
}
