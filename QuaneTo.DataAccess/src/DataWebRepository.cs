/*
 * Fetches control, configuration and suggestion data for a user from a web API. Each method
 * appends an endpoint path to CurrentApi.Url and creates a secured GET request. SetHeader attaches
 * the token and app version, and the method then adds its query parameters. It awaits the body as
 * a string and deserializes it with Newtonsoft.Json into the return type. The methods share only
 * what the base class provides, so they can be called in any order.
 */
using Galnolio.DataAccess;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    public class DataWebRepository : BaseWebRepository
    {
        public DataWebRepository(ApiType apiType) : base(apiType)
        {
        }

        public async Task<List<Control>> GetControl(string tokenId, string appVersion, string userId, string organisationId)
        {
            string url = CurrentApi.Url + "hms/userorganisationcontrollocationobjectquestion_v9";
            // The third argument is true only in this method; the other requests in this class
            // pass false.
            var req = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url, true);
            SetHeader(req, tokenId, appVersion);

            req.Parameters.Add("user_id", userId);
            req.Parameters.Add("organisation", organisationId);
            // bool.ToString() yields "True" with a capital T, so that is the exact text sent for
            // this parameter.
            req.Parameters.Add("forceOrganisation", true.ToString());

            var response = await req.GetStringRespone();
            // If the body is the JSON literal null, DeserializeObject returns null, so callers can
            // receive null rather than an empty list.
            var data = JsonConvert.DeserializeObject<List<Control>>(response);

            return data;
        }

        public async Task<List<Config>> GetConfigs(string tokenId, string appVersion, string userId, string organisationId)
        {
            string url = CurrentApi.Url + "configuration/getConfigs";
            var req = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url, false);
            SetHeader(req, tokenId, appVersion);

            req.Parameters.Add("organisation", organisationId);

            var response = await req.GetStringRespone();
            var data = JsonConvert.DeserializeObject<List<Config>>(response);

            return data;
        }

        public async Task<List<Control>> GetOpenControl(string tokenId, string appVersion, string userId)
        {
            string url = CurrentApi.Url + "hms/openuserorganisationcontrollocation_v5";
            var req = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url, false);
            SetHeader(req, tokenId, appVersion);

            req.Parameters.Add("user_id", userId);

            var response = await req.GetStringRespone();
            var data = JsonConvert.DeserializeObject<List<Control>>(response);

            return data;
        }

        public async Task<SuggestionResponse> GetSuggestion(string tokenId, string appVersion, string userId, int page)
        {
            string url = CurrentApi.Url + "hms/suggestion";
            var req = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url, false);
            SetHeader(req, tokenId, appVersion);

            req.Parameters.Add("user_id", userId);
            // The page number is sent as its plain decimal text, for example 3 becomes "3".
            req.Parameters.Add("page", page.ToString());

            var response = await req.GetStringRespone();
            var data = JsonConvert.DeserializeObject<SuggestionResponse>(response);

            return data;
        }
    }
}
