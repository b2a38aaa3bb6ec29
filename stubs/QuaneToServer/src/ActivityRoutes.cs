// Part of the stand-in server (see Program.cs): the functions API's activities (calendar tasks)
// with their priorities, statuses, types, plans, comments, attachments and change log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace QuaneToServer
{
    public static class ActivityRoutes
    {
        // Operation of an assignment in create/update: 0 adds, 1 removes.
        private const long Remove = 1;

        public static void Map(IEndpointRouteBuilder api, Store store)
        {
            // The organisation's activities, of the given users when assignedUsers is sent.
            api.MapGet("listActivity", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                var users = (Json.Q(context, "assignedUsers") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => Json.L(JsonValue.Create(x))).ToList();
                var page = (int)(Json.QL(context, "page") ?? 1);
                var perPage = (int)(Json.QL(context, "perPage") ?? 50);
                lock (store.Sync)
                {
                    var activities = store.OfOrganisation("activities", organisation, "organisation")
                        .Where(x => !users.Any() || (x["assignedTo"] as JsonArray ?? new JsonArray()).Any(u => users.Contains(Json.L(u["userID"]))))
                        .OrderBy(x => Json.L(x["activityID"]))
                        .ToList();
                    return Json.Ok(PageOf(activities, page, perPage));
                }
            });

            api.MapGet("getActivity", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var activity = Find(store, context);
                    return activity == null ? Results.NotFound() : Json.Ok(Json.Out(activity));
                }
            });

            api.MapPost("createActivity", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var user = store.CurrentUser(context);
                    var activity = new JsonObject
                    {
                        ["activityID"] = Store.NextId(store.List("activities"), "activityID"),
                        ["organisation"] = Json.L(body["organisation"]),
                        ["assignedTo"] = new JsonArray(),
                        ["assignedIssues"] = new JsonArray(),
                        ["plans"] = new JsonArray(),
                        ["comments"] = new JsonArray(),
                        ["attachments"] = new JsonArray(),
                        ["#Logs"] = new JsonArray()
                    };
                    store.List("activities").Add(activity);
                    Log(activity, user, "Activity", "Created", null);
                    Apply(store, activity, body, user, false);
                    return Json.Ok(new JsonObject { ["organisation"] = activity["organisation"].DeepClone(), ["activityID"] = activity["activityID"].DeepClone() });
                }
            });

            api.MapPost("updateActivity", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var activity = store.All("activities").FirstOrDefault(x => Json.L(x["activityID"]) == Json.L(body["activityId"]));
                    if (activity == null)
                    {
                        return Results.NotFound();
                    }
                    Apply(store, activity, body, store.CurrentUser(context), true);
                    return Json.Ok(new JsonObject { ["organisation"] = activity["organisation"].DeepClone(), ["activityID"] = activity["activityID"].DeepClone() });
                }
            });

            api.MapGet("listComments", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var activity = Find(store, context);
                    return activity == null ? Results.NotFound() : Json.Ok(Json.Out(activity["comments"]));
                }
            });

            api.MapPost("createComment", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var activity = store.All("activities").FirstOrDefault(x => Json.L(x["activityID"]) == Json.L(body["activityId"]));
                    if (activity == null)
                    {
                        return Results.NotFound();
                    }
                    var user = store.CurrentUser(context);
                    ((JsonArray)activity["comments"]).Add(new JsonObject
                    {
                        ["commentText"] = (string)body["commentText"],
                        ["createdBy"] = Store.UserId(user),
                        ["createdByName"] = (string)user["Name"],
                        ["createdDate"] = Json.Now()
                    });
                    Log(activity, user, "ActivityComment", "Created", (string)body["commentText"]);
                    return Json.Ok(new JsonObject());
                }
            });

            api.MapGet("listPriorities", (HttpContext context) => Listing(store, context, "activityPriorities"));
            api.MapGet("ListStatus", (HttpContext context) => Listing(store, context, "activityStatuses"));
            api.MapGet("listTypes", (HttpContext context) => Listing(store, context, "activityTypes"));
            api.MapGet("listPlans", (HttpContext context) => Listing(store, context, "activityPlans"));

            api.MapPost("batchChangeStatusPriority", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var ids = (body["activityIds"] as JsonArray ?? new JsonArray()).Select(Json.L).ToList();
                    var change = new JsonObject { ["statusCodeId"] = body["statusCodeId"]?.DeepClone(), ["priorityCodeId"] = body["priorityCodeId"]?.DeepClone() };
                    foreach (var activity in store.All("activities").Where(x => ids.Contains(Json.L(x["activityID"]))))
                    {
                        Apply(store, activity, change, store.CurrentUser(context), true);
                    }
                    return Json.Ok(new JsonObject());
                }
            });

            api.MapGet("listActivityAttachment", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var activity = Find(store, context);
                    return activity == null ? Results.NotFound() : Json.Ok(Json.Out(activity["attachments"]));
                }
            });

            api.MapDelete("deleteActivityAttachment", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var activity = Find(store, context);
                    var attachments = activity?["attachments"] as JsonArray;
                    var attachment = attachments?.OfType<JsonObject>().FirstOrDefault(x => Json.L(x["attachmentID"]) == Json.QL(context, "attachmentId"));
                    if (attachment == null)
                    {
                        return Results.NotFound();
                    }
                    attachments.Remove(attachment);
                    Log(activity, store.CurrentUser(context), "ActivityAttachment", "Deleted", (string)attachment["fileName"]);
                    return Json.Ok(new JsonObject());
                }
            });

            api.MapGet("listActivityLog", (HttpContext context) =>
            {
                var page = (int)(Json.QL(context, "page") ?? 1);
                var perPage = (int)(Json.QL(context, "perPage") ?? 20);
                lock (store.Sync)
                {
                    var activity = Find(store, context);
                    if (activity == null)
                    {
                        return Results.NotFound();
                    }
                    return Json.Ok(PageOf((activity["#Logs"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList(), page, perPage));
                }
            });
        }

        /// <summary>
        /// Stores a file sent for an activity (PUT attachment with activity_id).
        /// </summary>
        public static IResult AddAttachment(Store store, HttpContext context, JsonObject user, JsonNode body)
        {
            var activity = store.All("activities").FirstOrDefault(x => Json.L(x["activityID"]) == Json.L(body["activity_id"]));
            if (activity == null)
            {
                return Results.NotFound();
            }
            var file = store.AddFile((string)body["file_name"], (string)body["mime_type"], (string)body["file"]);
            var url = Store.FileUrl(context, file);
            ((JsonArray)activity["attachments"]).Add(new JsonObject
            {
                ["activityID"] = activity["activityID"].DeepClone(),
                ["attachmentID"] = file["ID"].DeepClone(),
                ["fileName"] = (string)file["FileName"],
                ["blobUrl"] = url,
                ["mimeType"] = (string)file["MimeType"],
                ["blob"] = true
            });
            Log(activity, user, "ActivityAttachment", "Created", (string)file["FileName"]);
            return Json.Ok(new JsonObject
            {
                ["AttachmentID"] = file["ID"].DeepClone(),
                ["ActivityID"] = activity["activityID"].DeepClone(),
                ["Organisation"] = activity["organisation"].DeepClone(),
                ["FileName"] = (string)file["FileName"],
                ["MimeType"] = (string)file["MimeType"],
                ["BlobUrl"] = url
            });
        }

        private static JsonObject Find(Store store, HttpContext context)
        {
            var id = Json.QL(context, "activityId");
            return store.OfOrganisation("activities", Json.QL(context, "organisation"), "organisation").FirstOrDefault(x => Json.L(x["activityID"]) == id);
        }

        private static IResult Listing(Store store, HttpContext context, string name)
        {
            var organisation = Json.QL(context, "organisation");
            lock (store.Sync)
            {
                return Json.Ok(Json.OutList(store.OfOrganisation(name, organisation, "organisation")));
            }
        }

        private static JsonObject PageOf(List<JsonObject> items, int page, int perPage)
        {
            return new JsonObject
            {
                ["results"] = Json.OutList(items.Skip((page - 1) * perPage).Take(perPage)),
                ["hasNextPage"] = page * perPage < items.Count,
                ["currentPage"] = page,
                ["rowsPerPage"] = perPage,
                ["totalCount"] = items.Count
            };
        }

        /// <summary>
        /// Applies the fields sent in a create/update and the add/remove operations on users,
        /// issues and plans, logging each change.
        /// </summary>
        private static void Apply(Store store, JsonObject activity, JsonNode body, JsonObject user, bool logChanges)
        {
            var organisation = Json.L(activity["organisation"]);
            void Set(string key, JsonNode value, string field, string shown)
            {
                if (Json.Text(activity[key]) == Json.Text(value))
                {
                    return;
                }
                activity[key] = value?.DeepClone();
                if (logChanges)
                {
                    Log(activity, user, "Activity", field + "Changed", shown);
                }
            }

            foreach (var (key, field) in new[] { ("title", "Title"), ("note", "Note") })
            {
                if (body is JsonObject o && o.ContainsKey(key))
                {
                    Set(key, body[key], field, (string)body[key]);
                }
            }
            foreach (var (key, field) in new[] { ("scheduledStartDate", "ScheduledStartDate"), ("scheduledEndDate", "ScheduledEndDate") })
            {
                var date = Json.Date(body[key]);
                if (date != null)
                {
                    var local = date.Value.ToLocalTime();
                    Set(key, local.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture), field, local.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                }
            }
            var priority = store.OfOrganisation("activityPriorities", organisation, "organisation").FirstOrDefault(x => Json.L(x["priorityCodeID"]) == Json.L(body["priorityCodeId"]));
            if (priority != null)
            {
                Set("activityPriorityCodeID", priority["priorityCodeID"], "ActivityPriorityCodeID", (string)priority["priorityText"]);
                activity["priorityText"] = (string)priority["priorityText"];
                activity["priorityLevel"] = priority["priorityLevel"]?.DeepClone();
            }
            var status = store.OfOrganisation("activityStatuses", organisation, "organisation").FirstOrDefault(x => Json.L(x["statusCodeID"]) == Json.L(body["statusCodeId"]));
            if (status != null)
            {
                Set("activityStatusCodeID", status["statusCodeID"], "ActivityStatusCodeID", (string)status["statusText"]);
                activity["statusText"] = (string)status["statusText"];
            }
            var type = store.OfOrganisation("activityTypes", organisation, "organisation").FirstOrDefault(x => Json.L(x["typeCodeID"]) == Json.L(body["activityTypeId"]));
            if (type != null)
            {
                Set("activityTypeCodeID", type["typeCodeID"], "ActivityTypeCodeID", (string)type["typeText"]);
                activity["typeText"] = (string)type["typeText"];
            }

            foreach (var change in (body["assignedTo"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                var assignee = store.UserById(Json.L(change["userID"]));
                if (assignee != null)
                {
                    Relate(activity, user, "assignedTo", "userID", change["userID"], change["operation"], "ActivityUser", (string)assignee["Name"],
                        () => new JsonObject { ["userID"] = Store.UserId(assignee), ["userName"] = (string)assignee["Name"] });
                }
            }
            foreach (var change in (body["assignedIssues"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                var issue = store.All("cases").FirstOrDefault(x => Json.L(x["CaseTransactionID"]) == Json.L(change["caseTransactionID"]));
                if (issue != null)
                {
                    Relate(activity, user, "assignedIssues", "caseTransactionID", change["caseTransactionID"], change["operation"], "ActivityIssue", "#" + Json.Text(issue["CaseTransactionID"]),
                        () => new JsonObject
                        {
                            ["caseTransactionID"] = issue["CaseTransactionID"].DeepClone(),
                            ["userName"] = (string)issue["CaseWorker"]?["Name"] ?? (string)issue["CreatedByUser"]?["Name"] ?? string.Empty,
                            ["note"] = (string)issue["Note"]
                        });
                }
            }
            foreach (var change in (body["assignedPlans"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                var plan = store.OfOrganisation("activityPlans", organisation, "organisation").FirstOrDefault(x => Json.L(x["activityPlanID"]) == Json.L(change["activityPlanID"]));
                if (plan != null)
                {
                    Relate(activity, user, "plans", "activityPlanID", change["activityPlanID"], change["operation"], "ActivityPlanAssociation", (string)plan["planName"],
                        () => new JsonObject { ["activityPlanID"] = plan["activityPlanID"].DeepClone(), ["planName"] = (string)plan["planName"] });
                }
            }
        }

        private static void Relate(JsonObject activity, JsonObject user, string list, string key, JsonNode id, JsonNode operation, string source, string shown, Func<JsonObject> create)
        {
            if (!(activity[list] is JsonArray items))
            {
                items = new JsonArray();
                activity[list] = items;
            }
            var existing = items.OfType<JsonObject>().FirstOrDefault(x => Json.L(x[key]) == Json.L(id));
            if (Json.L(operation) == Remove)
            {
                if (existing != null)
                {
                    items.Remove(existing);
                    Log(activity, user, source, "Deleted", shown);
                }
            }
            else if (existing == null)
            {
                items.Add(create());
                Log(activity, user, source, "Created", shown);
            }
        }

        private static void Log(JsonObject activity, JsonObject user, string source, string item, string value)
        {
            if (!(activity["#Logs"] is JsonArray logs))
            {
                logs = new JsonArray();
                activity["#Logs"] = logs;
            }
            logs.Add(new JsonObject
            {
                ["logSource"] = source,
                ["logItem"] = item,
                ["relatedValue"] = value,
                ["createdByName"] = (string)user["Name"],
                ["createdDate"] = Json.Now()
            });
        }
    }
}
