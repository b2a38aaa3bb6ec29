/*
 * Builds the HTTP requests that the despatch advice repository sends: a paged GET for advices and
 * two PATCH forms that set an advice status. Every request goes through SetHeader with the
 * caller's token and app version, and reads its response text through GetStringRespone.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System;

namespace QuaneTo.DataAccess
{
    public class DespatchAdviceWebRepository : BaseWebRepository
    {
        public DespatchAdviceWebRepository(ApiType apiType) : base(apiType)
        {
        }
        public async Task MarkAsReceived(string tokenId, string appVersion, System.Collections.Generic.List<int> despatchAdviceIds, string organisationId, int status)
        {
            // The batch form goes to CurrentAzureAPI rather than CurrentApi and sends its IDs,
            // organisation and status as a JSON body instead of as parameters.
            // SendDespatchAdviceTransactions uses this overload.
            var url = CurrentAzureAPI.Url + "DespatchAdviceSetStatus";
            var apiRequest = new ApiRequest(new HttpMethod("PATCH"), url, false);
            SetHeader(apiRequest, tokenId, appVersion);
            var requestData = new StringContent(JsonConvert.SerializeObject(new { despatchAdviceIds = despatchAdviceIds, organisationId = organisationId, status = status }), Encoding.UTF8, "application/json");
            apiRequest.CreateContent(requestData);
            await apiRequest.GetStringRespone(null);
        }

        public async Task MarkAsReceived(string tokenId, string appVersion, int despatchAdviceId, string organisationId, int status)
        {
            // The single-advice form targets CurrentApi and passes id, organisation and status as
            // request parameters.
            var url = CurrentApi.Url + "masterData/markDispatchAdviceAsReceived";
            var apiRequest = ApiRequest.CreateSecuredApiRequest(new HttpMethod("PATCH"), url, false);
            SetHeader(apiRequest, tokenId, appVersion);
            apiRequest.Parameters.Add("id", despatchAdviceId.ToString());
            apiRequest.Parameters.Add("organisation", organisationId);
            apiRequest.Parameters.Add("status", status.ToString());
            await apiRequest.GetStringRespone(null);
        }

        public async Task<DespatchAdviceResponse> FetchDespatchAdvice(string tokenId, string organisationId, string appVersion, string warehouse = null, int? lastId = null, int per_page = 5000)
        {
            var url = CurrentApi.Url + "masterData/despatchAdvice";
            var apiRequest = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url, false);
            SetHeader(apiRequest, tokenId, appVersion);
            apiRequest.Parameters.Add("organisation", organisationId.ToString());
            // inventoryLocation and lastId are added only when given, so the first page of an
            // unfiltered fetch carries just organisation and per_page.
            if (warehouse != null)
            {
                apiRequest.Parameters.Add("inventoryLocation", warehouse.ToString());
            }
            if (lastId != null)
            {
                apiRequest.Parameters.Add("lastId", lastId.Value.ToString());
            }
            apiRequest.Parameters.Add("per_page", per_page.ToString());
            return JsonConvert.DeserializeObject<DespatchAdviceResponse>(await apiRequest.GetStringRespone(null));
        }
    }
}
