/*
 * Wraps the audit and comment endpoints of the inventory API as async calls. Each call sends one
 * HTTP request and, where a result is expected, deserializes the JSON reply with Newtonsoft. Every
 * method follows the same path: join CurrentApi.Url with a fixed path, create a secured
 * ApiRequest, call SetHeader with the token and app version, then attach the organisation id. GET
 * and DELETE put it in a query parameter; POST, PUT and PATCH put it inside a JSON body. The class
 * declares no fields of its own, so every identifier a request needs arrives through the method's
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class AuditWebRepository : BaseWebRepository
    {


        /// <summary>
        /// The ApiType goes only to the base class, which provides the CurrentApi used by every
        /// method here for the URL prefix.
        /// </summary>
        public AuditWebRepository(ApiType apiType) : base(apiType)
        {
        }

        /// <summary>
        /// Sends organisation as the only query parameter and turns the JSON array reply into a
        /// list; a reply of JSON null yields a null list rather than an empty one.
        /// </summary>
        public async Task<List<AuditCategoryResponse>> GetCategories(string tokenId, long organisationId,
            string appVersion)
        {
            string uri = CurrentApi.Url + "inventory/categories";
            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, uri);
            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId.ToString());
            string response = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<List<AuditCategoryResponse>>(response);
        }

        /// <summary>
        /// Same request shape as GetCategories, differing only in path and result type, so a change
        /// to the shared query or header handling has to be made in both.
        /// </summary>
        public async Task<List<AuditSupplierResponse>> GetSuppliers(string tokenId, long organisationId,
            string appVersion)
        {
            string uri = CurrentApi.Url + "inventory/suppliers";
            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, uri);
            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId.ToString());
            string response = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<List<AuditSupplierResponse>>(response);
        }
        /// <summary>
        /// Categories are sent as ids and suppliers as names. A null endDate is serialized as JSON
        /// null, not left out.
        /// </summary>
        public async Task<Audit> CreateAudit(string tokenId, long organisationId,
            string appVersion, string name, List<long> categories, List<string> suppliers, long locationId, DateTime? endDate)
        {
            string uri = CurrentApi.Url + "inventory/audit";
            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Post, uri);
            SetHeader(request, tokenId, appVersion);
            // Property names of the anonymous object become the JSON keys, so renaming one changes
            // what the server receives; note the keys (productCategories, supplierNames, location)
            // differ from the parameter names.
            StringContent stringContent = new StringContent(JsonConvert.SerializeObject(new
            {
                organisation = organisationId,
                productCategories = categories,
                location = locationId,
                name = name,
                supplierNames = suppliers,
                endDate = endDate
            }), Encoding.UTF8, "application/json");
            request.CreateContent(stringContent);
            string response = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<Audit>(response);
        }
        public async Task<AuditItem> ExtendAudit(string tokenId, long organisationId,
            string appVersion, long auditId, string gtin, long locationId)
        {
            string uri = CurrentApi.Url + "inventory/audit";
            // Uses PUT on the same inventory/audit path that CreateAudit POSTs to and GetAudits
            // reads with GET, so only the HTTP method tells these requests apart.
            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Put, uri);
            SetHeader(request, tokenId, appVersion);
            // Adds one gtin per call; here the audit goes under lirID and the location under
            // locationID, while CreateAudit sends the location under location.
            StringContent stringContent = new StringContent(JsonConvert.SerializeObject(new
            {
                organisation = organisationId,
                lirID = auditId,
                gtin = gtin,
                locationID = locationId
            }), Encoding.UTF8, "application/json");
            request.CreateContent(stringContent);
            string response = await request.GetStringRespone();
            // The reply is read as a single AuditItem, not as the whole Audit that CreateAudit and
            // GetAudit return.
            return JsonConvert.DeserializeObject<AuditItem>(response);
        }
        /// <summary>
        /// Lists audits for one location, with perPage sent on every call and 100 when the caller
        /// gives none.
        /// </summary>
        public async Task<List<Audit>> GetAudits(string tokenId, long organisationId,
            string appVersion, long locationId, long? lastLirID = null, long perPage = 100)
        {
            string uri = CurrentApi.Url + "inventory/audit";
            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, uri);
            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId.ToString());
            request.Parameters.Add("locationID", locationId.ToString());
            // lastLirID is left out of the query when null, so GetAudits(t, 5, v, 7) sends only
            // organisation=5, locationID=7 and perPage=100.
            if (lastLirID != null)
            {
                request.Parameters.Add("lastLirID", lastLirID.Value.ToString());
            }
            request.Parameters.Add("perPage", perPage.ToString());
            string response = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<List<Audit>>(response);
        }
        public async Task<Audit> GetAudit(string tokenId, long organisationId,
            string appVersion, long auditId)
        {
            // The audit id is a path segment, not a query parameter: for auditId 42 the URI is
            // CurrentApi.Url followed by inventory/audit/42, with organisation still added as a
            // query parameter.
            string uri = $"{ CurrentApi.Url + "inventory/audit"}/{auditId}";

            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, uri);
            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId.ToString());
            string response = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<Audit>(response);
        }
        public async Task GenerateAuditReport(string tokenId, long organisationId,
            string appVersion, long auditId, List<AuditItemRequest> items)
        {
            string uri = CurrentApi.Url + "inventory/report";
            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Post, uri);
            SetHeader(request, tokenId, appVersion);
            // This body names its keys organisationId and liriId, unlike the organisation and
            // lirID keys of the other bodies here, so the names cannot be aligned without changing
            // what this endpoint receives.
            StringContent stringContent = new StringContent(JsonConvert.SerializeObject(new
            {
                organisationId = organisationId,
                liriId = auditId,
                items = items
            }), Encoding.UTF8, "application/json");
            request.CreateContent(stringContent);

            // The reply text is awaited only so the task completes after the request returns;
            // nothing is read from it.
            await request.GetStringRespone();
        }
        public async Task ChangeStockQuantity(string tokenId, long organisationId,
            string appVersion, long auditId, long statusIdentifier, int stockQty)
        {
            string uri = CurrentApi.Url + "inventory/stockChange";
            // PATCH is built from its method name string, as HttpMethod is used here only through
            // its Get, Post, Put and Delete properties.
            ApiRequest request = ApiRequest.CreateSecuredApiRequest(new HttpMethod("PATCH"), uri);
            SetHeader(request, tokenId, appVersion);
            // No check is made on stockQty here, so zero or negative quantities reach the server
            // unchanged as stockQuantity, together with statusIdentifier.
            StringContent stringContent = new StringContent(JsonConvert.SerializeObject(new
            {
                stockQuantity = stockQty,
                lirID = auditId,
                organisation = organisationId,
                statusIdentifier = statusIdentifier
            }), Encoding.UTF8, "application/json");
            request.CreateContent(stringContent);
            string response = await request.GetStringRespone();
        }
        public async Task CloseAudit(string tokenId, long organisationId,
            string appVersion, long auditId, string uniqueID, long lirilID)
        {
            string uri = CurrentApi.Url + "inventory/closeReport";
            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Post, uri);
            SetHeader(request, tokenId, appVersion);
            // Besides the audit under lirID, the body carries the given uniqueID as userUniqueID
            // and lirilID as passed.
            StringContent stringContent = new StringContent(JsonConvert.SerializeObject(new
            {
                organisation = organisationId,
                lirID = auditId,
                userUniqueID = uniqueID,
                lirilID = lirilID

            }), Encoding.UTF8, "application/json");
            request.CreateContent(stringContent);
            string response = await request.GetStringRespone();
        }
        public async Task BlockAuditForUser(string tokenId, long organisationId,
            string appVersion, long auditId, long userId)
        {
            string uri = CurrentApi.Url + "inventory/activeUserMe";
            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Post, uri);
            SetHeader(request, tokenId, appVersion);
            // The body holds only organisation and lirID, the same shape as UnblockAudit's, so the
            // two requests differ only by endpoint path.
            StringContent stringContent = new StringContent(JsonConvert.SerializeObject(new
            {
                organisation = organisationId,
                lirID = auditId
            }), Encoding.UTF8, "application/json");
            request.CreateContent(stringContent);
            string response = await request.GetStringRespone();
        }
        public async Task UnblockAudit(string tokenId, long organisationId,
            string appVersion, long auditId)
        {
            string uri = CurrentApi.Url + "inventory/clearActiveUser";
            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Post, uri);
            SetHeader(request, tokenId, appVersion);
            StringContent stringContent = new StringContent(JsonConvert.SerializeObject(new
            {
                organisation = organisationId,
                lirID = auditId
            }), Encoding.UTF8, "application/json");
            request.CreateContent(stringContent);
            string response = await request.GetStringRespone();

        }
        /// <summary>
        /// Returns the AuditComment parsed from the reply; EditComment and DeleteComments then
        /// address a comment by lircID, which this call does not take.
        /// </summary>
        public async Task<AuditComment> AddComment(string tokenId, long organisationId,
            string appVersion, long auditId, string commentText)
        {
            string uri = CurrentApi.Url + "inventory/comment";
            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Post, uri);
            SetHeader(request, tokenId, appVersion);
            StringContent stringContent = new StringContent(JsonConvert.SerializeObject(new
            {
                organisation = organisationId,
                lirID = auditId,
                comment = commentText
            }), Encoding.UTF8, "application/json");
            request.CreateContent(stringContent);
            string response = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<AuditComment>(response);
        }
        public async Task EditComment(string tokenId, long organisationId,
            string appVersion, long auditId, long lircId, string commentText)
        {
            string uri = CurrentApi.Url + "inventory/comment";
            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Put, uri);
            SetHeader(request, tokenId, appVersion);
            // PUT on the same comment path that AddComment POSTs to; the body needs both lirID and
            // lircID to name the comment.
            StringContent stringContent = new StringContent(JsonConvert.SerializeObject(new
            {
                organisation = organisationId,
                lirID = auditId,
                lircID = lircId,
                comment = commentText
            }), Encoding.UTF8, "application/json");
            request.CreateContent(stringContent);
            string response = await request.GetStringRespone();
        }
        public async Task<List<AuditComment>> GetComments(string tokenId, long organisationId,
            string appVersion, long auditId)
        {
            string uri = CurrentApi.Url + "inventory/comment";
            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, uri);
            SetHeader(request, tokenId, appVersion);
            // Both ids go into the query string, since this GET request gets no content.
            request.Parameters.Add("organisation", organisationId.ToString());
            request.Parameters.Add("lirID", auditId.ToString());

            string response = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<List<AuditComment>>(response);
        }
        public async Task DeleteComments(string tokenId, long organisationId,
            string appVersion, long auditId, long lircId)
        {
            string uri = CurrentApi.Url + "inventory/comment";
            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Delete, uri);
            SetHeader(request, tokenId, appVersion);
            // Unlike EditComment, DELETE carries its ids as query parameters rather than a JSON
            // body; the reply is awaited and not read.
            request.Parameters.Add("organisation", organisationId.ToString());
            request.Parameters.Add("lirID", auditId.ToString());
            request.Parameters.Add("lircID", lircId.ToString());

            string response = await request.GetStringRespone();
        }
    }
}
