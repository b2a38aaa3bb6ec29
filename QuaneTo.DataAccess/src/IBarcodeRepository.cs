/*
 * Declares asynchronous barcode and trade item lookups: GetGTIN works from a scanned code, and the
 * item and product searches take an organisation and app version followed by optional filters,
 * with a property language defaulting to en.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for barcode lookups and trade item searches.
    /// </summary>
    public interface IBarcodeRepository : IBaseRepository
    {
        Task<BarcodeResponse> GetGTIN(string qrBarcode = null);
        Task<List<TradeItemResponse>> GetTradeItem(long organisationId, string appVersion, string GTIN = null, string externalItemId = null, string itemName = null, string packageLevel = null, string supplierName = null);
        Task<List<TradeItemResponse>> GetTradeItemList(long organisationId, string appVersion, List<string> externalItemIds = null);
        Task<List<TradeItemResponse>> SearchProducts(long organisationId, string appVersion, List<string> externalItemIds = null, LanguageCode? languageCode = LanguageCode.en);
        /// <summary>
        /// With only two arguments, or a bare null as the third, both SearchProducts overloads
        /// apply and the call is ambiguous, so pass a typed or named third argument.
        /// </summary>
        Task<List<TradeItemResponse>> SearchProducts(long organisationId, string appVersion, string GTIN = null, string externalItemId = null, string itemName = null, string packageLevel = null, string supplierName = null, LanguageCode? languageCode = LanguageCode.en);
    }
}
