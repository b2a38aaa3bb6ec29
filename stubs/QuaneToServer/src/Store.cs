// Part of the stand-in server (see Program.cs): everything the server holds, loaded from
// seed.json at start and kept in memory. Each top-level list of the seed is one kind of record in
// the shape the app reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;

namespace QuaneToServer
{
    public class Store
    {
        public const string UserKey = "QuaneToServer.User";

        // Seed dates relative to the start: "@today+3 09:00" (local date and time) and
        // "@now-90m" (UTC, also h and d), so the seed stays current.
        private static readonly Regex RelativeDate = new Regex(@"^@(today|now)(?:([+-]\d+)([mhd])?)?(?: (\d\d):(\d\d))?$");

        private readonly JsonObject data;
        private readonly Dictionary<string, DateTime> lastChanges = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        // The app's names for a data set may come in their short form.
        private static readonly Dictionary<string, string> DataSetNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "DespAdv", "despatchAdvice" },
            { "SettingsMasterData", "requiredProcessSettings" }
        };
        private readonly DateTime started = DateTime.UtcNow;

        private static readonly Regex FileLink = new Regex(@"^@file:(\d+)$");

        /// <summary>
        /// baseUrl ("http://127.0.0.1:5080/") turns the seed's file links ("@file:2") into URLs.
        /// </summary>
        public Store(string seedJson, Tokens tokens, string baseUrl)
        {
            data = (JsonObject)JsonNode.Parse(seedJson, documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            Tokens = tokens;
            ResolveSeed(data, value => Resolve(value) ?? FileUrl(baseUrl, value));
        }

        /// <summary>
        /// Every handler works under this lock.
        /// </summary>
        public object Sync { get; } = new object();

        public Tokens Tokens { get; }

        public JsonObject Record(string name)
        {
            return data[name] as JsonObject;
        }

        public JsonArray List(string name)
        {
            if (data[name] is JsonArray list)
            {
                return list;
            }
            list = new JsonArray();
            data[name] = list;
            return list;
        }

        public IEnumerable<JsonObject> All(string name)
        {
            return List(name).OfType<JsonObject>();
        }

        public IEnumerable<JsonObject> OfOrganisation(string name, long? organisation, string key = "Organisation")
        {
            return All(name).Where(x => Json.L(x[key]) == organisation);
        }

        public static long NextId(IEnumerable<JsonNode> items, string key)
        {
            return items.Select(x => Json.L(x?[key]) ?? 0).DefaultIfEmpty(0).Max() + 1;
        }

        #region Users

        /// <summary>
        /// The user of the request's bearer id token, or null when the token is missing, not
        /// issued here or expired.
        /// </summary>
        public JsonObject Authenticate(HttpContext context)
        {
            var header = context.Request.Headers["authorization"].ToString();
            if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            var subject = Tokens.SubjectOfIdToken(header.Substring(7).Trim());
            lock (Sync)
            {
                return subject == null ? null : UserBySubject(subject);
            }
        }

        public JsonObject CurrentUser(HttpContext context)
        {
            return (JsonObject)context.Items[UserKey];
        }

        public JsonObject UserBySubject(string subject)
        {
            return All("users").FirstOrDefault(x => (string)x["Auth0UserID"] == subject);
        }

        /// <summary>
        /// A user by identity subject, backend UserID, user name, e-mail or full name.
        /// </summary>
        public JsonObject FindUser(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            return All("users").FirstOrDefault(x =>
                (string)x["Auth0UserID"] == key
                || Json.Text(x["UserID"]) == key
                || string.Equals((string)x["UserName"], key, StringComparison.OrdinalIgnoreCase)
                || string.Equals((string)x["Email"], key, StringComparison.OrdinalIgnoreCase)
                || string.Equals((string)x["Name"], key, StringComparison.OrdinalIgnoreCase));
        }

        public JsonObject UserById(long? userId)
        {
            return All("users").FirstOrDefault(x => Json.L(x["UserID"]) == userId);
        }

        public static long UserId(JsonObject user)
        {
            return Json.L(user["UserID"]).Value;
        }

        public static bool BelongsTo(JsonObject user, long? organisation)
        {
            return (user["#Organisations"] as JsonArray)?.Any(x => Json.L(x) == organisation) == true;
        }

        /// <summary>
        /// The user as UserResponse, with the name of the active organisation.
        /// </summary>
        public JsonObject UserOut(JsonObject user)
        {
            var result = (JsonObject)Json.Out(user);
            result["OrganisationName"] = (string)Organisation(Json.L(user["Organisation"]))?["OrganisationName"];
            return result;
        }

        public JsonObject Organisation(long? organisation)
        {
            return All("organisations").FirstOrDefault(x => Json.L(x["Organisation"]) == organisation);
        }

        #endregion

        #region Files

        public JsonObject AddFile(string fileName, string mimeType, string base64)
        {
            var file = new JsonObject
            {
                ["ID"] = NextId(List("files"), "ID"),
                ["FileName"] = fileName,
                ["MimeType"] = mimeType,
                ["Base64"] = base64,
                ["CreatedDate"] = Json.Now()
            };
            List("files").Add(file);
            return file;
        }

        public JsonObject File(long? id)
        {
            return All("files").FirstOrDefault(x => Json.L(x["ID"]) == id);
        }

        public static string FileUrl(HttpContext context, JsonObject file)
        {
            return FileUrl(Json.BaseUrl(context), file);
        }

        private static string FileUrl(string baseUrl, JsonObject file)
        {
            return baseUrl + "files/" + Json.Text(file["ID"]) + "/" + Uri.EscapeDataString((string)file["FileName"]);
        }

        private string FileUrl(string baseUrl, string value)
        {
            var match = FileLink.Match(value);
            var file = match.Success ? File(long.Parse(match.Groups[1].Value)) : null;
            return file == null ? null : FileUrl(baseUrl, file);
        }

        /// <summary>
        /// Read access to the organisation's files as a storage link query: expiry first, valid
        /// for a day.
        /// </summary>
        public string Sas(long? organisation)
        {
            // The query carries only se, sp and sig. An Azure Storage service SAS also carries the
            // signed version (sv) and the signed resource (sr), which Azure requires.
            var expiry = DateTime.UtcNow.AddDays(1).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture).Replace(":", "%3A");
            return "se=" + expiry + "&sp=r&sig=" + Uri.EscapeDataString(Tokens.Sign(organisation + expiry));
        }

        #endregion

        #region Last change per data set

        /// <summary>
        /// Marks a data set ("despatchAdvice", "purchaseOrder", ...) of an organisation changed now.
        /// </summary>
        public void Touch(long? organisation, string type)
        {
            lastChanges[organisation + ":" + DataSet(type)] = DateTime.UtcNow;
        }

        public DateTime LastChange(long? organisation, string type)
        {
            return lastChanges.TryGetValue(organisation + ":" + DataSet(type), out var time) ? time : started;
        }

        private static string DataSet(string type)
        {
            return DataSetNames.TryGetValue(type, out var name) ? name : type;
        }

        #endregion

        #region Checklist tree

        /// <summary>
        /// Top-level controls (processes) of an organisation and their sub-controls, each with its
        /// parent (null for a process).
        /// </summary>
        public IEnumerable<(JsonObject Control, JsonObject Parent)> Controls(long? organisation)
        {
            foreach (var process in OfOrganisation("controls", organisation))
            {
                yield return (process, null);
                foreach (var sub in (process["controls"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                {
                    yield return (sub, process);
                }
            }
        }

        public IEnumerable<QuestionPlace> Questions(long? organisation)
        {
            foreach (var (control, parent) in Controls(organisation))
            {
                foreach (var location in (control["locations"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                {
                    foreach (var obj in (location["Objects"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                    {
                        foreach (var question in (obj["Questions"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                        {
                            yield return new QuestionPlace(control, parent, location, obj, question);
                        }
                    }
                }
            }
        }

        public QuestionPlace FindQuestion(long? organisation, long? controlId, long? locationId, long? objectId, long? questionId)
        {
            return Questions(organisation).FirstOrDefault(x =>
                Json.L(x.Control["ControlID"]) == controlId
                && Json.L(x.Location["LocationID"]) == locationId
                && Json.L(x.Object["ObjectID"]) == objectId
                && Json.L(x.Question["QuestionsID"]) == questionId);
        }

        public QuestionPlace FindLoq(long? organisation, long? loqId)
        {
            return Questions(organisation).FirstOrDefault(x => Json.L(x.Question["LOQID"]) == loqId);
        }

        #endregion

        /// <summary>
        /// Replaces each string the resolver maps to a value.
        /// </summary>
        private static void ResolveSeed(JsonNode node, Func<string, string> resolve)
        {
            if (node is JsonObject obj)
            {
                foreach (var pair in obj.ToList())
                {
                    var resolved = pair.Value?.GetValueKind() == JsonValueKind.String ? resolve(pair.Value.GetValue<string>()) : null;
                    if (resolved != null)
                    {
                        obj[pair.Key] = resolved;
                    }
                    else
                    {
                        ResolveSeed(pair.Value, resolve);
                    }
                }
            }
            else if (node is JsonArray array)
            {
                for (var i = 0; i < array.Count; i++)
                {
                    var resolved = array[i]?.GetValueKind() == JsonValueKind.String ? resolve(array[i].GetValue<string>()) : null;
                    if (resolved != null)
                    {
                        array[i] = resolved;
                    }
                    else
                    {
                        ResolveSeed(array[i], resolve);
                    }
                }
            }
        }

        private static string Resolve(string value)
        {
            var match = RelativeDate.Match(value);
            if (!match.Success)
            {
                return null;
            }
            var amount = match.Groups[2].Success ? int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) : 0;
            if (match.Groups[1].Value == "today")
            {
                var day = DateTime.Today.AddDays(amount);
                if (match.Groups[4].Success)
                {
                    day = day.AddHours(int.Parse(match.Groups[4].Value)).AddMinutes(int.Parse(match.Groups[5].Value));
                }
                return day.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            }
            var now = DateTime.UtcNow;
            switch (match.Groups[3].Value)
            {
                case "h":
                    now = now.AddHours(amount);
                    break;
                case "d":
                    now = now.AddDays(amount);
                    break;
                default:
                    now = now.AddMinutes(amount);
                    break;
            }
            return Json.Utc(now);
        }
    }

    /// <summary>
    /// Where a question stands in the checklist tree.
    /// </summary>
    public class QuestionPlace
    {
        public QuestionPlace(JsonObject control, JsonObject parent, JsonObject location, JsonObject obj, JsonObject question)
        {
            Control = control;
            Parent = parent;
            Location = location;
            Object = obj;
            Question = question;
        }

        public JsonObject Control { get; }

        public JsonObject Parent { get; }

        public JsonObject Location { get; }

        public JsonObject Object { get; }

        public JsonObject Question { get; }
    }
}
