/*
 * Passes product quantity and price lookups straight to ProductWebRepository, adding only the
 * token check; nothing is stored locally.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    public class ProductRepository : BaseRepository, IProductRepository
    {
        private readonly ProductWebRepository webRepository;

        public ProductRepository(SQLite.SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent)
        {
            // The API is chosen once here, so a later change of the selected API needs a new
            // instance.
            var apiType = GetSelectedApi();
            webRepository = new ProductWebRepository(apiType);
        }

        /// <summary>
        /// Both calls refresh the token first; the web layer passes the instance token field.
        /// </summary>
        public async Task<List<ProductQuantity>> GetProductQuantity(string appVersion, string organisationId,
            string locationId, string GTIN, string externalItemId)
        {
            await CheckTokenId();
            return await webRepository.GetProductQuantity(tokenId, appVersion, organisationId, locationId, GTIN, externalItemId);
        } 
        
        public async Task<ProductPrice> GetProductPrice(string appVersion, string organisationId,
            string locationId, string GTIN, string externalItemId)
        {
            // Any exception from the token check or the request reaches the caller unchanged.
            await CheckTokenId();
            return await webRepository.GetProductPrice(tokenId, appVersion, organisationId, locationId, GTIN, externalItemId);
        }
    }
}
