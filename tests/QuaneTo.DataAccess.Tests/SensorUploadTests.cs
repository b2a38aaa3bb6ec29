/*
 * Checks the sensor upload against a LocalServer. With the Local environment chosen,
 * SendEventHubMeansurements posts one request to the event hub path. Its body is a JSON array
 * holding one message with the user and device ids. That message has one sensors entry per
 * reading, in input order, each carrying the reading's value and humidity, the sensor id and the
 * mapping key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneTo.DataAccess.Tests
{
    [Collection("LocalServer")]
    public class SensorUploadTests : DatabaseTest
    {
        [Fact]
        public async Task ReadingsAreSentToTheEventHubAsOneSensorMessage()
        {
            using (var server = new LocalServer((method, path) => (201, "")))
            {
                // Without this choice the repository would use the Production entries and never
                // reach the local server.
                new BaseRepository(Connection, null).ChangeApi(ApiType.Local);
                var scanned = new DateTime(2024, 3, 5, 14, 30, 0, DateTimeKind.Utc);
                var readings = new List<Tuple<DateTime, string, string>>
                {
                    Tuple.Create(scanned.AddMinutes(-10), "4.5", "61"),
                    Tuple.Create(scanned, "4.7", "60")
                };

                // Each tuple holds a time, a value and a humidity; the assertions below show the
                // second item sent as sensorNrRaw and the third as humidity.
                await new SensorRepository(Connection, null).SendEventHubMeansurements(1001, "device-1", "sensor-7", scanned, readings);

                var request = Assert.Single(server.Requests);
                Assert.Equal(("POST", "/eventhubs/sensors"), (request.Method, request.Path));
                var message = (JObject)Assert.Single(JArray.Parse(request.Body));
                Assert.Equal(1001, (int)message["userId"]);
                Assert.Equal("device-1", (string)message["deviceId"]);
                var sensors = (JArray)message["sensors"];
                Assert.Equal(new[] { "4.5", "4.7" }, sensors.Select(x => (string)x["sensorNrRaw"]));
                Assert.Equal(new[] { "61", "60" }, sensors.Select(x => (string)x["humidity"]));
                Assert.All(sensors, x => Assert.Equal("sensor-7", (string)x["sensorId"]));
                Assert.All(sensors, x => Assert.Equal("nordigi", (string)x["mappingKey"]));
            }
        }
    }
}
