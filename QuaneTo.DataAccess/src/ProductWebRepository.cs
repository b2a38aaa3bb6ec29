/*
 * Sends GET requests to the item quantity and item price master-data endpoints, each scoped by
 * organisation, location and external item id. The JSON answer is deserialized with no fallback.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ProductWebRepository : BaseWebRepository
    {
        public ProductWebRepository(ApiType apiType) : base(apiType)
        {
        }

        /// <summary>
        /// The GTIN is taken but not sent to this endpoint; only location and external item id are
        /// used.
        /// </summary>
        public async Task<List<ProductQuantity>> GetProductQuantity(string tokenId, string appVersion,
            string organisationId, string locationId, string GTIN, string externalItemId)
        {
            var url = CurrentApi.Url + "masterData/itemQuantity";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId);
            request.Parameters.Add("locationId", locationId);
            request.Parameters.Add("externalItemId", externalItemId);

            // A "null" body gives the caller null back, not an empty list.
            return JsonConvert.DeserializeObject<List<ProductQuantity>>(await request.GetStringRespone());
        } 
        
        public async Task<ProductPrice> GetProductPrice(string tokenId, string appVersion,
            string organisationId, string locationId, string GTIN, string externalItemId)
        {
            var url = CurrentApi.Url + "masterData/itemPrice";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId);
            request.Parameters.Add("locationId", locationId);
            // Only the price endpoint receives the GTIN.
            request.Parameters.Add("gtin", GTIN);
            request.Parameters.Add("externalItemId", externalItemId);

            // Here too a null body returns a null price, and a malformed body throws from Json.NET
            // up through ProductRepository.
            return JsonConvert.DeserializeObject<ProductPrice>(await request.GetStringRespone());
        }
    }
}
