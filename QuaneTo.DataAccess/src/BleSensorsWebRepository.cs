/*
 * Sends one sensor measurement as a GET request with all values in the query string. The
 * constructor fixes the target url once through MapApi. SendMeasurement appends the query that
 * MapParameters builds and treats any response body as an error.
 */
using System;
using QuaneTo.DataAccess;
using System.Threading.Tasks;
using System.Net.Http;


namespace QuaneTo.DataAccess
{
    public class BleSensorsWebRepository : BaseWebRepository
    {
        private string url;

        public BleSensorsWebRepository(ApiType apiType) : base(apiType)
        {
            MapApi(apiType);
        }

        public async Task SendMeasurement(CurrentSensorTemperaturesData measurement,
                                                string userName,
                                                string deviceId)
        {
            // A new client is created and disposed for each measurement.
            using (var httpClient = new HttpClient())
            {
                httpClient.BaseAddress = new Uri(url);

                var response = await httpClient.GetAsync(url + MapParameters(measurement, userName, deviceId));
                string string_response = await response.Content.ReadAsStringAsync();
                // The status code is not checked: an empty body means success, and any returned
                // text, even with a 2xx status, becomes the exception message.
                if (string_response.Length > 0)
                {
                    throw new Exception(string_response);
                }
            }
        }

        /// <summary>
        /// Development, PreProduction and Production map to the same address, Local to the local
        /// stand-in. Any other ApiType leaves url null, so new Uri(url) throws in SendMeasurement.
        /// </summary>
        private void MapApi(ApiType apiType)
        {
            if (apiType == ApiType.Development)
            {
                url = CurrentApi.SensorReceiverUrl + "sensor/sareceiver";
            }
            else if (apiType == ApiType.PreProduction)
            {
                url = CurrentApi.SensorReceiverUrl + "sensor/sareceiver";
            }
            else if (apiType == ApiType.Production)
            {
                url = CurrentApi.SensorReceiverUrl + "sensor/sareceiver";
            }
            else if (apiType == ApiType.Local)
            {
                url = CurrentApi.SensorReceiverUrl + "sensor/sareceiver";
            }

        }
        private string MapParameters(CurrentSensorTemperaturesData measurement,
                                                string userName,
                                                string deviceId)
        {
            // Convert.ToInt16 throws OverflowException outside -32768..32767, and fractional
            // values round to nearest with ties to even, so 22.5 becomes 22 and 23.5 becomes 24.
            short param1 = Convert.ToInt16(measurement.Humidity);
            short param2 = Convert.ToInt16(measurement.Temperature);

            var createdDate = measurement.CreatedDate;

            // Values go in as plain text without URL encoding, and the date uses its default
            // ToString. Event is always 9 and APID carries userName. For deviceId "D1", user "u",
            // humidity 40 and temperature 21, the string is
            // "?Dt_Event=<date>&Event=9&DeviceId=D1&APID=u&Param1=40&Param2=21".
            string url_param = string.Format("?Dt_Event={0}" +
                                              "&Event={1}" +
                                              "&DeviceId={2}" +
                                              "&APID={3}" +
                                              "&Param1={4}" +
                                              "&Param2={5}",
                                              createdDate, "9", deviceId,
                                              userName, param1, param2);
            return url_param;
        }
    }
}
