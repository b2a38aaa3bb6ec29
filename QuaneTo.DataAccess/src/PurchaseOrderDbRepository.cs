/*
 * Reads and updates purchase-order lines in a SQLite table, where each row is one line of a
 * purchase order and many rows share one Purchaseorder number. GetAll drives the order list. It
 * picks a page of matching PO numbers in SQL, loads every line of those orders, and marks lines
 * hidden in memory when they fail the keyword or status rules. It then groups the lines by PO and
 * flags lines that have a matching despatch advice. Each public method waits on Constants.DbLock
 * before touching the connection and releases it in a finally block, so callers are serialized
 * through that one handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galnolio.DataAccess;
using SQLite;
using Galnolio;
using System.Diagnostics;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Repository for PurchaseOrder rows; Connection and Update come from the base class that
    /// receives the SQLite connection.
    /// </summary>
    public class PurchaseOrderDbRepository : BaseDbRepository<PurchaseOrder>
    {
        /// <summary>
        /// Passes the connection to the base repository; this class keeps no state of its own.
        /// </summary>
        public PurchaseOrderDbRepository(SQLiteConnection connection) : base(connection)
        {

        }

        /// <summary>
        /// Returns one group per PO number, keyed by Purchaseorder, holding the lines that came
        /// back for that PO. Filters, keywords, sorting and paging narrow the set of PO numbers;
        /// keywords and the Active status then mark individual lines IsHidden rather than removing
        /// them. Groups whose lines are all hidden are dropped. Any argument left null disables its
        /// filter. Page is zero-based and needs pageSize as well.
        /// </summary>
        public List<IGrouping<string, PurchaseOrder>>GetAll(string organizationId, 
                                                            int? page = null, 
                                                            int? pageSize = null, 
                                                            PurchaseOrderSortType? sortType = null, 
                                                            List<string> keywords = null, 
                                                            PurchaseOrderFilterType? filterType = null, 
                                                            List<string> ASNList = null,
                                                            string warehouse = null,
                                                            string orderType = null,
                                                            OrderStatusTypeEnum? statusType = null)
        {
            try
            {
                // The lock is taken before any SQL is built and released in the finally block, so
                // an exception thrown anywhere in the method still frees it.
                Constants.DbLock.WaitOne();

                Stopwatch s = Stopwatch.StartNew();
                s.Start();

                // args collects the values for the ? placeholders in the same order they are
                // appended to dbString. Every later clause that adds a placeholder must add its
                // value at the same point.
                var args = new List<object>();
                // This inner query only selects distinct PO numbers. Filters, ordering and LIMIT
                // therefore apply to whole orders, not to lines.
                string dbString = "SELECT DISTINCT Purchaseorder FROM PurchaseOrder WHERE OrganisationId = ?";
                args.Add(organizationId);

                if (filterType != null)
                {
                    switch (filterType)
                    {
                        case PurchaseOrderFilterType.All:
                            break;
                        case PurchaseOrderFilterType.Today:
                            // The date is written into the SQL as a yyyy-MM-dd literal and
                            // compared with the date part of PODeliveryDate. All has no case body,
                            // so it adds no clause.
                            dbString += $" AND date(PODeliveryDate) == \"{DateTime.Now.ToString("yyyy-MM-dd")}\"";
                            break;
                    }
                }

                if (!string.IsNullOrEmpty(warehouse))
                {
                    // Lines with no warehouse set are kept along with the requested one, so orders
                    // without a warehouse appear in every warehouse.
                    dbString += " AND (Warehouse = ? OR Warehouse IS NULL OR Warehouse = '')";
                    args.Add(warehouse);
                }

                // OrderType must match exactly; null or empty skips the clause.
                if (!string.IsNullOrEmpty(orderType))
                {
                    dbString += " AND OrderType = ?";
                    args.Add(orderType);
                }

                // Both the Active status clause and the keyword clauses sit inside this one check.
                // Other status values add no SQL here.
                if((statusType != null && statusType == OrderStatusTypeEnum.Active) || (keywords != null && keywords.Any()))
                {
                    // Handle the OrderStatus
                    if(statusType != null && statusType == OrderStatusTypeEnum.Active)
                    {
                        // These are the status strings the Active filter treats as still open,
                        // including a null or empty OrderStatus. The same set is checked in memory
                        // further down.
                        dbString += $" AND (OrderStatus IS NULL OR OrderStatus == '' OR OrderStatus == 'RECIEPT IN PROGRESS' OR OrderStatus == 'OPEN ORDER')";                                  
                    }

                    // Make the db search based on keywords
                    if (keywords != null && keywords.Any())
                    {
                        // Keywords starting with "!" are exclusions. Replace strips every "!"
                        // character, so "!123" becomes the value 123 that is compared with POID
                        // below.
                        var filterOutKeywords = keywords.Where(x => x.StartsWith("!")).Select(x => x.Replace("!", string.Empty)).ToList();

                        // All keywords without a leading "!" are inclusions, and each one becomes
                        // its own AND clause.
                        var filterInKeywords = keywords.Where(x => !x.StartsWith("!")).ToList();
                        if (filterInKeywords != null && filterInKeywords.Any())
                        {
                            // A numeric keyword is re-rendered through Int64 to drop leading
                            // zeros. For example, "000456" becomes "456", so it can match inside
                            // GTIN and SSCC values that carry different zero padding. Non-numeric
                            // keywords pass through unchanged.
                            List<string> numerics = new List<string>();
                            for (int i = 0; i < filterInKeywords.Count; i++)
                            {
                                if (Int64.TryParse(filterInKeywords[i], out var parsed))
                                {
                                    numerics.Add(parsed.ToString());
                                }
                                else
                                {
                                    numerics.Add(filterInKeywords[i]);
                                }
                            }

                            for (int i = 0; i < filterInKeywords.Count; i++)
                            {
                                // A row passes when any one of these ten columns matches the
                                // keyword. With several keywords, the row must match every one of
                                // them.
                                dbString += " AND (Purchaseorder LIKE ? OR OrderReference LIKE ? OR GTIN LIKE ? OR SSCC LIKE ? OR ExternalTradeItemNo LIKE ? OR ContainerNo LIKE ? OR GSIN LIKE ? OR GlobalShipment LIKE ? OR TradeItemName LIKE ? OR Supplier LIKE ?)";
                                // The ten values follow the ten placeholders in order. GTIN and
                                // SSCC use the normalized numeric form with wildcards on both
                                // sides, and TradeItemName is matched anywhere in the text. The
                                // other columns use prefix matches, so "PO1" matches "PO123" but
                                // not "XPO1".
                                args.AddRange(new object[]
                                {
                                    $"{filterInKeywords[i]}%",
                                    $"{filterInKeywords[i]}%",
                                    $"%{numerics[i]}%",
                                    $"%{numerics[i]}%",
                                    $"{filterInKeywords[i]}%",
                                    $"{filterInKeywords[i]}%",
                                    $"{filterInKeywords[i]}%",
                                    $"{filterInKeywords[i]}%",
                                    $"%{filterInKeywords[i]}%",
                                    $"{filterInKeywords[i]}%"
                                });
                            }
                        }

                        if (filterOutKeywords != null && filterOutKeywords.Any())
                        {
                            for (int i = 0; i < filterOutKeywords.Count; i++)
                            {
                                // Each exclusion adds a clause that drops rows whose POID equals
                                // the given value.
                                dbString += " AND (POID IS NOT ?)";
                                args.Add(filterOutKeywords[i]);
                            }
                        }
                    }
                }
                // Make the sort type string
                if (sortType != null)
                {
                    // This ORDER BY decides which PO numbers fall into the requested page. Without
                    // a sort type, the page is taken in whatever order SQLite returns the rows.
                    switch (sortType)
                    {
                        case PurchaseOrderSortType.PoNumberAsc:
                            dbString += $" ORDER BY Purchaseorder ASC";
                            break;
                        case PurchaseOrderSortType.PoNumberDesc:
                            dbString += $" ORDER BY Purchaseorder DESC";
                            break;
                        case PurchaseOrderSortType.DeliveryDateAsc:
                            dbString += $" ORDER BY PODeliveryDate ASC";
                            break;
                        case PurchaseOrderSortType.DeliveryDateDesc:
                            dbString += $" ORDER BY PODeliveryDate DESC";
                            break;
                        case PurchaseOrderSortType.ContainerNoAsc:
                            dbString += $" ORDER BY ContainerNo ASC";
                            break;
                        case PurchaseOrderSortType.ContainerNoDesc:
                            dbString += $" ORDER BY ContainerNo DESC";
                            break;
                    }
                }

                // Handle pagination here
                if (pageSize != null && page != null)
                {
                    // Paging counts PO numbers, not lines. For example, pageSize 20 and page 2
                    // give LIMIT 20 OFFSET 40, which selects the 41st to 60th matching PO.
                    dbString += $" LIMIT {pageSize.Value} OFFSET {page.Value * pageSize.Value}";
                }
                // We use different db (string) queries as this query become too slow and we have to handle pagination and flat order lines. 
                var actualDbString = $"SELECT * FROM PurchaseOrder WHERE Purchaseorder IN ({dbString})";
                // The outer query returns every line whose Purchaseorder is in the inner list,
                // with no repeat of the organisation, warehouse, type or keyword filters.
                // Line-level filtering is therefore done in memory below. This ORDER BY sets the
                // line order before the in-memory sort.
                if (sortType != null)
                {
                    switch (sortType)
                    {
                        case PurchaseOrderSortType.PoNumberAsc:
                            actualDbString += $" ORDER BY Purchaseorder ASC";
                            break;
                        case PurchaseOrderSortType.PoNumberDesc:
                            actualDbString += $" ORDER BY Purchaseorder DESC";
                            break;
                        case PurchaseOrderSortType.DeliveryDateAsc:
                            actualDbString += $" ORDER BY PODeliveryDate ASC";
                            break;
                        case PurchaseOrderSortType.DeliveryDateDesc:
                            actualDbString += $" ORDER BY PODeliveryDate DESC";
                            break;
                        case PurchaseOrderSortType.ContainerNoAsc:
                            actualDbString += $" ORDER BY ContainerNo ASC";
                            break;
                        case PurchaseOrderSortType.ContainerNoDesc:
                            actualDbString += $" ORDER BY ContainerNo DESC";
                            break;
                    }
                }

                // All ? values belong to the inner query, which is the only part of actualDbString
                // with placeholders, so args can be passed unchanged.
                var orders = Connection.Query<PurchaseOrder>(actualDbString, args.ToArray());

                s.Stop();
                var time1 = s.ElapsedMilliseconds;
                s.Restart();

                // Fetch Despatch Advice info
                var poListForDesAdv = orders.Select(x=>x.Purchaseorder).Distinct().ToList();
                GetTypesString(poListForDesAdv);
                // Loads every despatch advice whose PurchaseOrder is one of the returned PO
                // numbers; they are matched to lines further down.
                var despatchAdvices = Connection.Table<DespatchAdvice>().Where(x => poListForDesAdv.Contains(x.PurchaseOrder)).ToList();

                s.Stop();
                var time2 = s.ElapsedMilliseconds;
                s.Restart();

                // Handle the keywords
                if(keywords != null && keywords.Any())
                {
                    // This repeats the numeric normalization done for the SQL so the in-memory
                    // GTIN and SSCC checks compare the same forms.
                    var numericKeywords = new List<string>();

                    // These keywords still carry their "!" and are dropped from a local copy of the
                    // keywords list, so the list the caller passed in is left as it was.
                    var filterOutKeywords = keywords.Where(x => x.StartsWith("!")).ToList();
                    if (filterOutKeywords != null && filterOutKeywords.Any())
                        keywords = keywords.Where(x => !filterOutKeywords.Contains(x)).ToList();

                    // From here on, keywords holds only the inclusion keywords, in their original
                    // order. That order matters because the result lists are read by keyword
                    // position.
                    for (int i = 0; i < keywords.Count; i++)
                    {
                        if (Int64.TryParse(keywords[i], out var parsed))
                        {
                            numericKeywords.Add(parsed.ToString());
                        }
                        else
                        {
                            numericKeywords.Add(keywords[i]);
                        }
                    }

                    // The SQL matched keywords against PO numbers, but the outer query brings back
                    // every line of those POs. Each line is tested again here and marked hidden
                    // when it does not match.
                    foreach (var resultItem in orders)
                    {
                        var poResult = new List<string>();
                        var refResult = new List<string>();
                        var supplierItemResult = new List<string>();
                        var gtinResult = new List<string>();
                        var cntResult = new List<string>();
                        var gsinResult = new List<string>();
                        var globalShipResult = new List<string>();
                        var ssccResult = new List<string>();
                        var productResult = new List<string>();
                        var supplierResult = new List<string>();
                        
                        // match PO* reference
                        StringExtensions.ListStartsWith(keywords, resultItem.Purchaseorder, out poResult);
                        // match order reference
                        StringExtensions.ListStartsWith(keywords, resultItem.OrderReference, out refResult);
                        // match supplier item number
                        if(resultItem.ExternalTradeItemNo != null)
                            StringExtensions.ListStartsWith(keywords, resultItem.ExternalTradeItemNo, out supplierItemResult);
                        // match GTIN
                        var gtin = resultItem.GTIN;
                        // Numeric GTINs are normalized the same way as the keywords. For example,
                        // "0012345" becomes "12345" before the contains check, so a search for
                        // "12345" matches.
                        if (resultItem.GTIN != null && Int64.TryParse(resultItem.GTIN, out var parsedGtin))
                        {
                            gtin = parsedGtin.ToString();
                        }

                        if(resultItem.GTIN != null)
                            StringExtensions.ListContains(numericKeywords, gtin, out gtinResult);
                        // match Container/CNT
                        if (resultItem.ContainerNo != null)
                            StringExtensions.ListStartsWith(keywords, resultItem.ContainerNo, out cntResult);
                        // match GSIN
                        if (resultItem.GSIN != null)
                            StringExtensions.ListStartsWith(keywords, resultItem.GSIN, out gsinResult);
                        // match global shipment
                        if (resultItem.GlobalShipment != null)
                            StringExtensions.ListStartsWith(keywords, resultItem.GlobalShipment, out globalShipResult);
                        // match SSCC
                        var sscc = resultItem.SSCC;
                        // SSCC gets the same leading-zero normalization as GTIN before being
                        // matched against numericKeywords.
                        if (resultItem.SSCC != null && Int64.TryParse(resultItem.SSCC, out var parsedSscc))
                        {
                            sscc = parsedSscc.ToString();
                        }
                        if (resultItem.SSCC != null)
                            StringExtensions.ListContains(numericKeywords, sscc, out ssccResult);
                        // match product
                        if(resultItem.TradeItemName != null)
                            StringExtensions.ListContains(keywords, resultItem.TradeItemName, out productResult);
                        // match supplier
                        if (resultItem.Supplier != null)
                            StringExtensions.ListStartsWith(keywords, resultItem.Supplier, out supplierResult);

                        // A line is hidden as soon as one keyword matches none of its fields. For
                        // example, with keywords "PO1" and "ACME", a line for PO123 from another
                        // supplier fails the second keyword and is hidden.
                        var hidden = false;
                        for (int i = 0; i < keywords.Count; i++)
                        {
                            // Each result list is read at position i. An empty entry there, or a
                            // list with fewer entries than there are keywords (such as a list for
                            // a field that was null and never filled), counts as no match for that
                            // field.
                            if ((poResult.Count >= keywords.Count? string.IsNullOrEmpty(poResult[i]) : true) &&
                                (refResult.Count >= keywords.Count ? string.IsNullOrEmpty(refResult[i]) : true) &&
                                (supplierItemResult.Count >= keywords.Count ? string.IsNullOrEmpty(supplierItemResult[i]) : true) &&
                                (gtinResult.Count >= keywords.Count ? string.IsNullOrEmpty(gtinResult[i]) : true) &&
                                (cntResult.Count >= keywords.Count ? string.IsNullOrEmpty(cntResult[i]) : true) &&
                                (gsinResult.Count >= keywords.Count ? string.IsNullOrEmpty(gsinResult[i]) : true) &&
                                (globalShipResult.Count >= keywords.Count ? string.IsNullOrEmpty(globalShipResult[i]) : true) &&
                                (ssccResult.Count >= keywords.Count ? string.IsNullOrEmpty(ssccResult[i]) : true) &&
                                (productResult.Count >= keywords.Count ? string.IsNullOrEmpty(productResult[i]) : true) &&
                                (supplierResult.Count >= keywords.Count ? string.IsNullOrEmpty(supplierResult[i]) : true))
                            {
                                hidden = true;
                                break;
                            }
                        }

                        // Exclusion keywords here still carry their "!" prefix, so a line is also
                        // hidden when "!" plus its POID equals one of them.
                        resultItem.IsHidden = hidden || filterOutKeywords.Any(x => $"!{resultItem.POID}" == x);
                    }
                }

                // Lines are sorted by SubLineNumber first and then by LineNumber. Because LINQ
                // OrderBy is stable, the result is ordered by line number, with sub-lines in order
                // within each line. Values that are not integers sort as 0.
                var itemsForOrdering = orders.ToList();
                var resultItems = itemsForOrdering.OrderBy(x => ToInt(x.SubLineNumber)).OrderBy(x => ToInt(x.LineNumber)).ToList();
                orders = resultItems;
                // GroupBy keeps keys in the order each PO first appears in the sorted lines. That
                // is the order of the returned groups.
                List<IGrouping<string, PurchaseOrder>> orderedByPO = resultItems.GroupBy(x => x.Purchaseorder).ToList();
                // Hide the pos that all of their items are hidden
                orderedByPO = orderedByPO.Where(x => x.Any(y => y.IsHidden == false)).ToList();

                // Filter based on the status type
                if (statusType != null && statusType == OrderStatusTypeEnum.Active)
                {
                    // For the Active filter, a PO whose lines all have a status outside the open
                    // set gets every line hidden. The same Where as above then removes it.
                    foreach (var groupedOrder in orderedByPO)
                    {
                        if(!groupedOrder.Any(x=> (string.IsNullOrEmpty(x.OrderStatus) || x.OrderStatus == "RECIEPT IN PROGRESS" || x.OrderStatus == "OPEN ORDER")))
                        {
                            foreach(var itemInTheOrder in groupedOrder)
                            {
                                itemInTheOrder.IsHidden = true;
                            }
                        }
                    }

                    // Check again to see if there is any po with all hidden orders. So we can filter them.
                    orderedByPO = orderedByPO.Where(x => x.Any(y => y.IsHidden == false)).ToList();
                }


                s.Stop();
                var time3 = s.ElapsedMilliseconds;
                s.Restart();

                s.Stop();
                var time4 = s.ElapsedMilliseconds;

                // A line's HasDespatchAdvices is only ever set to true here; lines with no match
                // keep whatever value they already had.
                if (despatchAdvices != null && orderedByPO.Any())
                {
                    foreach(var group in orderedByPO)
                    {
                        foreach (var groupedByPoItem in group)
                        {
                            // A despatch advice matches a line when both the PO number and
                            // TransactionalTradeItem equal the line's Purchaseorder and
                            // ExternalTradeItemNo.
                            var hasDa = despatchAdvices.Any(x => x.PurchaseOrder == groupedByPoItem.Purchaseorder && x.TransactionalTradeItem == groupedByPoItem.ExternalTradeItemNo);
                            if (hasDa)
                            {
                                groupedByPoItem.HasDespatchAdvices = hasDa;
                            }

                        }
                    }
                }

                // Filter based on the AsnList
                if (ASNList != null && ASNList.Any())
                {
                    // The ASN filter keeps only groups whose PO number is in the list. It runs
                    // after paging, so a page can hold fewer groups than pageSize.
                    orderedByPO = orderedByPO.Where(x => ASNList.Contains(x.Key)).ToList();
                }

                return orderedByPO;
            }
            finally
            {
                // Released on every exit path, including the return and any exception.
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// True when at least one line with this exact PO number exists in any organisation or
        /// warehouse.
        /// </summary>
        public bool IsValidPurchaseOrder(string purchaseOrder)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var dbString = "SELECT * FROM PurchaseOrder WHERE Purchaseorder = ?";
                var orders = Connection.Query<PurchaseOrder>(dbString, purchaseOrder);

                if (orders != null && orders.Any())
                {
                    return true;
                }

                return false;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// True when any purchase-order line belongs to the given organisation id.
        /// </summary>
        public bool IsValidOrganisation(string organisationId)
        {
            try
            {
                Constants.DbLock.WaitOne();

                return Connection.Table<PurchaseOrder>().Any(x => x.OrganisationId == organisationId);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// True when the PO has a line whose GTIN equals the given one as a number, so stored and
        /// given values that differ only in leading zeros still match. Despite the name, it does
        /// not check the organisation.
        /// </summary>
        public bool IsValidOrganisationWithGtin(string purchaseOrder, string gtin)
        {
            try
            {
                Constants.DbLock.WaitOne();

                // Convert.ToInt64 throws for text that is not a whole number and returns 0 for
                // null. The lock is still released by the finally block.
                var gtin64 = Convert.ToInt64(gtin);
                // CAST turns the stored GTIN text into an integer, so "00123" and 123 compare
                // equal. The number is written into the SQL as digits, and only the PO number is a
                // placeholder.
                var dbString = $"SELECT * FROM PurchaseOrder WHERE Purchaseorder = ? AND CAST(GTIN as INTEGER) = {gtin64}";
                var orders = Connection.Query<PurchaseOrder>(dbString, purchaseOrder);

                if (orders != null && orders.Any())
                {
                    return true;
                }

                return false;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Returns the first line found for the PO, or null when none exists. With a warehouse,
        /// lines that have no warehouse also qualify.
        /// </summary>
        public PurchaseOrder GetPurchaseOrder(string purchaseOrder, string warehouse = null)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var args = new List<object> { purchaseOrder };
                var dbString = "SELECT * FROM PurchaseOrder WHERE Purchaseorder = ?";

                if (!string.IsNullOrEmpty(warehouse))
                {
                    dbString += " AND (Warehouse = ? OR Warehouse IS NULL OR Warehouse = '')";
                    args.Add(warehouse);
                }

                var orders = Connection.Query<PurchaseOrder>(dbString, args.ToArray());

                if (orders != null && orders.Any())
                {
                    // The query has no ORDER BY, so which line counts as first is whatever order
                    // SQLite returns.
                    return orders.FirstOrDefault();
                }

                return null;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Returns every line, or only lines of one warehouse. It returns null, not an empty list,
        /// when nothing is found.
        /// </summary>
        public List<PurchaseOrder> GetPurchaseOrders(string warehouse = null)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var args = new List<object>();
                var dbString = "SELECT * FROM PurchaseOrder";

                if (!string.IsNullOrEmpty(warehouse))
                {
                    // Unlike the other warehouse filters in this class, this one is an exact
                    // match, so lines with a null or empty Warehouse are left out.
                    dbString += " WHERE Warehouse = ?";
                    args.Add(warehouse);
                }

                var orders = Connection.Query<PurchaseOrder>(dbString, args.ToArray());

                if (orders != null && orders.Any())
                {
                    return orders;
                }

                return null;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Returns all lines of one PO, optionally limited to a warehouse or to lines with no
        /// warehouse. It returns null when there are none.
        /// </summary>
        public List<PurchaseOrder> GetPurchaseOrders(string purchaseOrder, string warehouse = null)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var args = new List<object> { purchaseOrder };
                var dbString = "SELECT * FROM PurchaseOrder WHERE Purchaseorder = ?";

                if (!string.IsNullOrEmpty(warehouse))
                {
                    dbString += " AND (Warehouse = ? OR Warehouse IS NULL OR Warehouse = '')";
                    args.Add(warehouse);
                }

                var orders = Connection.Query<PurchaseOrder>(dbString, args.ToArray());

                if (orders != null && orders.Any())
                {
                    return orders;
                }

                return null;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Returns all lines of the listed POs. A null or empty list returns null without running
        /// any query.
        /// </summary>
        public List<PurchaseOrder> GetPurchaseOrders(List<string> purchaseOrders, string warehouse = null)
        {
            try
            {
                Constants.DbLock.WaitOne();
                if (purchaseOrders != null && purchaseOrders.Any())
                {
                    // Builds one placeholder per PO number. For example, three numbers give
                    // "(?,?,?)", and args receives the numbers in the same order.
                    var str = $"({string.Join(",", purchaseOrders.Select(x => "?"))})";
                    var args = new List<object>(purchaseOrders);
                    var dbString = $"SELECT * FROM PurchaseOrder WHERE Purchaseorder IN {str}";

                    if (!string.IsNullOrEmpty(warehouse))
                    {
                        dbString += " AND (Warehouse = ? OR Warehouse IS NULL OR Warehouse = '')";
                        // The warehouse value goes after the PO numbers because its placeholder
                        // comes after the IN list.
                        args.Add(warehouse);
                    }

                    var orders = Connection.Query<PurchaseOrder>(dbString, args.ToArray());

                    if (orders != null && orders.Any())
                    {
                        return orders;
                    }

                }
                // Reached both for an empty input list and for a query that finds no rows.
                return null;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Collects the distinct non-empty container numbers across the PO's lines. It returns null
        /// when the PO has none.
        /// </summary>
        public List<string> GetContainerNumbers(string purchaseOrder)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var dbString = "SELECT * FROM PurchaseOrder WHERE Purchaseorder = ?";
                var orders = Connection.Query<PurchaseOrder>(dbString, purchaseOrder);

                var orderList = orders?.ToList();
                if (orderList != null)
                {
                    if (orderList.Any(x => !string.IsNullOrEmpty(x.ContainerNo)))
                    {
                        return orderList.Where(x => !string.IsNullOrEmpty(x.ContainerNo)).Select(x => x.ContainerNo).Distinct().ToList();
                    }
                }
                return null;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public List<string> GetPurchaseOrderTypes()
        {
            try
            {
                Constants.DbLock.WaitOne();

                // Only the OrderType column is read, so the other properties of the returned
                // PurchaseOrder objects keep their defaults.
                var dbString = "SELECT OrderType FROM PurchaseOrder";
                var orders = Connection.Query<PurchaseOrder>(dbString);

                var orderList = orders?.ToList();
                if (orderList != null)
                {
                    if (orderList.Any(x => !string.IsNullOrEmpty(x.OrderType)))
                    {
                        // Once any non-empty type exists, the distinct list is returned, and it
                        // may also contain one null or empty entry.
                        return orderList.Select(x => x.OrderType).Distinct().ToList();
                    }
                }

                // An empty list, never null, is returned when no line has a type.
                return new List<string>();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Closes out every open line of a PO. Lines already Cancelled, Received or Rejected are
        /// left alone.
        /// </summary>
        public void SetOrderAsCancelled(string purchaseOrder)
        {
            try
            {
                Constants.DbLock.WaitOne();


                var existingPO = Connection.Table<PurchaseOrder>().Where(x => x.Purchaseorder == purchaseOrder).ToList();

                if (existingPO != null && existingPO.Any())
                {
                    // Only lines not yet in a final state are changed and written back.
                    var validForUpdate = existingPO.Where(x => x.OrderStatesEnum != OrderStatusEnum.Cancelled &&
                                                        x.OrderStatesEnum != OrderStatusEnum.Received &&
                                                        x.OrderStatesEnum != OrderStatusEnum.Rejected).ToList();

                    if (validForUpdate != null && validForUpdate.Any())
                    {
                        foreach (var item in validForUpdate)
                        {

                            // A line that has started receiving, or has a positive QTYReceived, is
                            // marked Received instead of Cancelled. For example, a line with
                            // QTYReceived 3 becomes Received, while one with null or 0 received
                            // and no receipt in progress becomes Cancelled.
                            if (item.OrderStatesEnum == OrderStatusEnum.ReceiptInProgress || (item.QTYReceived != null && item.QTYReceived.Value > 0))
                            {
                                item.OrderStatesEnum = OrderStatusEnum.Received;
                            }
                            else
                            {
                                item.OrderStatesEnum = OrderStatusEnum.Cancelled;
                            }
                        }

                        // Writes the changed lines back through the base repository while the lock
                        // is still held.
                        Update(validForUpdate);
                    }
                }
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Builds a quoted SQL list from the values. For example, ["a","b"] gives "('a','b')". An
        /// empty list gives ")", because Remove drops the "(" itself.
        /// </summary>
        private string GetTypesString(List<string> typesList)
        {
            string ret = "(";

            foreach (var el in typesList)
            {
                ret += "'" + el + "',";
            }

            // Removes the trailing comma left after the last value.
            ret = ret.Remove(ret.Length - 1, 1);
            ret += ")";

            return ret;
        }

        /// <summary>
        /// Converts line numbers for sorting. Null, empty or non-numeric text yields 0.
        /// </summary>
        private int ToInt(string input)
        {
            try
            {
                var ret = 0;
                if (!string.IsNullOrEmpty(input))
                {
                    // TryParse sets ret to 0 when the text is not an int, so a failed parse also
                    // yields 0.
                    Int32.TryParse(input, out ret);
                }

                return ret;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Builds an unquoted numeric SQL list. For example, [1,2] gives "(1,2)", and an empty list
        /// gives ")".
        /// </summary>
        private string GetTypesLongs(List<long> typesList)
        {
            string ret = "(";

            foreach (var el in typesList)
            {
                ret += el.ToString() + ",";
            }

            ret = ret.Remove(ret.Length - 1, 1);
            ret += ")";

            return ret;
        }
    }
}
