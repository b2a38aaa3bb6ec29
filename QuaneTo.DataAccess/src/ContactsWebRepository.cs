/*
 * Fetches one organisation's contacts from the server with an authenticated GET, sending the token
 * and app version as headers and the organisation as a query parameter. The JSON body is
 * deserialised into a contact list.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ContactsWebRepository : BaseWebRepository
    {
        public ContactsWebRepository(ApiType apiType) : base(apiType)
        {}

        public async Task<List<Contact>> FetchContacts(string tokenId, string appVersion, string organisationId)
        {
            var url = CurrentApi.Url + "crisisPlan/GetContacts";
            var apiRequest = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url, false);
            SetHeader(apiRequest, tokenId, appVersion);
            apiRequest.Parameters.Add("organisation", organisationId);
            
            var result = await apiRequest.GetStringRespone();
            return JsonConvert.DeserializeObject<List<Contact>>(result);
        }
    }
}
