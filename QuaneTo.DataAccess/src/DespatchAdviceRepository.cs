/*
 * Keeps a local SQLite copy of despatch advices in step with a remote API and queues status
 * changes to send later. Fetching walks the web repository page by page using the last seen ID. It
 * keeps only advices with a usable SSCC, fills gaps from locally stored purchase orders, then
 * replaces the stored advices with a cleanup followed by an insert. Marking an advice received
 * updates the local row at once and records a transaction, which SendDespatchAdviceTransactions
 * later sends in batches per organisation and status. Both network methods call CheckTokenId first
 * because every web call passes the inherited tokenId.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;
using SQLite;
using System.Diagnostics;
using Galnolio;

namespace QuaneTo.DataAccess
{
    public interface IDespatchAdviceRepository
    {
        Task FetchDespatchAdvice(string organisationId, string appVersion, string warehouse = null);
        void MarkDespatchAdviceAsReceived(int id, string organisationId, DespatchAdviceStatus status);
        List<DespatchAdvice> GetDespatchAdvice(string purchaseOrder = null, string lineNumber = null, string warehouse = null);
        List<IGrouping<string, DespatchAdvice>> GetAll(int organizationId, int? page = null, int? pageSize = null, DespatchAdviceSortType? sortType = null, List<string> keywords = null, PurchaseOrderFilterType? filterType = null, string warehouse = null, OrderStatusTypeEnum? statusType = null);
        Task SendDespatchAdviceTransactions(string appVersion, Action<string> loggerAction);
    }

    public class DespatchAdviceRepository : BaseRepository, IDespatchAdviceRepository
    {
        /// <summary>
        /// Sent as per_page on every fetch, so each request asks for up to 5000 advices and the
        /// loop keeps asking until the server reports no next page.
        /// </summary>
        private const int pageSize = 5000;
        private DespatchAdviceWebRepository webRepository;
        private DespatchAdviceDbRepository dbRepository;
        private PurchaseOrderDbRepository purchaseOrderDbRepository;

        /// <summary>
        /// Both database repositories share the given connection, while the web repository is bound
        /// once to whatever API GetSelectedApi returns at construction.
        /// </summary>
        public DespatchAdviceRepository(SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent)
        {
            var api = GetSelectedApi();
            webRepository = new DespatchAdviceWebRepository(api);
            dbRepository = new DespatchAdviceDbRepository(connection);
            purchaseOrderDbRepository = new PurchaseOrderDbRepository(connection);
        }

        public async Task FetchDespatchAdvice(string organisationId, string appVersion, string warehouse = null)
        {
            await CheckTokenId();
            bool hasNextPage = true;
            // Keyset paging: null on the first request, then the ID of the last advice on the
            // previous page, sent as lastId.
            int? lastId = null;
            var despatchAdvices = new List<DespatchAdvice>();
            while (hasNextPage)
            {
                var response = await webRepository.FetchDespatchAdvice(tokenId, organisationId, appVersion, warehouse, lastId, pageSize);
                // A null response or an empty page ends the loop, just as a page that reports no
                // next page does.
                if (response != null && response.Results != null &&
                    response.Results.Any())
                {
                    // Advices with no SSCC, or with SSCC "0", are dropped before enrichment or
                    // storage sees them.
                    despatchAdvices.AddRange(response.Results.Where(x => !string.IsNullOrEmpty(x.SSCC) && x.SSCC != "0"));
                    var foo = JsonConvert.SerializeObject(despatchAdvices.Select(x => new Tuple<string, DespatchAdvice>(x.PurchaseOrder + "-" + x.TransactionalTradeItem, x)).GroupBy(x => x.Item1).ToList().Where(x => x.Count() > 1).ToList());

                    Debug.WriteLine("SOmtimes will crash here: " + foo);

                    if (response.HasNextPage)
                    {
                        // Only the last advice's ID is carried forward, and the next request
                        // continues after it.
                        lastId = response.Results.LastOrDefault()?.ID;                        
                    }
                    else
                    {
                        // Enrichment runs once, here, over every advice collected from all pages,
                        // and only when a non-empty page reports no next page.
                        hasNextPage = false;
                        var sw = new Stopwatch();
                        sw.Start();
                         
                        // Loaded once for the whole batch, then scanned linearly for each advice,
                        // so the cost grows with advices times purchase orders.
                        var purchaseOrders = purchaseOrderDbRepository.GetPurchaseOrders(warehouse);
                        foreach (var result in despatchAdvices)
                        {
                            // We need to copy the values from the GS1-DataMatrix over to ensure we actually pass this in on receipt of the product.
                            if (string.IsNullOrEmpty(result.GSIN))
                            {
                                // An existing GSIN is kept. Otherwise ShipmentIdentification is
                                // preferred over DespatchAdviceIdentification, and if both are
                                // empty GSIN stays empty.
                                if (!string.IsNullOrEmpty(result.ShipmentIdentification))
                                {
                                    result.GSIN = result.ShipmentIdentification;
                                }
                                else if (!string.IsNullOrEmpty(result.DespatchAdviceIdentification))
                                {
                                    result.GSIN = result.DespatchAdviceIdentification;
                                }
                            }

                            if (purchaseOrders != null && purchaseOrders.Any())
                            {
                                // A match needs all three keys equal: the order number,
                                // PurchaseOrderLineItemNumber against LineNumber, and
                                // TransactionalTradeItem against ExternalTradeItemNo. When several
                                // rows match, the first one in the list is used.
                                var purchaseOrder = purchaseOrders.FirstOrDefault(x => x.Purchaseorder == result.PurchaseOrder && x.LineNumber == result.PurchaseOrderLineItemNumber && x.ExternalTradeItemNo == result.TransactionalTradeItem);
                                if (purchaseOrder != null)
                                {
                                    // Purchase order values only fill fields the advice left
                                    // empty, so values sent by the server are not overwritten.
                                    if (string.IsNullOrEmpty(result.GTIN))
                                    {
                                        result.GTIN = purchaseOrder.GTIN;
                                    }

                                    if (string.IsNullOrEmpty(result.TransactionalTradeItemName))
                                    {
                                        result.TransactionalTradeItemName = purchaseOrder.TradeItemName;
                                    }

                                    if (string.IsNullOrEmpty(result.OrderLineUnit))
                                    {
                                        result.OrderLineUnit = purchaseOrder.OrderLineUnit;
                                    }

                                    // DateTime.MinValue marks a missing estimated delivery date.
                                    // It is replaced only when the purchase order has a delivery
                                    // date; otherwise it stays MinValue.
                                    if (result.EstimatedDeliveryDateTimeAtUltimateConsignee == DateTime.MinValue)
                                    {
                                        if (purchaseOrder.PODeliveryDate != null)
                                        {
                                            result.EstimatedDeliveryDateTimeAtUltimateConsignee = purchaseOrder.PODeliveryDate.Value;
                                        }
                                    }
                                }
                            }
                        }
                        sw.Stop();
                        Debug.WriteLine("Despatch advice import elapsed time: " + sw.Elapsed);
                    }
                    Debug.WriteLine("Despatch advice page added: " + response.CurrentPage);

                }
                else
                {
                    hasNextPage = false;
                }
            }
            // Cleanup runs before Insert and only when something was fetched, so a fetch that
            // returns nothing, or throws earlier, leaves the stored advices as they were.
            if (despatchAdvices.Any())
            {
                dbRepository.Cleanup();
                dbRepository.Insert(despatchAdvices);
            }
        }

        public List<IGrouping<string, DespatchAdvice>> GetAll(int organizationId, int? page = null, int? pageSize = null, DespatchAdviceSortType? sortType = null, List<string> keywords = null, PurchaseOrderFilterType? filterType = null, string warehouse = null, OrderStatusTypeEnum? statusType = null)
        {
            return dbRepository.GetAll(organizationId, page, pageSize, sortType, keywords, filterType, warehouse, statusType);
        }

        public void MarkDespatchAdviceAsReceived(int id, string organisationId, DespatchAdviceStatus status)
        {
            // The local row changes at once; the saved transaction is what
            // SendDespatchAdviceTransactions later sends to the server.
            dbRepository.MarkAsReceived(id, (int)status);
            dbRepository.SaveDespatchAdviceTransaction(id, organisationId, (int)status);
        }

        public List<DespatchAdvice> GetDespatchAdvice(string purchaseOrder = null, string lineNumber = null, string warehouse = null)
        {
            return dbRepository.GetDespatchAdvice(purchaseOrder, lineNumber, warehouse);
        }

        public async Task SendDespatchAdviceTransactions(string appVersion, Action<string> loggerAction)
        {
            await CheckTokenId();

            var despatchAdviceTransactions = dbRepository.GetDespatchAdviceTransaction();
            if (despatchAdviceTransactions != null && despatchAdviceTransactions.Any())
            {
                var despatchAdviceIds = despatchAdviceTransactions?.Select(x => x.DespatchAdviceId.ToString())?.ToList();
                if (despatchAdviceIds != null && despatchAdviceIds.Any())
                {
                    // Logs the advice IDs of every queued transaction, joined with ", ", before
                    // anything is sent.
                    var ids = StringExtensions.ListToString(despatchAdviceIds, ", ");
                    loggerAction?.Invoke("DesAdv Received: " + ids);
                }

                // One remote call is made per organisation and status pair. For example, queued
                // (advice 1, org A, status 2), (2, A, 2) and (3, A, 3) give two calls: [1, 2] with
                // status 2 and [3] with status 3.
                var transactionsByOrg = despatchAdviceTransactions.GroupBy(x => x.OrganisationId).ToList();
                foreach (var transactionByOrg in transactionsByOrg)
                {
                    var transactionsByStatus = transactionByOrg.GroupBy(x => x.Status);
                    foreach (var transactionByStatus in transactionsByStatus)
                    {
                        var despatchAdviceTransactionIds = transactionByStatus.Select(x => x.DespatchAdviceId).ToList();
                        try
                        {

                            var sw = new Stopwatch();
                            sw.Start();
                            await webRepository.MarkAsReceived(tokenId, appVersion,
                                despatchAdviceTransactionIds, transactionByOrg.Key,
                                transactionByStatus.Key);
                            sw.Stop();
                            Debug.WriteLine("MarkAsReceived Remote: " + sw.Elapsed);



                            sw.Restart();
                            // Queued transactions are removed only after the remote call returns.
                            // If the call throws, the catch skips this loop, so that group stays
                            // queued for the next run while the remaining groups still go ahead.
                            foreach (var item in transactionByStatus)
                            {
                                dbRepository.RemoveDespatchAdviceTransaction(item.Id);
                                dbRepository.MarkAsReceived(item.DespatchAdviceId, item.Status);
                            }
                            sw.Stop();
                            Debug.WriteLine("MarkAsReceived Local: " + sw.Elapsed);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
    }
}
