/*
 * Talks to the sensor backend in two ways. GET requests to the REST API fetch locations, objects
 * and current or historical temperatures; each is built the same way, with token and version
 * headers and query parameters, and decoded from JSON. A producer pushes raw measurements to an
 * Azure Event Hub, whose connection is chosen once in the constructor from the same ApiType as the
 * REST API. SensorMessage and SensorsArray define the JSON shape of the event body, and their
 * JsonProperty names form the wire contract.
 */
using Azure.Messaging.EventHubs;
using Azure.Messaging.EventHubs.Producer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    public class SensorWebRepository : BaseWebRepository
    {
        private Api eventHubApi;

        public SensorWebRepository(ApiType apiType)
            : base(apiType)
        {
            // Looks up the event hub entry keyed by this API type. When none matches,
            // FirstOrDefault yields a default pair, and eventHubApi holds that pair's default
            // Value, which SendEventHubMeansurements later reads.
            this.eventHubApi = Constants.EventHubsList.FirstOrDefault(x => x.Key == apiType).Value;
        }

        public async Task<List<LocationFilterModel>> GetLocations(string tokenId, string appVersion, int organisationId, bool withoutRemoved = false)
        {
            var url = this.CurrentApi.Url + "location";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            this.SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId.ToString());
            // bool.ToString gives "True" or "False", so flags here and in the temperature filter
            // are sent capitalised.
            request.Parameters.Add("without_removed", withoutRemoved.ToString());

            var response = await request.GetStringRespone();

            return JsonConvert.DeserializeObject<List<LocationFilterModel>>(response);
        }

        public async Task<List<Object>> GetObjects(string tokenId, string appVersion, int organisationId, bool withoutRemoved = false)
        {
            var url = this.CurrentApi.Url + "object";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            this.SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId.ToString());
            request.Parameters.Add("without_removed", withoutRemoved.ToString());

            var response = await request.GetStringRespone();

            return JsonConvert.DeserializeObject<List<Object>>(response);
        }

        public async Task<CurrentSensorTemperaturesResponseRoot> GetCurrentTemperatures(
            string tokenId, 
            string appVersion, 
            int organisationId, 
            long? filterLocationId,
            long? filterObjectId,
            string filterName,
            bool? filterOffLimitsOnly,
            int page,
            int pageSize,
            SensorSortDirectionType sortDir, 
            SensorSortExprType sortExpr)
        {
            var url = this.CurrentApi.Url + "sensorstemperatures//";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            this.SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId.ToString());
            request.Parameters.Add("page", page.ToString());
            request.Parameters.Add("per_page", pageSize.ToString());
            // The sort direction is sent lowercased while the sort expression keeps its enum
            // casing; for example, a direction member named Desc goes out as "desc".
            request.Parameters.Add("sort_dir", sortDir.ToString().ToLower());
            request.Parameters.Add("sort_expr", sortExpr.ToString());

            // Optional filters are added only when set. A null filter, or an empty name, sends no
            // parameter at all.
            if (filterLocationId.HasValue)
            {
                request.Parameters.Add("filter_location_id", filterLocationId.Value.ToString());
            }

            if (filterObjectId.HasValue)
            {
                request.Parameters.Add("filter_object_id", filterObjectId.Value.ToString());
            }

            if (!string.IsNullOrEmpty(filterName))
            {
                request.Parameters.Add("filter_name", filterName);
            }

            if (filterOffLimitsOnly.HasValue)
            {
                request.Parameters.Add("filter_off_limits_only", filterOffLimitsOnly.Value.ToString());
            }

            var response = await request.GetStringRespone();

            return JsonConvert.DeserializeObject<CurrentSensorTemperaturesResponseRoot>(response);
        }

        public async Task<HistorySensorTemperaturesResponseResult> GetHistoryTemperatures(
            string tokenId, 
            string appVersion, 
            int organisationId,
            long sensorId,
            DateTime from,
            DateTime to,
            Action<ApiRequest, string> requestAction = null)
        {
            var url = this.CurrentApi.Url + "sensorstemperatures//details";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            this.SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId.ToString());
            request.Parameters.Add("sensor_id", sensorId.ToString());
            // Invariant culture keeps the digits and separators fixed whatever the device's
            // culture. No time zone is written, so the server gets the clock time of whatever
            // DateTime the caller passed.
            request.Parameters.Add("from", from.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)); // "2021-05-31 19:02:44"
            request.Parameters.Add("to", to.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)); // "2021-06-30 19:02:44"

            // Only the history call hands requestAction to the request.
            var response = await request.GetStringRespone(requestAction);

            return JsonConvert.DeserializeObject<HistorySensorTemperaturesResponseResult>(response);
        }

        public async Task SendEventHubMeansurements(
            int userId, 
            string deviceId, 
            string sensorId, 
            DateTime dateTime, 
            List<Tuple<DateTime, string, string>> dateTempHumidityList)
        {
            EventHubProducerClient producerClient = null;

            try
            {
                producerClient = new EventHubProducerClient(this.eventHubApi.Url, this.eventHubApi.Key);

                if (producerClient != null)
                {
                    // The batch is created by the producer, so its size limit comes from the hub
                    // connection.
                    EventDataBatch eventBatch = await producerClient.CreateBatchAsync();

                    // Each tuple becomes one sensor entry. Item1 is the measurement time, Item2
                    // the temperature text and Item3 the humidity text, and every entry is tagged
                    // with the same sensorId and the fixed mapping key. For example, three tuples
                    // give one message whose sensors array has three entries.
                    List<SensorsArray> sensorValues = dateTempHumidityList.Select(x =>
                        new SensorsArray(
                            x.Item1, 
                            sensorId, 
                            x.Item2, 
                            x.Item3, 
                            "nordigi")).ToList();

                    // All entries travel in a single SensorMessage, serialised to JSON and encoded
                    // as UTF-8 as the body of one event. The dateTime argument becomes its
                    // "scanned" field.
                    var body = new SensorMessage(userId, deviceId, dateTime, sensorValues);
                    var json = JsonConvert.SerializeObject(body);
                    eventBatch.TryAdd(new EventData(Encoding.UTF8.GetBytes(json)));

                    await producerClient.SendAsync(eventBatch);
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The producer is closed on both the success and failure paths so its connection
                // is released.
                if (producerClient != null) await producerClient.CloseAsync();
            }
        }
    }

    /// <summary>
    /// Event body for one device upload. Its properties are get-only and set by the constructor,
    /// and Json.NET writes them under the names given in JsonProperty.
    /// </summary>
    public class SensorMessage
    {
        [JsonProperty("userId")]
        public int UserId { get; }

        [JsonProperty("deviceId")]
        public string DeviceId { get; }

        [JsonProperty("scanned")]
        public DateTime Scanned { get; }

        [JsonProperty("sensors")]
        public List<SensorsArray> Sensors { get; }

        public SensorMessage(int userId, string deviceId, DateTime scanned, List<SensorsArray> sensors)
        {
            this.UserId = userId;
            this.DeviceId = deviceId;
            this.Scanned = scanned;
            this.Sensors = sensors;
        }
    }

    /// <summary>
    /// One measurement inside SensorMessage. Temperature is written as "sensorNrRaw" and
    /// UniqueSensorId as "sensorId", so renaming a property leaves the JSON unchanged but editing
    /// an attribute changes it.
    /// </summary>
    public class SensorsArray
    {
        [JsonProperty("measuredAt")]
        public DateTime MeasuredAt { get; }

        [JsonProperty("sensorId")]
        public string UniqueSensorId { get; }

        [JsonProperty("sensorNrRaw")]
        public string Temperature { get; }

        [JsonProperty("humidity")]
        public string Humidity { get; }

        [JsonProperty("mappingKey")]
        public string MappingKey { get; }

        public SensorsArray(DateTime measuredAt, string sensorId, string temperature, string humidity, string mappingKey)
        {
            MeasuredAt = measuredAt;
            UniqueSensorId = sensorId;
            Temperature = temperature;
            Humidity = humidity;
            MappingKey = mappingKey;

        }
    }
}
