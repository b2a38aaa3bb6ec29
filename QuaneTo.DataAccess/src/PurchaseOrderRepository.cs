/*
 * Keeps purchase order lines in a local SQLite table filled from the server. FetchPurchaseOrders
 * pulls every page through PurchaseOrderWebRepository and hands the collected lines to
 * PurchaseOrderDbRepository, and every other member passes its arguments straight to that db
 * repository. Both inner repositories are made in the constructor: the web one for the API chosen
 * at that moment, and the db one on the same connection given to the base class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for the purchase order lines: fetched from the server, then read and updated in the
    /// local table.
    /// </summary>
    public interface IPurchaseOrderRepository : IBaseRepository
    {
        Task FetchPurchaseOrders(string organisationId, string purchaseOrder, string appVersion, string warehouse = null);
        List<IGrouping<string, PurchaseOrder>> GetAll(string organizationId, int? page = null, int? pageSize = null, PurchaseOrderSortType? sortType = null, List<string> keywords = null, PurchaseOrderFilterType? filterType = null, List<string> ASNList = null, string warehouse = null, string orderType = null, OrderStatusTypeEnum? statusType = null);
        List<PurchaseOrder> GetPurchaseOrders(string purchaseOrder);
        List<PurchaseOrder> GetPurchaseOrders(string purchaseOrder, string warehouse);
        List<PurchaseOrder> GetPurchaseOrders(List<string> purchaseOrders, string warehouse);
        List<string> GetPurchaseOrderTypes();
        bool IsValidPurchaseOrderWithGtin(string purchaseOrder, string gtin);
        void UpdatePurchaseOrder(PurchaseOrder purchaseOrder);
        void UpdatePurchaseOrder(List<PurchaseOrder> purchaseOrders);
    }

    /// <summary>
    /// Combines the web repository for the fetch with the local purchase order table.
    /// </summary>
    public class PurchaseOrderRepository : BaseRepository, IPurchaseOrderRepository
    {
        /// <summary>
        /// Page size sent with every fetch request. GetAll has a parameter with the same name,
        /// which hides this field inside that method.
        /// </summary>
        private const int pageSize = 5000;
        private PurchaseOrderWebRepository webRepository;
        private PurchaseOrderDbRepository dbRepository;

        public PurchaseOrderRepository(SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent)
        {
            // The API is chosen once here, so the web repository keeps using it for the whole life
            // of this instance.
            var api = GetSelectedApi();
            webRepository = new PurchaseOrderWebRepository(api);
            dbRepository = new PurchaseOrderDbRepository(connection);
        }

        /// <summary>
        /// Gathers every page, each after the first from the POID of the previous page's last
        /// line; the local table is replaced only when lines came back, so a failed or empty fetch
        /// keeps the previous data.
        /// </summary>
        public async Task FetchPurchaseOrders(string organisationId, string purchaseOrder, string appVersion, string warehouse = null)
        {
            // Awaited before any page is requested, since every request below passes tokenId.
            await CheckTokenId();
            var hasNextPage = true;
            // Null on the first pass, so the first request carries no lastId parameter.
            long? lastId = null;
            var purchaseOrders = new List<PurchaseOrder>();
            while (hasNextPage)
            {
                var response = await webRepository.FetchPurchaseOrders(tokenId, organisationId, purchaseOrder, appVersion, warehouse, lastId, pageSize);
                // A null response, null Results or an empty page ends the loop, even if an earlier
                // page said more would follow. Example: pages of 5000 and 1200 lines, the second
                // with HasNextPage false, take two requests, the second with lastId set to the
                // POID of the 5000th line, and 6200 lines are kept.
                if (response != null && response.Results != null && response.Results.Any())
                {
                    purchaseOrders.AddRange(response.Results);
                    hasNextPage = response.HasNextPage;
                    lastId = response.Results.Last().POID;
                }
                else
                {
                    hasNextPage = false;
                }
            }

            // All pages are held in memory and written together after the loop. Cleanup has to
            // come before Insert, or the new lines would be added to the old ones.
            if (purchaseOrders.Any())
            {
                dbRepository.Cleanup();
                dbRepository.Insert(purchaseOrders);
            }
        }

        public List<IGrouping<string, PurchaseOrder>> GetAll(string organizationId, int? page = null, int? pageSize = null, PurchaseOrderSortType? sortType = null, List<string> keywords = null, PurchaseOrderFilterType? filterType = null, List<string> ASNList = null, string warehouse = null, string orderType = null, OrderStatusTypeEnum? statusType = null)
        {
            return dbRepository.GetAll(organizationId, page, pageSize, sortType, keywords, filterType, ASNList, warehouse, orderType, statusType);
        }

        public List<PurchaseOrder> GetPurchaseOrders(string purchaseOrder)
        {
            // Passes null as the warehouse, the same as the two-argument overload called with no
            // warehouse.
            return dbRepository.GetPurchaseOrders(purchaseOrder, null);
        }

        public List<PurchaseOrder> GetPurchaseOrders(string purchaseOrder, string warehouse)
        {
            return dbRepository.GetPurchaseOrders(purchaseOrder, warehouse);
        }

        public List<PurchaseOrder> GetPurchaseOrders(List<string> purchaseOrders, string warehouse)
        {
            return dbRepository.GetPurchaseOrders(purchaseOrders, warehouse);
        }

        public List<string> GetPurchaseOrderTypes()
        {
            return dbRepository.GetPurchaseOrderTypes();
        }

        public bool IsValidPurchaseOrderWithGtin(string purchaseOrder, string gtin)
        {
            // Answers from the local table only, through the db repository's
            // IsValidOrganisationWithGtin with the same two arguments.
            return dbRepository.IsValidOrganisationWithGtin(purchaseOrder, gtin);
        }

        public void UpdatePurchaseOrder(PurchaseOrder purchaseOrder)
        {
            dbRepository.Update(purchaseOrder);
        }

        public void UpdatePurchaseOrder(List<PurchaseOrder> purchaseOrders)
        {
            dbRepository.Update(purchaseOrders);
        }
    }
}
