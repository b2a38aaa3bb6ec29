// Part of the stand-in server (see Program.cs): reading and writing the JSON the app sends and
// reads. Keys are written exactly as the app's [JsonProperty] names; keys starting with "#" are
// the server's own and never leave it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace QuaneToServer
{
    public static class Json
    {
        // Text as it is ("°C", "<p>"), not as \u escapes.
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static long? L(JsonNode node)
        {
            var text = Text(node);
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value))
            {
                return value;
            }
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (long)d : (long?)null;
        }

        /// <summary>
        /// A number sent as a number or as text, with a decimal point or a decimal comma.
        /// </summary>
        public static double? D(JsonNode node)
        {
            var text = Text(node)?.Replace(',', '.');
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : (double?)null;
        }

        public static bool B(JsonNode node)
        {
            var text = Text(node);
            return text != null && (text.Equals("true", StringComparison.OrdinalIgnoreCase) || text == "1");
        }

        /// <summary>
        /// The value as text: strings as they are, numbers and booleans in JSON form.
        /// </summary>
        public static string Text(JsonNode node)
        {
            if (node == null)
            {
                return null;
            }
            return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
        }

        public static DateTime? Date(JsonNode node)
        {
            var text = Text(node);
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeLocal, out var value) ? value : (DateTime?)null;
        }

        public static string Utc(DateTime time)
        {
            return time.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
        }

        public static string Now()
        {
            return Utc(DateTime.UtcNow);
        }

        /// <summary>
        /// A copy without the server's own "#" keys.
        /// </summary>
        public static JsonNode Out(JsonNode node)
        {
            var copy = node?.DeepClone();
            Strip(copy);
            return copy;
        }

        public static JsonArray OutList(IEnumerable<JsonNode> nodes)
        {
            return new JsonArray(nodes.Select(Out).ToArray());
        }

        public static IResult Ok(JsonNode node)
        {
            return Results.Text(node?.ToJsonString(Options) ?? "null", "application/json; charset=utf-8");
        }

        /// <summary>
        /// {"ID":…,"Name":…} as the chat models read users, groups, places and statuses.
        /// </summary>
        public static JsonObject Identity(JsonNode id, JsonNode name, string definition = null)
        {
            return new JsonObject { ["ID"] = id?.DeepClone(), ["Definition"] = definition, ["Name"] = name?.DeepClone() };
        }

        /// <summary>
        /// A query value, or null when absent or empty (the app sends "key=" for null values).
        /// </summary>
        public static string Q(HttpContext context, string name)
        {
            var value = context.Request.Query[name].ToString();
            return string.IsNullOrEmpty(value) ? null : value;
        }

        public static long? QL(HttpContext context, string name)
        {
            var value = Q(context, name);
            return value == null ? null : L(JsonValue.Create(value));
        }

        /// <summary>
        /// The request body as JSON; a form body becomes an object of strings.
        /// </summary>
        public static async Task<JsonNode> Body(HttpContext context)
        {
            if (context.Request.HasFormContentType)
            {
                var form = await context.Request.ReadFormAsync();
                var result = new JsonObject();
                foreach (var field in form)
                {
                    result[field.Key] = field.Value.ToString();
                }
                return result;
            }
            using (var reader = new StreamReader(context.Request.Body))
            {
                var text = await reader.ReadToEndAsync();
                return string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text);
            }
        }

        public static string BaseUrl(HttpContext context)
        {
            return context.Request.Scheme + "://" + context.Request.Host + "/";
        }

        private static void Strip(JsonNode node)
        {
            if (node is JsonObject obj)
            {
                foreach (var key in obj.Select(x => x.Key).Where(x => x.StartsWith("#")).ToList())
                {
                    obj.Remove(key);
                }
                foreach (var child in obj.Select(x => x.Value).ToList())
                {
                    Strip(child);
                }
            }
            else if (node is JsonArray array)
            {
                foreach (var child in array)
                {
                    Strip(child);
                }
            }
        }
    }
}
