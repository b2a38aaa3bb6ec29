/*
 * Wraps the procedure-related endpoints: the procedures list at root or child level, attachments,
 * a handbook PDF and the full crisis plan. The list calls deserialize a JSON body and fall back to
 * an empty list, so ProceduresRepository can walk the results without null checks. The two
 * download calls return the raw response stream instead. The token and app version always go
 * through SetHeader, and ids go as query parameters.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ProceduresWebRepository : BaseWebRepository
    {
        public ProceduresWebRepository(ApiType apiType) : base(apiType)
        {
        }

        public async Task<List<ProceduresResponse>> FetchProcedures(long reportTypeId, string tokenId, string appVersion, string organisationId)
        {
            // FetchSubProcedures calls the same route with an extra parent id. This call sends
            // none, and its results become the root rows.
            var url = CurrentApi.Url + "procedures";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            SetHeader(request, tokenId, appVersion);

            request.Parameters.Add("organisation", organisationId);
            request.Parameters.Add("report_type_id", reportTypeId.ToString());

            // A null body or missing Results yields an empty list rather than null.
            return JsonConvert.DeserializeObject<ResultResponse<List<ProceduresResponse>>>(await request.GetStringRespone())?.Results ?? new List<ProceduresResponse>();
        }
        
        public async Task<List<ProceduresResponse>> FetchSubProcedures(long reportTypeId, long parentDocumentId, string tokenId, string appVersion, string organisationId)
        {
            var url = CurrentApi.Url + "procedures";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            SetHeader(request, tokenId, appVersion);

            request.Parameters.Add("organisation", organisationId);
            request.Parameters.Add("report_type_id", reportTypeId.ToString());
            // The parent document id narrows the same endpoint to that document's children.
            request.Parameters.Add("report_documents_id", parentDocumentId.ToString());

            // Uses the same empty-list fallback as the root call, so a child fetch with no body
            // ends its branch instead of failing.
            return JsonConvert.DeserializeObject<ResultResponse<List<ProceduresResponse>>>(await request.GetStringRespone().ConfigureAwait(false))?.Results ?? new List<ProceduresResponse>();
        }
        
        /// <summary>
        /// The document id arrives as parentDocumentId but is sent as report_document_id
        /// (singular), unlike the report_documents_id filter in FetchSubProcedures.
        /// </summary>
        public async Task<List<ProcedureAttachment>> GetProcedureAttachments(long parentDocumentId, string tokenId, string appVersion, string organisationId)
        {
            var url = CurrentApi.Url + "getattachments";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            SetHeader(request, tokenId, appVersion);
            
            request.Parameters.Add("organisation", organisationId);
            request.Parameters.Add("report_document_id", parentDocumentId.ToString());

            // Here the body is a bare list rather than a ResultResponse wrapper, and null becomes
            // an empty list.
            return JsonConvert.DeserializeObject<List<ProcedureAttachment>>(await request.GetStringRespone().ConfigureAwait(false)) ?? new List<ProcedureAttachment>();
        }

        /// <summary>
        /// Goes to the Azure API with a plain request rather than a secured one, and returns the
        /// response stream for the caller to read and dispose.
        /// </summary>
        public async Task<Stream> GetPdfFile(long reportTypeId, long reportDocumentId, string tokenId, string appVersion, string organisationId)
        {
            var url = CurrentAzureAPI.Url + "handbook/pdf";
            var request = new ApiRequest(HttpMethod.Get, url);
            SetHeader(request, tokenId, appVersion);

            request.Parameters.Add("organisation", organisationId);
            // These parameter names are lowercase with no separators, unlike the report_type_id
            // used by the procedures endpoint.
            request.Parameters.Add("reporttypeid", reportTypeId.ToString());
            request.Parameters.Add("reportdocumentid", reportDocumentId.ToString());

            return await request.GetStreamRespone().ConfigureAwait(false);
        }
        
        public async Task<Stream> FetchFullPlans(string tokenId, string appVersion, string organisationId)
        {
            var url = CurrentApi.Url + "crisisPlan/GetFullPlan";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            SetHeader(request, tokenId, appVersion);
            
            request.Parameters.Add("organisation", organisationId);

            // The stream is handed back unread, and the caller disposes of it, as with the PDF.
            return await request.GetStreamRespone().ConfigureAwait(false);
        }
    }
}
