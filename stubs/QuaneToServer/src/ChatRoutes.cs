// Part of the stand-in server (see Program.cs): issues ("case transactions") with their chat log,
// statuses, groups, task lists and attachments.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace QuaneToServer
{
    public static class ChatRoutes
    {
        // Question types whose answer reports an issue.
        private static readonly string[] IssueTypes = { "Issue", "Deviation", "IssueNoAttachment", "Attachment" };

        public static void Map(IEndpointRouteBuilder api, Store store)
        {
            api.MapGet("group/userGroups", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                lock (store.Sync)
                {
                    var withDeleted = Json.B(Json.Q(context, "with_deleted"));
                    var groups = store.OfOrganisation("chatGroups", organisation).Where(x => withDeleted || Json.B(x["Status"]));
                    return Json.Ok(new JsonObject { ["HasNextPage"] = false, ["Results"] = Json.OutList(groups) });
                }
            });

            api.MapGet("casestatus", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                lock (store.Sync)
                {
                    var withDeleted = Json.B(Json.Q(context, "with_deleted"));
                    var statuses = store.OfOrganisation("caseStatuses", organisation)
                        .Where(x => withDeleted || Json.B(x["Status"]))
                        .OrderBy(x => Json.L(x["SortOrder"]));
                    return Json.Ok(Json.OutList(statuses));
                }
            });

            // One issue (case_transaction_id) or the issues the filters select, newest log first,
            // with the count of open ones.
            api.MapGet("casetransaction", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                lock (store.Sync)
                {
                    var userId = Store.UserId(store.CurrentUser(context));
                    var cases = store.OfOrganisation("cases", organisation);
                    var single = Json.QL(context, "case_transaction_id");
                    if (single != null)
                    {
                        var found = cases.Where(x => Json.L(x["CaseTransactionID"]) == single).ToList();
                        return Json.Ok(Page(found, found.Count, 1, found.Count(x => !IsClosed(store, x))));
                    }

                    if (Json.B(Json.Q(context, "my_transactions")))
                    {
                        cases = cases.Where(x => Json.L(x["CreatedByUser"]?["ID"]) == userId || Json.L(x["AssignedUser"]?["ID"]) == userId);
                    }
                    else if (Json.Q(context, "assigned_user_id") != null)
                    {
                        var assigned = Json.QL(context, "assigned_user_id");
                        cases = cases.Where(x => Json.L(x["AssignedUser"]?["ID"]) == assigned);
                    }
                    else
                    {
                        var groups = store.OfOrganisation("chatGroups", organisation)
                            .Where(g => (g["Members"] as JsonArray ?? new JsonArray()).Any(m => Json.L(m["UserID"]) == userId))
                            .Select(g => Json.L(g["ID"]))
                            .ToList();
                        cases = cases.Where(x => groups.Contains(Json.L(x["AssignedGroup"]?["ID"])));
                    }
                    cases = Filter(cases, context, "location_id", "Location");
                    cases = Filter(cases, context, "control_id", "Control");
                    cases = Filter(cases, context, "object_id", "Object");
                    cases = Filter(cases, context, "questions_id", "Questions");
                    var search = Json.Q(context, "global_filter");
                    if (search != null)
                    {
                        cases = cases.Where(x => Searchable(x).Any(text => text != null && text.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0));
                    }
                    var scope = cases.ToList();
                    var openCount = scope.Count(x => !IsClosed(store, x));

                    var status = Json.QL(context, "status");
                    if (status != null)
                    {
                        scope = scope.Where(x => Json.L(x["CaseStatus"]?["ID"]) == status).ToList();
                    }
                    if (Json.B(Json.Q(context, "without_closed")))
                    {
                        var recentClosed = Json.B(Json.Q(context, "with_closed_14days_issues"));
                        scope = scope.Where(x => !IsClosed(store, x) || (recentClosed && Json.Date(x["LogDate"]) > DateTime.UtcNow.AddDays(-14))).ToList();
                    }
                    var ordered = scope.OrderByDescending(x => Json.Date(x["LogDate"])).ToList();
                    var page = (int)(Json.QL(context, "page") ?? 1);
                    var perPage = (int)(Json.QL(context, "per_page") ?? 20);
                    var result = Page(ordered.Skip((page - 1) * perPage).Take(perPage), perPage, page, openCount);
                    result["HasNextPage"] = page * perPage < ordered.Count;
                    return Json.Ok(result);
                }
            });

            // Status, assignment, place, due date and note of an issue; a chat message arrives
            // as log_note. Assigning to a user outside the chosen group is refused with 403.
            api.MapPut("caseTransaction", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var user = store.CurrentUser(context);
                    var issue = store.All("cases").FirstOrDefault(x => Json.L(x["CaseTransactionID"]) == Json.L(body["case_transaction_id"]));
                    if (issue == null)
                    {
                        return Results.NotFound();
                    }
                    var organisation = Json.L(issue["Organisation"]);
                    var groupId = Json.L(body["assigned_group"]);
                    var assignedId = Json.L(body["assigned_user"]);
                    var group = store.OfOrganisation("chatGroups", organisation).FirstOrDefault(x => Json.L(x["ID"]) == groupId);
                    if (group != null && assignedId != null && !(group["Members"] as JsonArray ?? new JsonArray()).Any(m => Json.L(m["UserID"]) == assignedId))
                    {
                        return Results.StatusCode(403);
                    }

                    var changes = new List<string>();
                    var statusId = Json.L(body["case_status_id"]);
                    var status = store.OfOrganisation("caseStatuses", organisation).FirstOrDefault(x => Json.L(x["CaseStatusId"]) == statusId);
                    if (status != null && Json.L(issue["CaseStatus"]?["ID"]) != statusId)
                    {
                        issue["CaseStatus"] = StatusIdentity(status);
                        changes.Add("Status: " + (string)status["StatusDefinition"]);
                    }
                    if (Json.L(issue["AssignedUser"]?["ID"]) != assignedId || Json.L(issue["AssignedGroup"]?["ID"]) != groupId)
                    {
                        var assigned = store.UserById(assignedId);
                        issue["AssignedUser"] = assigned == null ? null : Json.Identity(assigned["UserID"], assigned["Name"]);
                        issue["CaseWorker"] = issue["AssignedUser"]?.DeepClone();
                        issue["AssignedGroup"] = group == null ? null : Json.Identity(group["ID"], group["Name"]);
                        issue["CaseWorkerGroup"] = issue["AssignedGroup"]?.DeepClone();
                        changes.Add("Assigned: " + ((string)assigned?["Name"] ?? (string)group?["Name"] ?? "-"));
                    }
                    var owner = store.UserById(Json.L(body["assigned_owner"]));
                    if (owner != null)
                    {
                        issue["Owner"] = new JsonObject { ["UserID"] = Store.UserId(owner), ["UserName"] = (string)owner["Name"] };
                    }
                    var due = Json.L(body["due_date"]);
                    issue["DueDate"] = due == null ? null : Json.Utc(DateTimeOffset.FromUnixTimeSeconds(due.Value).UtcDateTime);
                    if (body["note"] != null)
                    {
                        issue["Note"] = (string)body["note"];
                    }
                    var place = store.FindQuestion(organisation, Json.L(body["control_id"]), Json.L(body["location_id"]), Json.L(body["object_id"]), Json.L(body["questions_id"]));
                    if (place != null)
                    {
                        SetPlace(issue, place);
                    }
                    issue["RequestResponse"] = Json.B(body["request_response"]);

                    var message = (string)body["log_note"];
                    if (!string.IsNullOrEmpty(message) || changes.Any())
                    {
                        AddLog(store, issue, user, string.IsNullOrEmpty(message) ? string.Join(", ", changes) : message, null);
                    }
                    return Json.Ok(new JsonObject
                    {
                        ["CaseTransactionID"] = issue["CaseTransactionID"].DeepClone(),
                        ["CLID"] = issue["CLID"]?.DeepClone(),
                        ["LOQID"] = issue["LOQID"]?.DeepClone()
                    });
                }
            });

            // Category answers of an issue, and its task-list grid rows.
            api.MapPut("caseTransaction/categories", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var issue = store.All("cases").FirstOrDefault(x => Json.L(x["CaseTransactionID"]) == Json.L(body["case_transaction_id"]));
                    if (issue == null)
                    {
                        return Results.NotFound();
                    }
                    if (!(issue["Categories"] is JsonArray categories))
                    {
                        categories = new JsonArray();
                        issue["Categories"] = categories;
                    }
                    foreach (var change in (body["categories"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                    {
                        var category = categories.OfType<JsonObject>().FirstOrDefault(x => Json.L(x["CategoryID"]) == Json.L(change["id"]));
                        if (category == null)
                        {
                            category = new JsonObject { ["CategoryID"] = Json.L(change["id"]), ["GridContent"] = null };
                            categories.Add(category);
                        }
                        var note = (string)change["transaction_note"] ?? (string)change["plain_text"];
                        if (note != null)
                        {
                            category["Note"] = note;
                        }
                        if (change["grid"] is JsonObject grid)
                        {
                            ChangeGrid(category, grid);
                        }
                    }
                    issue["UpdatedDate"] = Json.Now();
                    return Json.Ok(new JsonObject
                    {
                        ["CaseTransactionID"] = issue["CaseTransactionID"].DeepClone(),
                        ["CLID"] = issue["CLID"]?.DeepClone(),
                        ["LOQID"] = issue["LOQID"]?.DeepClone()
                    });
                }
            });

            // Attachments of an issue, or the files of a procedure document.
            api.MapGet("getattachments", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var documentId = Json.QL(context, "report_document_id");
                    if (documentId != null)
                    {
                        var document = store.All("procedures").FirstOrDefault(x => Json.L(x["ReportDocumentID"]) == documentId);
                        var files = (document?["#Attachments"] as JsonArray ?? new JsonArray()).Select(x => store.File(Json.L(x))).Where(x => x != null);
                        var sas = store.Sas(Json.QL(context, "organisation"));
                        return Json.Ok(new JsonArray(files.Select(x => (JsonNode)new JsonObject
                        {
                            ["FileName"] = (string)x["FileName"],
                            ["BlobUrl"] = Store.FileUrl(context, x),
                            ["blobSas"] = sas
                        }).ToArray()));
                    }
                    var issue = store.All("cases").FirstOrDefault(x => Json.L(x["CaseTransactionID"]) == Json.QL(context, "case_transaction_id"));
                    var attachments = (issue?["#Attachments"] as JsonArray ?? new JsonArray()).Select(x => store.File(Json.L(x))).Where(x => x != null);
                    return Json.Ok(new JsonArray(attachments.Select(x => (JsonNode)AttachmentOut(context, x)).ToArray()));
                }
            });

            // A file for an issue (case_transaction_id) or for an activity (activity_id).
            api.MapPut("attachment", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var user = store.CurrentUser(context);
                    if (body["activity_id"] != null)
                    {
                        return ActivityRoutes.AddAttachment(store, context, user, body);
                    }
                    var caseId = Json.L(body["case_transaction_id"]);
                    if (!store.All("cases").Any(x => Json.L(x["CaseTransactionID"]) == caseId))
                    {
                        return Results.NotFound();
                    }
                    var file = store.AddFile((string)body["file_name"], (string)body["mime_type"], (string)body["file"]);
                    return Json.Ok(AttachToCase(store, context, caseId, file, user));
                }
            });
        }

        /// <summary>
        /// An answer to an issue-like question, or one naming an issue question (issueLoqId),
        /// opens an issue at that question, assigned to the organisation's case group.
        /// </summary>
        public static void RaiseIssue(Store store, JsonObject user, long? organisation, QuestionPlace place, JsonObject transaction)
        {
            var issueLoqId = Json.L(transaction["issueLoqId"]);
            if (issueLoqId != null)
            {
                place = store.FindLoq(organisation, issueLoqId) ?? place;
            }
            else if (!IssueTypes.Contains((string)place.Question["Question_Type"]))
            {
                return;
            }
            var status = store.OfOrganisation("caseStatuses", organisation).Where(x => !IsClosedStatus(x)).OrderBy(x => Json.L(x["SortOrder"])).FirstOrDefault();
            var group = store.OfOrganisation("chatGroups", organisation).FirstOrDefault(x => Json.B(x["IsCaseGroup"]));
            var now = Json.Now();
            var issue = new JsonObject
            {
                ["CaseTransactionID"] = Store.NextId(store.List("cases"), "CaseTransactionID"),
                ["TransactionID"] = transaction["transaction_id"].DeepClone(),
                ["Organisation"] = organisation,
                ["Answer"] = (string)transaction["answer"],
                ["Note"] = (string)transaction["note"],
                ["Critical"] = false,
                ["RequestResponse"] = false,
                ["RequestResponseBelongsToMe"] = 0,
                ["AttachmentsCount"] = 0,
                ["UserID"] = Store.UserId(user),
                ["CreatedDate"] = now,
                ["LogDate"] = now,
                ["UpdatedDate"] = now,
                ["DueDate"] = null,
                ["CaseStatus"] = status == null ? null : StatusIdentity(status),
                ["AssignedUser"] = null,
                ["AssignedGroup"] = group == null ? null : Json.Identity(group["ID"], group["Name"]),
                ["CaseWorker"] = null,
                ["CaseWorkerGroup"] = group == null ? null : Json.Identity(group["ID"], group["Name"]),
                ["CreatedByUser"] = Json.Identity(user["UserID"], user["Name"]),
                ["Owner"] = new JsonObject { ["UserID"] = Store.UserId(user), ["UserName"] = (string)user["Name"] },
                ["Categories"] = Categories(place, transaction),
                ["Logs"] = new JsonArray(),
                ["RelatedIssues"] = new JsonArray(),
                ["RelatedReports"] = new JsonArray()
            };
            SetPlace(issue, place);
            store.List("cases").Add(issue);
            AddLog(store, issue, user, (string)transaction["note"] ?? (string)transaction["answer"] ?? (string)place.Question["Question"], null);
            transaction["#CaseTransactionID"] = issue["CaseTransactionID"].DeepClone();
        }

        public static JsonObject AttachToCase(Store store, HttpContext context, long? caseId, JsonObject file, JsonObject user)
        {
            var issue = store.All("cases").First(x => Json.L(x["CaseTransactionID"]) == caseId);
            if (!(issue["#Attachments"] is JsonArray list))
            {
                list = new JsonArray();
                issue["#Attachments"] = list;
            }
            list.Add(file["ID"].DeepClone());
            issue["AttachmentsCount"] = list.Count;
            var attachment = AttachmentOut(context, file);
            AddLog(store, issue, user, (string)file["FileName"], attachment);
            return attachment;
        }

        private static JsonObject AttachmentOut(HttpContext context, JsonObject file)
        {
            var url = Store.FileUrl(context, file);
            var mime = (string)file["MimeType"] ?? string.Empty;
            return new JsonObject
            {
                ["ID"] = file["ID"].DeepClone(),
                ["FileName"] = (string)file["FileName"],
                ["MimeType"] = mime,
                ["CreatedDate"] = (string)file["CreatedDate"],
                ["UpdatedDate"] = (string)file["CreatedDate"],
                ["Content"] = null,
                ["IsHMSImage"] = mime.StartsWith("image/") ? 1 : 0,
                ["Size"] = (((string)file["Base64"])?.Length ?? 0) * 3 / 4,
                ["Blob"] = true,
                ["BlobUrl"] = url,
                ["BlobThumbnailUrl"] = url
            };
        }

        private static void AddLog(Store store, JsonObject issue, JsonObject user, string note, JsonObject attachment)
        {
            var now = Json.Now();
            var logs = (JsonArray)issue["Logs"];
            logs.Add(new JsonObject
            {
                ["LogID"] = Store.NextId(store.All("cases").SelectMany(x => x["Logs"] as JsonArray ?? new JsonArray()), "LogID"),
                ["CaseTransactionID"] = issue["CaseTransactionID"].DeepClone(),
                ["Date"] = now,
                ["LogDate"] = now,
                ["LogNote"] = note,
                ["LogStatusID"] = Json.L(issue["CaseStatus"]?["ID"]),
                ["LogUserID"] = Store.UserId(user),
                ["LogUserName"] = (string)user["Name"],
                ["Name"] = (string)user["Name"],
                ["Note"] = note,
                ["User"] = Json.Identity(user["UserID"], user["Name"]),
                ["CaseStatus"] = issue["CaseStatus"]?.DeepClone(),
                ["AssignedUser"] = issue["AssignedUser"]?.DeepClone(),
                ["AssignedGroup"] = issue["AssignedGroup"]?.DeepClone(),
                ["Attachment"] = attachment?.DeepClone()
            });
            issue["LogDate"] = now;
            issue["UpdatedDate"] = now;
        }

        private static void SetPlace(JsonObject issue, QuestionPlace place)
        {
            issue["CLID"] = Json.L(place.Control["ControlID"]);
            issue["LOQID"] = Json.L(place.Question["LOQID"]);
            issue["Control"] = Json.Identity(place.Control["ControlID"], place.Control["ControlName"]);
            issue["ParentControl"] = place.Parent == null ? null : Json.Identity(place.Parent["ControlID"], place.Parent["ControlName"]);
            issue["Location"] = Json.Identity(place.Location["LocationID"], place.Location["Location"]);
            issue["Object"] = Json.Identity(place.Object["ObjectID"], place.Object["Name"] ?? place.Object["Object"]);
            issue["Questions"] = Json.Identity(place.Question["QuestionsID"], place.Question["Question"]);
        }

        /// <summary>
        /// The answer's category values under the names and types of the question's categories;
        /// grid rows become cells keyed by column name.
        /// </summary>
        private static JsonArray Categories(QuestionPlace place, JsonObject transaction)
        {
            var result = new JsonArray();
            var known = (place.Question["categories"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
            foreach (var answer in (transaction["categories"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                var category = known.FirstOrDefault(x => Json.L(x["CategoryID"]) == Json.L(answer["id"]));
                var item = new JsonObject
                {
                    ["CategoryID"] = Json.L(answer["id"]),
                    ["_Type"] = (string)category?["Category_Type"],
                    ["Name"] = (string)category?["Category"],
                    ["Note"] = (string)answer["note"],
                    ["DimID"] = (string)category?["DimId"],
                    ["DimName"] = (string)category?["DimName"],
                    ["GridContent"] = null
                };
                if (answer["grid"]?["insert"] is JsonArray rows)
                {
                    item["#Columns"] = category?["GridColumns"]?.DeepClone();
                    ChangeGrid(item, new JsonObject { ["insert"] = rows.DeepClone() });
                }
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Inserts rows ({column: value}), updates the cell named by a row's "guid", and deletes
        /// the rows holding a given guid.
        /// </summary>
        private static void ChangeGrid(JsonObject category, JsonObject grid)
        {
            if (!(category["GridContent"] is JsonArray rows))
            {
                rows = new JsonArray();
                category["GridContent"] = rows;
            }
            var columns = (category["#Columns"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
            foreach (var insert in (grid["insert"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                var row = new JsonObject();
                foreach (var cell in insert)
                {
                    var column = columns.FirstOrDefault(x => Json.Text(x["ID"]) == cell.Key);
                    row[(string)column?["Name"] ?? cell.Key] = new JsonObject
                    {
                        ["ID"] = Json.L(column?["ID"]) ?? Json.L(JsonValue.Create(cell.Key)) ?? 0,
                        ["Content"] = Json.Text(cell.Value),
                        ["Name"] = (string)column?["Name"] ?? cell.Key,
                        ["Type"] = (string)column?["Type"],
                        ["ShowInApp"] = column == null || Json.B(column["ShowInApp"]),
                        ["Guid"] = Guid.NewGuid().ToString()
                    };
                }
                rows.Add(row);
            }
            foreach (var update in (grid["update"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                var guid = Json.Text(update["guid"]);
                foreach (var cell in rows.OfType<JsonObject>().SelectMany(x => x).Select(x => x.Value as JsonObject).Where(x => x != null && (string)x["Guid"] == guid))
                {
                    var value = update.FirstOrDefault(x => x.Key != "guid").Value;
                    cell["Content"] = Json.Text(value);
                }
            }
            foreach (var delete in (grid["delete"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                var guid = Json.Text(delete["guid"]);
                foreach (var row in rows.OfType<JsonObject>().Where(r => r.Any(c => (string)c.Value?["Guid"] == guid)).ToList())
                {
                    rows.Remove(row);
                }
            }
        }

        private static JsonObject Page(IEnumerable<JsonObject> cases, int perPage, int page, int openIssues)
        {
            return new JsonObject
            {
                ["OpenIssues"] = openIssues,
                ["HasNextPage"] = false,
                ["CurrentPage"] = page,
                ["RowsPerPage"] = perPage,
                ["Results"] = Json.OutList(cases)
            };
        }

        private static IEnumerable<JsonObject> Filter(IEnumerable<JsonObject> cases, HttpContext context, string parameter, string key)
        {
            var value = Json.QL(context, parameter);
            return value == null ? cases : cases.Where(x => Json.L(x[key]?["ID"]) == value);
        }

        private static IEnumerable<string> Searchable(JsonObject issue)
        {
            yield return Json.Text(issue["CaseTransactionID"]);
            yield return (string)issue["Note"];
            yield return (string)issue["Answer"];
            foreach (var key in new[] { "Location", "Object", "Questions", "Control", "AssignedUser", "CreatedByUser", "AssignedGroup", "CaseStatus" })
            {
                yield return (string)issue[key]?["Name"];
            }
        }

        private static JsonObject StatusIdentity(JsonObject status)
        {
            return Json.Identity(status["CaseStatusId"], status["StatusDefinition"], (string)status["CaseStatusGroup"]?["Definition"]);
        }

        private static bool IsClosedStatus(JsonObject status)
        {
            return string.Equals((string)status["CaseStatusGroup"]?["Definition"], "Closed", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsClosed(Store store, JsonObject issue)
        {
            var status = store.OfOrganisation("caseStatuses", Json.L(issue["Organisation"])).FirstOrDefault(x => Json.L(x["CaseStatusId"]) == Json.L(issue["CaseStatus"]?["ID"]));
            return status != null && IsClosedStatus(status);
        }
    }
}
