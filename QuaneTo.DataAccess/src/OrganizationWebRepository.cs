/*
 * Makes authenticated HTTP calls to the organisation, storage-access, caching and module endpoints
 * and turns each JSON body into the model that OrganizationRepository uses. Every method follows
 * the same steps: it joins the base URL with a route, creates a secured request, passes the token
 * and app version to SetHeader, adds query parameters, then deserializes the string response with
 * Json.NET. Nothing is cached here, so each call goes to the server.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class OrganizationWebRepository : BaseWebRepository
    {
        public OrganizationWebRepository(ApiType apiType) : base(apiType)
        {
        }

        /// <summary>
        /// Returns the raw deserialized list, which is null for a "null" body.
        /// </summary>
        public async Task<List<Organisation>> GetOrganization(string userId, string tokenId, string appVersion)
        {
            var url = CurrentApi.Url + "hms/userorganisation_v5";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("user_id", userId);
            return JsonConvert.DeserializeObject<List<Organisation>>(await request.GetStringRespone());
        }

        /// <summary>
        /// Sets the given organisation as active for the user on the server; the response body is
        /// ignored.
        /// </summary>
        public async Task UpdateUserOrganization(long id, string tokenId, string version, string userId)
        {
            var url = CurrentApi.Url + "hms/userorganisation";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Put, url);
            SetHeader(request, tokenId, version);
            request.Parameters.Add("user_id", userId);
            request.Parameters.Add("organisation_id", id.ToString());
            // The active flag is always sent as "1", so this call can only set an organisation
            // active for the user.
            request.Parameters.Add("active", "1");
            await request.GetStringRespone();
        }
        
        /// <summary>
        /// OrganizationRepository later looks for the "se=" expiry in the returned
        /// CustomFiles.Organisation string, so the format of that string decides whether the cached
        /// access is reused.
        /// </summary>
        public async Task<SharedResponse> BlobOrganisation(string tokenId, string appVersion, long organizationId)
        {
            var url = CurrentApi.Url + "blob";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organizationId.ToString());
            return JsonConvert.DeserializeObject<SharedResponse>(await request.GetStringRespone());
        }
        
        /// <summary>
        /// The type string selects which server-side timestamp is returned, for example
        /// "purchaseOrder:12".
        /// </summary>
        public async Task<LastUpdateResponse> GetLastUpdateTime(string tokenId, string appVersion, string organisationId,
            string lastUpdateType)
        {
            var url = CurrentApi.Url + "caching";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId);
            request.Parameters.Add("type", lastUpdateType.ToString());
            // A "null" body deserializes to null. OrganizationRepository then asks for a refetch
            // in the general and required-process checks but skips it for purchase orders and
            // despatch advice.
            return JsonConvert.DeserializeObject<LastUpdateResponse>(await request.GetStringRespone());
        }
        
        public async Task<List<OrganisationModule>> GetOrganizationModules(string tokenId, string version,
            string organisationId)
        {
            var url = CurrentApi.Url + "organisation/getUserOrganisationModules";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            SetHeader(request, tokenId, version);
            request.Parameters.Add("organisation", organisationId);
            // A null or empty module list makes UpdateModules leave the stored module flags as
            // they are.
            return JsonConvert.DeserializeObject<List<OrganisationModule>>(await request.GetStringRespone());
        }

    }
}
