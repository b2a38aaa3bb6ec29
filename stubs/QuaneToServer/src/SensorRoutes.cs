// Part of the stand-in server (see Program.cs): temperature sensors with their readings, the
// location and object filters of the sensor screen, and the receiver that stands in for the
// Azure event hub the app sends Bluetooth sensor readings to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace QuaneToServer
{
    public static class SensorRoutes
    {
        public static void Map(IEndpointRouteBuilder open, IEndpointRouteBuilder api, Store store)
        {
            // Locations of the organisation's checklist tree.
            api.MapGet("location", (HttpContext context) =>
            {
                var withoutRemoved = Json.B(Json.Q(context, "without_removed"));
                lock (store.Sync)
                {
                    var locations = store.Questions(Json.QL(context, "organisation"))
                        .Select(x => x.Location)
                        .Concat(store.Controls(Json.QL(context, "organisation")).SelectMany(x => (x.Control["locations"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()))
                        .GroupBy(x => Json.L(x["LocationID"]))
                        .Select(x => x.First())
                        .Where(x => !withoutRemoved || Json.L(x["LocationStatus"]) != 0)
                        .Select(x => (JsonNode)new JsonObject
                        {
                            ["ID"] = Json.L(x["LocationID"]),
                            ["Name"] = (string)x["Location"],
                            ["Status"] = true,
                            ["LocationStatus"] = Json.L(x["LocationStatus"]) != 0,
                            ["MandatoryQR"] = Json.B(x["Mandatory_QR"])
                        });
                    return Json.Ok(new JsonArray(locations.ToArray()));
                }
            });

            // Objects of the organisation's checklist tree.
            api.MapGet("object", (HttpContext context) =>
            {
                var withoutRemoved = Json.B(Json.Q(context, "without_removed"));
                lock (store.Sync)
                {
                    var objects = store.Controls(Json.QL(context, "organisation"))
                        .SelectMany(x => (x.Control["locations"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                        .SelectMany(x => (x["Objects"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                        .GroupBy(x => Json.L(x["ObjectID"]))
                        .Select(x => x.First())
                        .Where(x => !withoutRemoved || Json.B(x["ObjectStatus"]))
                        .Select(x =>
                        {
                            var result = (JsonObject)Json.Out(x);
                            result.Remove("Questions");
                            return (JsonNode)result;
                        });
                    return Json.Ok(new JsonArray(objects.ToArray()));
                }
            });

            // Sensors with their latest reading, filtered, sorted and paged.
            api.MapGet("sensorstemperatures", (HttpContext context) =>
            {
                var location = Json.QL(context, "filter_location_id");
                var obj = Json.QL(context, "filter_object_id");
                var name = Json.Q(context, "filter_name");
                var offLimitsOnly = Json.B(Json.Q(context, "filter_off_limits_only"));
                var page = (int)(Json.QL(context, "page") ?? 1);
                var perPage = (int)(Json.QL(context, "per_page") ?? 20);
                lock (store.Sync)
                {
                    var sensors = store.OfOrganisation("sensors", Json.QL(context, "organisation"), "#Organisation")
                        .Where(x => location == null || Json.L(x["#LocationID"]) == location)
                        .Where(x => obj == null || Json.L(x["#ObjectID"]) == obj)
                        .Where(x => name == null || ((string)x["DisplayName"] ?? string.Empty).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                        .Select(x => Current(store, x))
                        .Where(x => !offLimitsOnly || OffLimits(x));
                    sensors = Json.Q(context, "sort_expr") == "SensorDeviceID"
                        ? sensors.OrderBy(x => Json.L(x["SensorDeviceID"]))
                        : sensors.OrderBy(x => (string)x["DisplayName"], StringComparer.OrdinalIgnoreCase);
                    var list = sensors.ToList();
                    if (Json.Q(context, "sort_dir") == "desc")
                    {
                        list.Reverse();
                    }
                    return Json.Ok(new JsonObject
                    {
                        ["temperaturesList"] = new JsonObject
                        {
                            ["HasNextPage"] = page * perPage < list.Count,
                            ["CurrentPage"] = page,
                            ["RowsPerPage"] = perPage,
                            ["Results"] = new JsonArray(list.Skip((page - 1) * perPage).Take(perPage).Select(x => (JsonNode)x).ToArray())
                        }
                    });
                }
            });

            // Readings of one sensor between two local times, each with the median of the span.
            api.MapGet("sensorstemperatures/details", (HttpContext context) =>
            {
                var sensorId = Json.QL(context, "sensor_id");
                var from = Json.Date(Json.Q(context, "from")) ?? DateTime.MinValue;
                var to = Json.Date(Json.Q(context, "to")) ?? DateTime.MaxValue;
                lock (store.Sync)
                {
                    var sensor = store.OfOrganisation("sensors", Json.QL(context, "organisation"), "#Organisation").FirstOrDefault(x => Json.L(x["SensorDeviceID"]) == sensorId);
                    if (sensor == null)
                    {
                        return Results.NotFound();
                    }
                    var readings = Readings(store, sensor).Where(x => Json.Date(x["CreatedDate"]) >= from && Json.Date(x["CreatedDate"]) <= to).ToList();
                    var temperatures = readings.Select(x => Json.D(x["Temperature"]) ?? 0).OrderBy(x => x).ToList();
                    var median = temperatures.Count == 0 ? 0 : (temperatures[(temperatures.Count - 1) / 2] + temperatures[temperatures.Count / 2]) / 2;
                    var data = readings.Select(x => (JsonNode)new JsonObject
                    {
                        ["CreatedDate"] = (string)x["CreatedDate"],
                        ["Event"] = Json.L(x["Event"]),
                        ["Temperature"] = Json.D(x["Temperature"]),
                        ["TemperatureUnit"] = (string)sensor["TemperatureUnit"],
                        ["Humidity"] = Json.D(x["Humidity"]),
                        ["HumidityUnit"] = (string)sensor["HumidityUnit"],
                        ["LowerTempLimit"] = Json.D(sensor["LowerTempLimit"]),
                        ["UpperTempLimit"] = Json.D(sensor["UpperTempLimit"]),
                        ["Median"] = median,
                        ["SensorDeviceID"] = sensorId
                    });
                    return Json.Ok(new JsonObject { ["data"] = new JsonArray(data.ToArray()), ["details"] = new JsonArray(Current(store, sensor)) });
                }
            });

            // Event hub stand-in: a batch (JSON array) of the app's sensor messages. Each reading is
            // stored under the sensor its id names; an unknown sensor is added to the sending
            // user's organisation.
            open.MapPost("eventhubs/{eventHubName}", async (HttpContext context, string eventHubName) =>
            {
                // The route sits in the open group, so no authorization header is checked here.
                // Azure Event Hubs, by contrast, refuses a send that lacks a valid shared access
                // signature or token.
                var body = await Json.Body(context);
                var messages = body as JsonArray ?? new JsonArray(body.DeepClone());
                lock (store.Sync)
                {
                    foreach (var message in messages.OfType<JsonObject>())
                    {
                        var user = store.UserById(Json.L(message["userId"]));
                        if (user == null)
                        {
                            // Azure Event Hubs stores a message without reading its body. This
                            // stub instead parses each message and answers the whole request with
                            // 400 when a message's userId names no stored user.
                            return Results.BadRequest();
                        }
                        store.List("sensorEvents").Add(new JsonObject { ["#Hub"] = eventHubName, ["#Received"] = Json.Now(), ["#Message"] = message.DeepClone() });
                        foreach (var reading in message["sensors"] as JsonArray ?? new JsonArray())
                        {
                            var sensorKey = Json.Text(reading["sensorId"]);
                            var sensor = Sensor(store, user, sensorKey, Json.Text(message["deviceId"]));
                            store.List("sensorReadings").Add(new JsonObject
                            {
                                ["SensorDeviceID"] = sensor["SensorDeviceID"].DeepClone(),
                                ["CreatedDate"] = Json.Utc(Json.Date(reading["measuredAt"]) ?? DateTime.UtcNow),
                                ["Temperature"] = Json.D(reading["sensorNrRaw"]),
                                ["Humidity"] = Json.D(reading["humidity"]),
                                ["Event"] = 12
                            });
                        }
                    }
                    return Results.StatusCode(201);
                }
            });
        }

        private static JsonObject Sensor(Store store, JsonObject user, string key, string deviceId)
        {
            var sensor = store.All("sensors").FirstOrDefault(x =>
                string.Equals((string)x["#MAC"], key, StringComparison.OrdinalIgnoreCase) || Json.Text(x["SensorDeviceID"]) == key);
            if (sensor == null)
            {
                sensor = new JsonObject
                {
                    ["SensorDeviceID"] = Store.NextId(store.List("sensors"), "SensorDeviceID"),
                    ["DisplayName"] = key,
                    ["Description"] = "Read by device " + deviceId,
                    ["Active"] = true,
                    ["CreatedDate"] = Json.Now(),
                    ["TemperatureUnit"] = "°C",
                    ["HumidityUnit"] = "%",
                    ["#MAC"] = key,
                    ["#Organisation"] = user["Organisation"]?.DeepClone()
                };
                store.List("sensors").Add(sensor);
            }
            return sensor;
        }

        private static IEnumerable<JsonObject> Readings(Store store, JsonObject sensor)
        {
            return store.All("sensorReadings")
                .Where(x => Json.L(x["SensorDeviceID"]) == Json.L(sensor["SensorDeviceID"]))
                .OrderBy(x => Json.Date(x["CreatedDate"]));
        }

        /// <summary>
        /// The sensor with its latest reading.
        /// </summary>
        private static JsonObject Current(Store store, JsonObject sensor)
        {
            var result = (JsonObject)Json.Out(sensor);
            var latest = Readings(store, sensor).LastOrDefault();
            if (latest != null)
            {
                result["CreatedDate"] = (string)latest["CreatedDate"];
                result["Temperature"] = Json.D(latest["Temperature"]);
                result["Humidity"] = Json.D(latest["Humidity"]);
            }
            return result;
        }

        private static bool OffLimits(JsonObject sensor)
        {
            var temperature = Json.D(sensor["Temperature"]);
            var lower = Json.D(sensor["LowerTempLimit"]);
            var upper = Json.D(sensor["UpperTempLimit"]);
            return temperature != null && ((lower != null && temperature < lower) || (upper != null && temperature > upper));
        }
    }
}
