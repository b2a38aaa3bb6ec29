/*
 * Fetches an organisation's required process settings from the "hms/requiredProcessSettings"
 * endpoint with a GET that carries the token and app version headers. It deserialises the JSON
 * body into a list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    public class RequiredProcessSettingsWebRepository : BaseWebRepository
    {
        public RequiredProcessSettingsWebRepository(ApiType apiType)
            : base(apiType)
        {
        }

        public async Task<List<RequiredProcessSettings>> GetRequiredProcessSettings(string tokenId, string appVersion, string organisationId)
        {
            var url = this.CurrentApi.Url + "hms/requiredProcessSettings";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            this.SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId);

            var response = await request.GetStringRespone();

            // A JSON null body yields null, which the caller treats like an empty result.
            return JsonConvert.DeserializeObject<List<RequiredProcessSettings>>(response);
        }
    }
}
