/*
 * Sends an authenticated GET for the report types of one organisation, given as the organisation
 * query parameter, with headers set from the token and app version, and reads the JSON body as a
 * list.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ReportTypesWebRepository : BaseWebRepository
    {
        public ReportTypesWebRepository(ApiType apiType) : base(apiType)
        {
        }

        /// <summary>
        /// The procedure report types of the organisation; a null body yields an empty list.
        /// </summary>
        public async Task<List<ReportType>> FetchReportTypes(string tokenId, string appVersion, string organisationId)
        {
            // The path is joined to CurrentApi.Url with no separator added.
            var url = CurrentApi.Url + "reportTypes";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            SetHeader(request, tokenId, appVersion);

            request.Parameters.Add("organisation", organisationId);

            return JsonConvert.DeserializeObject<List<ReportType>>(await request.GetStringRespone()) ?? new List<ReportType>();
        }
    }
}
