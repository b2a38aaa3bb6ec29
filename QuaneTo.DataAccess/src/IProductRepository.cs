/*
 * Reads an item's stock quantities at a location as a list and its price as one value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for product quantities and prices.
    /// </summary>
    public interface IProductRepository : IBaseRepository
    {
        /// <summary>
        /// Both methods take all five arguments as strings in the same order, so a swap among them
        /// still compiles.
        /// </summary>
        Task<List<ProductQuantity>> GetProductQuantity(string appVersion, string organisationId, string locationId, string GTIN, string externalItemId);
        Task<ProductPrice> GetProductPrice(string appVersion, string organisationId, string locationId, string GTIN, string externalItemId);
    }
}
