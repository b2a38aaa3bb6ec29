// Part of the stand-in server (see Program.cs): the checklist tree, suggestions, configs,
// required process settings, answers (transactions) with their images, and calendar events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace QuaneToServer
{
    public static class ChecklistRoutes
    {
        private const int SuggestionPageSize = 100;

        public static void Map(IEndpointRouteBuilder api, Store store)
        {
            api.MapGet("hms/userorganisationcontrollocationobjectquestion_v9", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                lock (store.Sync)
                {
                    if (!Store.BelongsTo(store.CurrentUser(context), organisation))
                    {
                        return Results.StatusCode(403);
                    }
                    return Json.Ok(Json.OutList(store.OfOrganisation("controls", organisation)));
                }
            });

            // Suggestions of the user's organisation, page by page from 1.
            api.MapGet("hms/suggestion", (HttpContext context) =>
            {
                var page = (int)(Json.QL(context, "page") ?? 1);
                lock (store.Sync)
                {
                    var user = store.FindUser(Json.Q(context, "user_id")) ?? store.CurrentUser(context);
                    var all = store.OfOrganisation("suggestions", Json.L(user["Organisation"])).ToList();
                    return Json.Ok(new JsonObject
                    {
                        ["HasNextPage"] = page * SuggestionPageSize < all.Count,
                        ["Results"] = Json.OutList(all.Skip((page - 1) * SuggestionPageSize).Take(SuggestionPageSize))
                    });
                }
            });

            api.MapGet("configuration/getConfigs", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                lock (store.Sync)
                {
                    return Json.Ok(Json.OutList(store.OfOrganisation("configs", organisation, "OrganisationId")));
                }
            });

            api.MapGet("hms/requiredProcessSettings", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                lock (store.Sync)
                {
                    return Json.Ok(Json.OutList(store.OfOrganisation("requiredProcessSettings", organisation, "OrganisationId")));
                }
            });

            api.MapPost("hms/transaction_v9/multiple", async (HttpContext context) =>
            {
                var body = await Json.Body(context) as JsonArray ?? new JsonArray();
                lock (store.Sync)
                {
                    var user = store.CurrentUser(context);
                    var successful = new JsonArray();
                    var failed = new JsonArray();
                    foreach (var transaction in body.OfType<JsonObject>())
                    {
                        var answer = Answer(store, context, user, transaction);
                        if (answer is JsonObject ok)
                        {
                            successful.Add(ok);
                        }
                        else
                        {
                            failed.Add(new JsonObject
                            {
                                ["Error"] = new JsonObject { ["sqlstate"] = "23000", ["code"] = "1452" },
                                ["Query"] = (string)answer,
                                ["ControlTransID"] = Json.L(transaction["control_trans_id"])
                            });
                        }
                    }
                    return Json.Ok(new JsonObject { ["successful"] = successful, ["warning"] = new JsonArray(), ["failed"] = failed });
                }
            });

            api.MapPut("hms/eventInstanceTransaction", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    return AnswerEvent(store, context, body, false);
                }
            });

            api.MapPost("hms/eventInstanceTransaction/saveWorkInProgress", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    return AnswerEvent(store, context, body, true);
                }
            });

            // Events of the organisation whose run date falls in the range, by run date, paged.
            api.MapGet("hms/eventInstanceTransaction", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                var from = Json.Date(Json.Q(context, "date_from")) ?? DateTime.MinValue;
                var to = (Json.Date(Json.Q(context, "date_to")) ?? DateTime.MaxValue.AddDays(-1)).AddDays(1);
                var page = (int)(Json.QL(context, "page") ?? 1);
                var perPage = (int)(Json.QL(context, "per_page") ?? 25);
                lock (store.Sync)
                {
                    var events = store.OfOrganisation("events", organisation)
                        .Where(x => Json.Date(x["DateRun"]) >= from && Json.Date(x["DateRun"]) < to)
                        .OrderBy(x => Json.Date(x["DateRun"]))
                        .Skip((page - 1) * perPage)
                        .Take(perPage);
                    return Json.Ok(Json.OutList(events));
                }
            });

            // One image of an answer or of an event answer; it also becomes an attachment of the
            // issue the answer raised.
            api.MapPost("hms/imagetrans_v6", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var transactionId = Json.L(body["transaction_id"]);
                    var eventId = Json.L(body["event_instance_id"]);
                    var owner = transactionId != null
                        ? store.All("transactions").FirstOrDefault(x => Json.L(x["transaction_id"]) == transactionId)
                        : store.All("events").FirstOrDefault(x => Json.L(x["ID"]) == eventId);
                    if (owner == null)
                    {
                        return Results.NotFound();
                    }
                    var name = "image" + (Store.NextId(store.List("files"), "ID")) + ((string)body["extensionFileName"] ?? ".jpg");
                    var file = store.AddFile(name, (string)body["mimeType"] ?? "image/jpeg", (string)body["image"]);
                    Attach(owner, "#Files", file["ID"]);
                    var caseId = Json.L(owner["#CaseTransactionID"]);
                    if (caseId != null)
                    {
                        ChatRoutes.AttachToCase(store, context, caseId, file, store.CurrentUser(context));
                    }
                    return Json.Ok(new JsonObject
                    {
                        ["ID"] = file["ID"].DeepClone(),
                        ["transaction_id"] = transactionId,
                        ["event_instance_id"] = eventId,
                        ["controltrans_id"] = null,
                        ["unique_id"] = (string)body["unique_id"]
                    });
                }
            });

            // The history of a place: the issues its answers raised since date_from, of the
            // question type asked for, newest first, paged.
            api.MapGet("transaction_es", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                var from = Json.Date(Json.Q(context, "date_from")) ?? DateTime.MinValue;
                var page = (int)(Json.QL(context, "page") ?? 1);
                var perPage = (int)(Json.QL(context, "per_page") ?? 100);
                lock (store.Sync)
                {
                    var history = store.OfOrganisation("cases", organisation)
                        .Where(x => Json.Date(x["CreatedDate"]) >= from);
                    foreach (var (parameter, key) in new[] { ("location_id", "Location"), ("control_id", "Control"), ("object_id", "Object"), ("question_id", "Questions") })
                    {
                        var id = Json.QL(context, parameter);
                        history = history.Where(x => id == null || Json.L(x[key]?["ID"]) == id);
                    }
                    var ordered = history.OrderByDescending(x => Json.Date(x["CreatedDate"])).ToList();
                    return Json.Ok(new JsonObject
                    {
                        ["HasNextPage"] = page * perPage < ordered.Count,
                        ["Results"] = Json.OutList(ordered.Skip((page - 1) * perPage).Take(perPage))
                    });
                }
            });
        }

        private static void Attach(JsonObject owner, string key, JsonNode id)
        {
            if (!(owner[key] is JsonArray list))
            {
                list = new JsonArray();
                owner[key] = list;
            }
            list.Add(id.DeepClone());
        }

        /// <summary>
        /// Stores one answer: the answers of one send share a unique_id, so an answer sent again (same
        /// unique_id and control_trans_id) gets its first reply; an answer to a question that is not in
        /// the organisation's tree is refused with the reason.
        /// </summary>
        private static JsonNode Answer(Store store, HttpContext context, JsonObject user, JsonObject transaction)
        {
            var uniqueId = (string)transaction["unique_id"];
            var known = uniqueId == null ? null : store.All("transactions").FirstOrDefault(x => (string)x["unique_id"] == uniqueId
                && Json.L(x["control_trans_id"]) == Json.L(transaction["control_trans_id"]));
            if (known == null)
            {
                var organisation = Json.L(transaction["organisation"]) ?? Json.L(user["Organisation"]);
                var place = store.FindQuestion(organisation,
                    Json.L(transaction["control_id"]), Json.L(transaction["location_id"]), Json.L(transaction["object_id"]), Json.L(transaction["questions_id"]));
                if (place == null)
                {
                    return $"No question {Json.Text(transaction["questions_id"])} on object {Json.Text(transaction["object_id"])} at location {Json.Text(transaction["location_id"])} in control {Json.Text(transaction["control_id"])} of organisation {organisation}";
                }
                known = (JsonObject)transaction.DeepClone();
                known["transaction_id"] = Store.NextId(store.List("transactions"), "transaction_id");
                known["#Received"] = Json.Now();
                store.List("transactions").Add(known);
                ChatRoutes.RaiseIssue(store, user, organisation, place, known);
            }
            return new JsonObject
            {
                ["ID"] = known["transaction_id"].DeepClone(),
                ["transaction_id"] = known["transaction_id"].DeepClone(),
                ["controltrans_id"] = Json.L(transaction["control_trans_id"]),
                ["unique_id"] = uniqueId,
                ["event_instance_id"] = null
            };
        }

        /// <summary>
        /// Answers an event: a final answer marks it done, work in progress keeps it open with the
        /// draft.
        /// </summary>
        private static IResult AnswerEvent(Store store, HttpContext context, JsonNode body, bool workInProgress)
        {
            var eventId = Json.L(body["transactionId"]);
            var evt = store.All("events").FirstOrDefault(x => Json.L(x["ID"]) == eventId || Json.L(x["EventInstanceID"]) == eventId);
            if (evt == null)
            {
                return Results.NotFound();
            }
            var transaction = new JsonObject
            {
                ["transaction_id"] = Store.NextId(store.List("transactions"), "transaction_id"),
                ["user_id"] = Store.UserId(store.CurrentUser(context)),
                ["organisation"] = Json.L(evt["Organisation"]),
                ["control_id"] = Json.L(evt["SubControlID"]) ?? Json.L(evt["ControlID"]),
                ["location_id"] = Json.L(evt["LocationID"]),
                ["object_id"] = Json.L(evt["ObjectID"]),
                ["questions_id"] = Json.L(evt["QuestionID"]),
                ["answer"] = (string)body["answer"] ?? Json.Text(body["temperature"]),
                ["note"] = (string)body["note"],
                ["temperature"] = Json.Text(body["temperature"]),
                ["categories"] = body["categories"]?.DeepClone(),
                ["#EventID"] = eventId,
                ["#Received"] = Json.Now()
            };
            store.List("transactions").Add(transaction);
            evt["Note"] = (string)body["note"];
            evt["WorkInProgress"] = workInProgress;
            evt["IsWorkInProgress"] = workInProgress;
            if (workInProgress)
            {
                evt["#Draft"] = body.DeepClone();
            }
            else
            {
                evt["Answer"] = transaction["answer"]?.DeepClone() ?? string.Empty;
                evt["TransactionID"] = transaction["transaction_id"].DeepClone();
                evt.Remove("#Draft");
                var place = store.FindQuestion(Json.L(evt["Organisation"]), Json.L(transaction["control_id"]), Json.L(evt["LocationID"]), Json.L(evt["ObjectID"]), Json.L(evt["QuestionID"]));
                if (place != null)
                {
                    ChatRoutes.RaiseIssue(store, store.CurrentUser(context), Json.L(evt["Organisation"]), place, transaction);
                    if (transaction["#CaseTransactionID"] != null)
                    {
                        evt["#CaseTransactionID"] = transaction["#CaseTransactionID"].DeepClone();
                    }
                }
            }
            return Json.Ok(new JsonObject
            {
                ["ID"] = transaction["transaction_id"].DeepClone(),
                ["transaction_id"] = transaction["transaction_id"].DeepClone(),
                ["event_instance_id"] = eventId,
                ["controltrans_id"] = null,
                ["unique_id"] = null
            });
        }
    }
}
