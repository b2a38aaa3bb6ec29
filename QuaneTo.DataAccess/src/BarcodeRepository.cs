/*
 * Serves trade-item lookups, choosing per call between the master-data endpoints and a product
 * search service according to a stored config flag read through ConfigRepository.
 * BarcodeWebRepository does the HTTP work; this class runs CheckTokenId before any use of tokenId.
 * On the search path it flattens each searched product into one TradeItemResponse per GTIN and
 * picks a display name by fallback. It then drops entries that repeat a GTIN and packaging level,
 * and for text searches filters the results locally. The web repository is built from the selected
 * API and the config repository from the same SQLite connection as the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    public class BarcodeRepository : BaseRepository, IBarcodeRepository
    {
        BarcodeWebRepository webRepository;
        ConfigRepository configRepository;

        public BarcodeRepository(SQLite.SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent)
        {
            // GetSelectedApi comes from the base class and decides which API the web repository
            // sends its requests to.
            ApiType apiType = GetSelectedApi();
            webRepository = new BarcodeWebRepository(apiType);
            configRepository = new ConfigRepository(connection);
        }


        /// <summary>
        /// Forwards straight to the web repository without CheckTokenId, matching the web call,
        /// which sets no token header.
        /// </summary>
        public async Task<BarcodeResponse> GetGTIN(string qrBarcode = null)
        {
            return await webRepository.GetGTIN(qrBarcode);
        }

        public async Task<List<TradeItemResponse>> GetTradeItem(long organisationId, string appVersion, string GTIN = null, string externalItemId = null, string itemName = null, string packageLevel = null, string supplierName = null)
        {
            // CheckTokenId runs before the config read so tokenId is ready for either branch;
            // SearchProducts checks it again on its own.
            await CheckTokenId();
            // When the search-product config is on, the query goes to the search service and the
            // result is built locally; otherwise the master-data endpoint returns
            // TradeItemResponse objects directly.
            if (await configRepository.GetIsSearchProductConfig())
            {
                return await SearchProducts(organisationId, appVersion, GTIN, externalItemId, itemName, packageLevel, supplierName);
            }

            return await webRepository.GetTradeItem(tokenId, organisationId, appVersion, GTIN, externalItemId, itemName, packageLevel, supplierName);
        }

        public async Task<List<TradeItemResponse>> GetTradeItemList(long organisationId, string appVersion, List<string> externalItemIds = null)
        {
            await CheckTokenId();
            if (await configRepository.GetIsSearchProductConfig())
            {
                return await SearchProducts(organisationId, appVersion, externalItemIds);
            }

            return await webRepository.GetTradeItemList(tokenId, organisationId, appVersion, externalItemIds);
        }


        /// <summary>
        /// Looks up products for a set of external item ids in one request and maps them to trade
        /// items; a null or empty id list returns an empty list without any request.
        /// </summary>
        public async Task<List<TradeItemResponse>> SearchProducts(long organisationId, string appVersion, List<string> externalItemIds = null, LanguageCode? languageCode = LanguageCode.en)
        {

            await CheckTokenId();
            if (externalItemIds != null && externalItemIds.Any())
            {
                List<string> resultProperties = new List<string>()
                {
                    "ItemName",
                    "ProductName",
                    "ProductGlobalName"
                };
                List<string> searchProperties = new List<string>()
                {
                    "ItemName",
                    "ProductName",
                    "ProductGlobalName"

                };
                // The three name properties are passed as the result properties of the by-list
                // call, so the returned products can carry the names the fallback below reads.
                var response = await webRepository.SearchProductsByItemList(tokenId, appVersion, organisationId.ToString(),
                    languageCode, externalItemIds, searchProperties, null);

                List<TradeItemResponse> result = new List<TradeItemResponse>();
                // A reply without a SearchedProduct collection is treated as empty, giving an
                // empty result.
                var searchedProducts = response.SearchedProduct?.ToList() ?? new List<SearchedProduct>();
                foreach (var searchedProduct in searchedProducts)
                {
                    // Display name fallback: ProductGlobalName, then ProductName, then ItemName,
                    // then "N/A"; a product whose first two are empty and whose ItemName is "Milk
                    // 1L" is named "Milk 1L".
                    var productItemName = searchedProduct.GetPropertyByName("ProductGlobalName");
                    if (string.IsNullOrEmpty(productItemName))
                    {
                        productItemName = searchedProduct.GetPropertyByName("ProductName");
                    }
                    if (string.IsNullOrEmpty(productItemName))
                    {
                        productItemName = searchedProduct.GetPropertyByName("ItemName");
                    }
                    if (string.IsNullOrEmpty(productItemName))
                    {
                        productItemName = "N/A";
                    }
                    // Each GTIN of a product becomes its own entry sharing the product's name and
                    // TradeItemId; the level is copied as given, unlike the text search below,
                    // which turns an empty level into "N/A".
                    var internalTradeItemsResponses = searchedProduct.GTINs.Select(x => new TradeItemResponse
                    {
                        GTIN = x.GTIN.ClearLeadingZeros(),
                        PackagingLevel = x.Level,
                        ExternalItemID = searchedProduct.TradeItemId,
                        SupplierName = "N/A",
                        ItemName = productItemName,
                    }).ToList();
                    result.AddRange(internalTradeItemsResponses);
                }
                // Entries count as duplicates when GTIN and PackagingLevel match, and Distinct
                // keeps the first; if two products give the same GTIN after ClearLeadingZeros at
                // the same level, the earlier product's name and TradeItemId are kept.
                var comparer = EqualityComparerFactory.Create<TradeItemResponse>(x => x.ToString().GetHashCode(), (x, y) => x.GTIN == y.GTIN && x.PackagingLevel == y.PackagingLevel);
                result = result.Distinct(comparer).ToList();
                return result;
            }
            else
            {
                return new List<TradeItemResponse>();
            }
        }
        /// <summary>
        /// Text search over the search service that narrows the service's matches with every given
        /// criterion; it returns an empty list, without a request, when all criteria are empty.
        /// </summary>
        public async Task<List<TradeItemResponse>> SearchProducts(long organisationId, string appVersion, string GTIN = null, string externalItemId = null, string itemName = null, string packageLevel = null, string supplierName = null, LanguageCode? languageCode = LanguageCode.en)
        {
            await CheckTokenId();
            // The service takes one search string, so the first non-empty criterion is sent in
            // this order: GTIN, externalItemId, itemName, supplierName, packageLevel. With GTIN
            // empty, itemName "milk" and packageLevel "EA", "milk" is sent and "EA" is applied
            // only by the local filter below.
            var search = string.Empty;
            if (!string.IsNullOrEmpty(GTIN))
            {
                search = GTIN;
            }
            else if (!string.IsNullOrEmpty(externalItemId))
            {
                search = externalItemId;
            }
            else if (!string.IsNullOrEmpty(itemName))
            {
                search = itemName;
            }
            else if (!string.IsNullOrEmpty(supplierName))
            {
                search = supplierName;
            }
            else if (!string.IsNullOrEmpty(packageLevel))
            {
                search = packageLevel;
            }
            if (!string.IsNullOrEmpty(search))
            {
                List<string> resultProperties = new List<string>()
                {
                    "ItemName",
                    "ProductName",
                    "ProductGlobalName"
                };
                List<string> searchProperties = new List<string>()
                {
                    "ItemName",
                    "ProductName",
                    "ProductGlobalName"

                };
                // The same three names serve as both search and result properties, and both
                // dimension lists are passed as null.
                var response = await webRepository.SearchProducts(tokenId, appVersion, organisationId.ToString(), search,
                    languageCode, resultProperties, null, searchProperties, null);

                List<TradeItemResponse> result = new List<TradeItemResponse>();
                var searchedProducts = response.SearchedProduct?.ToList() ?? new List<SearchedProduct>();
                foreach (var searchedProduct in searchedProducts)
                {
                    var productItemName = searchedProduct.GetPropertyByName("ProductGlobalName");
                    if (string.IsNullOrEmpty(productItemName))
                    {
                        productItemName = searchedProduct.GetPropertyByName("ProductName");
                    }
                    if (string.IsNullOrEmpty(productItemName))
                    {
                        productItemName = searchedProduct.GetPropertyByName("ItemName");
                    }
                    if (string.IsNullOrEmpty(productItemName))
                    {
                        productItemName = "N/A";
                    }
                    // A null or empty level becomes "N/A" here, so the duplicate check and the
                    // packageLevel filter below always have a non-null string to compare.
                    var internalTradeItemsResponses = searchedProduct.GTINs.Select(x => new TradeItemResponse
                    {
                        GTIN = x.GTIN.ClearLeadingZeros(),
                        PackagingLevel = string.IsNullOrEmpty(x.Level) ? "N/A" : x.Level,
                        ExternalItemID = searchedProduct.TradeItemId,
                        SupplierName = "N/A",
                        ItemName = productItemName,
                    }).ToList();
                    result.AddRange(internalTradeItemsResponses);
                }
                // Duplicates are dropped before the local filter runs, so when the first entry for
                // a GTIN and level fails the filter, no later entry for that pair is left to take
                // its place.
                var comparer = EqualityComparerFactory.Create<TradeItemResponse>(x => x.ToString().GetHashCode(), (x, y) => x.GTIN == y.GTIN && x.PackagingLevel == y.PackagingLevel);
                result = result.Distinct(comparer).ToList();
                // Local filter: every given criterion must match as a case-insensitive substring,
                // except GTIN and external id, which are matched case-sensitively. GTINs are
                // compared without leading zeros, so "00123" matches "123". SupplierName is always
                // "N/A" here, as the search gives no supplier, so the supplier criterion passes it.
                result = result.Where(x =>
                    (string.IsNullOrEmpty(GTIN) || x.GTIN.ClearLeadingZeros().Contains(GTIN.ClearLeadingZeros()))
                    && (string.IsNullOrEmpty(externalItemId) || x.ExternalItemID.Contains(externalItemId))
                    && (string.IsNullOrEmpty(itemName) || x.ItemName.ToLower().Contains(itemName.ToLower()))
                    && (string.IsNullOrEmpty(packageLevel) || x.PackagingLevel.ToLower().Contains(packageLevel.ToLower()))
                    && (string.IsNullOrEmpty(supplierName) || x.SupplierName == "N/A" || x.SupplierName.ToLower().Contains(supplierName.ToLower()))).ToList();


                return result;
            }
            else
            {
                return new List<TradeItemResponse>();
            }
        }
    }
}
