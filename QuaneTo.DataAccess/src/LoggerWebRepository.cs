/*
 * Sends and reads log messages on the logger API's Messaging/Logs endpoint, which the constructor
 * picks from Constants.ApiLoggerList. SendLogs posts a list of logs as JSON, and GetLogs fetches
 * logs back as a list.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class LoggerWebRepository : BaseWebRepository
    {
        private readonly Api currentApi;

        public LoggerWebRepository(ApiType apiType) : base(apiType)
        {
            // Uses the production logger endpoint whatever apiType is passed, except for the local
            // stand-in, which serves the logger too.
            currentApi = Constants.ApiLoggerList[apiType == ApiType.Local ? ApiType.Local : ApiType.Production];
        }

        public async Task SendLogs(List<Log> logs)
        {
            var url = currentApi.Url + "Messaging/Logs";
            var apiRequest = new ApiRequest(HttpMethod.Post, url);

            // The whole list is serialised as one JSON array body, encoded as UTF-8, with content
            // type application/json.
            var body = new StringContent(JsonConvert.SerializeObject(logs), Encoding.UTF8, "application/json");
            apiRequest.CreateContent(body);

            // The response text is discarded; the call matters only for whether it completes or
            // throws.
            await apiRequest.GetStringRespone();
        }

        public async Task<List<Log>> GetLogs(string tokenId, string appVersion)
        {
            var url = currentApi.Url + "Messaging/Logs";

            // A plain ApiRequest carrying one header and fixed query values; from, to and userId
            // are sent as empty strings.
            var apiRequest = new ApiRequest(HttpMethod.Get, url);
            apiRequest.DefaultRequestHeaders.Add("SecretKey", "YOUR_LOGGER_SECRET_KEY");
            apiRequest.Parameters.Add("from", "");
            apiRequest.Parameters.Add("to", "");
            apiRequest.Parameters.Add("organisationId", "10005");
            apiRequest.Parameters.Add("userId", "");

            var response = await apiRequest.GetStringRespone();
            return JsonConvert.DeserializeObject<List<Log>>(response);

        }

    }
}
