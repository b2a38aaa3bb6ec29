/*
 * Issues the HTTP calls behind barcode lookups and trade-item searches and returns the JSON
 * replies deserialized with Newtonsoft. Barcode and master-data calls go to CurrentApi.Url through
 * secured requests. The two search calls go to CurrentAzureAPI.Url through an ApiRequest built
 * directly with false as its third argument. Token and app version are set with SetHeader on every
 * call except GetGTIN, and the class keeps no state between calls.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class BarcodeWebRepository : BaseWebRepository
    {
        public BarcodeWebRepository(ApiType apiType) : base(apiType)
        {
        }

        public async Task<BarcodeResponse> GetGTIN(string qrBarcode = null)
        {
            string uri = CurrentApi.Url + "barcode/gs1_128";

            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, uri);
            // Only the scanned barcode text is sent, as the barcode query parameter, and no
            // SetHeader call adds token or version.
            request.Parameters.Add("barcode", qrBarcode);
            string response = await request.GetStringRespone();

            return JsonConvert.DeserializeObject<BarcodeResponse>(response);
        }

        public async Task<List<TradeItemResponse>> GetTradeItem(string tokenId, long organisationId, string appVersion, string GTIN = null, string externalItemId = null, string itemName = null, string packageLevel = null, string supplierName = null)
        {
            string uri = CurrentApi.Url + "MasterData/tradeItem";

            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, uri);
            SetHeader(request, tokenId, appVersion);
            // Every filter is added even when null, so the query always names all seven
            // parameters, and page is always sent as 0.
            request.Parameters.Add("externalItemID", externalItemId);
            request.Parameters.Add("gtin", GTIN);
            request.Parameters.Add("itemName", itemName);
            request.Parameters.Add("organisation", organisationId.ToString());
            request.Parameters.Add("packageLevel", packageLevel);
            request.Parameters.Add("page", 0.ToString());
            request.Parameters.Add("supplierName", supplierName);

            string response = await request.GetStringRespone();

            return JsonConvert.DeserializeObject<List<TradeItemResponse>>(response);
        }

        public async Task<List<TradeItemResponse>> GetTradeItemList(string tokenId, long organisationId, string appVersion, List<string> externalItemIds = null)
        {
            string uri = CurrentApi.Url + "MasterData/tradeItemList";

            ApiRequest request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Post, uri);
            SetHeader(request, tokenId, appVersion);
            // The body sends organisation and page as JSON strings rather than numbers, and a null
            // externalItemIds list as JSON null.
            StringContent stringContent = new StringContent(JsonConvert.SerializeObject(new
            {
                externalItemIDs = externalItemIds,
                organisation = organisationId.ToString(),
                page = 0.ToString()
            }), Encoding.UTF8, "application/json");
            request.CreateContent(stringContent);

            string response = await request.GetStringRespone();

            return JsonConvert.DeserializeObject<List<TradeItemResponse>>(response);
        }

        public async Task<SearchedProductsResponse> SearchProducts(string tokenId, string appVersion, string organisationId, string searchString, LanguageCode? languageCode, List<string> searchProperties, List<string> searchDimensions, List<string> resultProperties, List<string> resultDimensions)
        {
            string uri = CurrentAzureAPI.Url + "searchTradeItem";

            // Built directly rather than through CreateSecuredApiRequest, with false passed as the
            // third constructor argument, and aimed at the CurrentAzureAPI base URL instead of
            // CurrentApi.
            ApiRequest request = new ApiRequest(HttpMethod.Get, uri,false);

            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("Organisation", organisationId);
            request.Parameters.Add("SearchString", searchString);
            // languageCode is sent as the enum member name, so LanguageCode.en becomes "en"; a
            // null languageCode gives a null value.
            request.Parameters.Add("LanguageCode", languageCode?.ToString());

            // Each list becomes one comma-joined parameter: ["ItemName","ProductName"] becomes
            // "ItemName,ProductName"; a null list gives a null value and an empty list an empty
            // string.
            request.Parameters.Add("SearchProperties", searchProperties != null ? string.Join(",", searchProperties) : null);
            request.Parameters.Add("SearchDimensions", searchDimensions != null ? string.Join(",", searchDimensions) : null);
            request.Parameters.Add("ResultProperties", resultProperties != null ? string.Join(",", resultProperties) : null);
            request.Parameters.Add("ResultDimensions", resultDimensions != null ? string.Join(",", resultDimensions) : null);

            string response = await request.GetStringRespone();

            return JsonConvert.DeserializeObject<SearchedProductsResponse>(response);
        }

        public async Task<SearchedProductsResponse> SearchProductsByItemList(string tokenId, string appVersion,
            string organisationId, LanguageCode? languageCode, List<string> tradeItemIds, List<string> resultProperties, List<string> resultDimensions)
        {
            string uri = CurrentAzureAPI.Url + "TradeItem/List";

            ApiRequest request = new ApiRequest(HttpMethod.Get, uri,false);

            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("Organisation", organisationId);
            request.Parameters.Add("LanguageCode", languageCode?.ToString());
            // All requested ids go into one query parameter as a comma-joined string, so
            // ["A1","B2"] is sent as "A1,B2", with the same null handling as the property lists.
            request.Parameters.Add("TradeItemIds", tradeItemIds != null ? string.Join(",", tradeItemIds) : null);
            request.Parameters.Add("ResultProperties", resultProperties != null ? string.Join(",", resultProperties) : null);
            request.Parameters.Add("ResultDimensions", resultDimensions != null ? string.Join(",", resultDimensions) : null);


            string response = await request.GetStringRespone();

            return JsonConvert.DeserializeObject<SearchedProductsResponse>(response);
        }
    }
}
