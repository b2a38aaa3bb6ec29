using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// HTTP calls for purchase order lines.
    /// </summary>
    public class PurchaseOrderWebRepository : BaseWebRepository
    {
        public PurchaseOrderWebRepository(ApiType apiType) : base(apiType)
        {
        }

        /// <summary>
        /// One page of purchase order lines, keyset paged on POID like the despatch advices; the
        /// purchase order, inventoryLocation and lastId are added only when given.
        /// </summary>
        public async Task<ResultPageResponse<PurchaseOrder>> FetchPurchaseOrders(string tokenId, string organisationId, string purchaseOrder, string appVersion, string warehouse = null, long? lastId = null, int per_page = 5000)
        {
            var url = CurrentApi.Url + "masterData/purchaseOrder";
            var apiRequest = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url, false);
            SetHeader(apiRequest, tokenId, appVersion);
            apiRequest.Parameters.Add("organisation", organisationId);
            if (purchaseOrder != null)
            {
                apiRequest.Parameters.Add("purchaseOrder", purchaseOrder);
            }
            if (warehouse != null)
            {
                apiRequest.Parameters.Add("inventoryLocation", warehouse);
            }
            if (lastId != null)
            {
                apiRequest.Parameters.Add("lastId", lastId.Value.ToString());
            }
            apiRequest.Parameters.Add("per_page", per_page.ToString());
            return JsonConvert.DeserializeObject<ResultPageResponse<PurchaseOrder>>(await apiRequest.GetStringRespone(null));
        }
    }
}
