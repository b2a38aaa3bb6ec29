
/*
 * Reads and writes despatch advice rows and pending despatch advice transaction rows in a local
 * SQLite database. Every public method waits on the shared Constants.DbLock before using
 * Connection and releases it in a finally block, so an exception still frees the lock. GetAll
 * first builds a subquery that selects matching identifications with filters, sort and paging. It
 * then loads all rows for those identifications, and in memory it marks rows hidden by keyword and
 * status before grouping them. The transaction methods queue status changes: Save inserts a row,
 * Get reads them all and Remove deletes one by Id.
 */
using Galnolio.DataAccess;

using SQLite;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace QuaneTo.DataAccess
{
    public class DespatchAdviceDbRepository : BaseDbRepository<DespatchAdvice>
    {
        public DespatchAdviceDbRepository(SQLiteConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// Returns rows grouped by DespatchAdviceIdentification, omitting groups whose rows are all
        /// hidden. Each optional argument left null adds no condition. Paging counts
        /// identifications, not rows: page 2 with pageSize 20 skips the first 40 identifications
        /// and returns up to 20 groups, each with all its rows.
        /// </summary>
        public List<IGrouping<string, DespatchAdvice>> GetAll(int organizationId, int? page = null, int? pageSize = null, DespatchAdviceSortType? sortType = null, List<string> keywords = null, PurchaseOrderFilterType? filterType = null, string warehouse = null, OrderStatusTypeEnum? statusType = null)
        {
            try
            {
                Constants.DbLock.WaitOne();
                var sw = Stopwatch.StartNew();
                sw.Start();

                // organizationId is an int, so it is formatted straight into the SQL; the other
                // values below go in as ? parameters, in the same order as args.
                var requestQuery = string.Format("SELECT DISTINCT DespatchAdviceIdentification FROM DespatchAdvice WHERE Organisation = {0}", organizationId);
                var args = new List<object>();

                if (filterType != null)
                {
                    // Only Today adds a condition. It compares the date part of the estimated
                    // delivery column with the local date as yyyy-MM-dd text. All and any other
                    // filter value add nothing.
                    if (filterType != PurchaseOrderFilterType.All)
                    {
                        if (filterType == PurchaseOrderFilterType.Today)
                        {
                            requestQuery += " AND date(EstimatedDeliveryDateTimeAtUltimateConsignee) == \"" + DateTime.Now.ToString("yyyy-MM-dd") + "\"";
                        }
                    }
                }

                if (!string.IsNullOrEmpty(warehouse))
                {
                    requestQuery += " AND InventoryLocation == ?";
                    args.Add(warehouse);
                }

                if ((statusType != null && statusType == OrderStatusTypeEnum.Delivered) || (keywords != null && keywords.Any()))
                {
                    if (statusType != null && statusType == OrderStatusTypeEnum.Delivered)
                    {
                        // The Delivered status narrows the subquery to rows whose Status is NULL
                        // or 0.
                        requestQuery += " AND (Status IS NULL OR Status = 0)";
                    }

                    if (keywords != null && keywords.Any())
                    {
                        // Keywords starting with "!" become exclusion terms. Replace strips every
                        // "!" in them, so "!57" becomes "57".
                        var filterOutKeywords = keywords.Where(x => x.StartsWith("!")).Select(x => x.Replace("!", string.Empty)).ToList();

                        var keywordsParam = keywords.Where(x => !x.StartsWith("!")).ToList();

                        if (keywordsParam != null && keywordsParam.Any())
                        {
                            List<string> convertedKeywordsParam = new List<string>();

                            for (int i = 0; i < keywordsParam.Count; i++)
                            {
                                // Numeric keywords are reparsed to drop leading zeros, so "00123"
                                // becomes "123". This form is used only for the GTIN and SSCC
                                // patterns below.
                                if (long.TryParse(keywordsParam[i], out var k))
                                {
                                    convertedKeywordsParam.Add(k.ToString());
                                }
                                else
                                {
                                    convertedKeywordsParam.Add(keywordsParam[i]);
                                }
                            }

                            // Each plain keyword adds its own AND group, so a selected row must
                            // match every keyword in at least one column. Most columns use a
                            // prefix pattern ("ab%"), while the name, GTIN and SSCC use a contains
                            // pattern ("%ab%"). Each group adds eight args in the same order as
                            // its eight placeholders.
                            for (int i = 0; i < keywordsParam.Count; i++)
                            {
                                requestQuery += " AND (PurchaseOrder LIKE ?"
                                                + " OR TransactionalTradeItem LIKE ?"
                                                + " OR GTIN LIKE ?"
                                                + " OR SSCC LIKE ?"
                                                + " OR GSIN LIKE ?"
                                                + " OR TransactionalTradeItemName LIKE ?"
                                                + " OR Sender LIKE ?"
                                                + " OR DespatchAdviceIdentification LIKE ?)";
                                args.AddRange(new object[]
                                {
                                    keywordsParam[i] + "%",
                                    keywordsParam[i] + "%",
                                    "%" + convertedKeywordsParam[i] + "%",
                                    "%" + convertedKeywordsParam[i] + "%",
                                    keywordsParam[i] + "%",
                                    "%" + keywordsParam[i] + "%",
                                    keywordsParam[i] + "%",
                                    keywordsParam[i] + "%"
                                });
                            }
                        }

                        if (filterOutKeywords != null && filterOutKeywords.Any())
                        {
                            for (int i = 0; i < filterOutKeywords.Count; i++)
                            {
                                // Each exclusion term is compared against the row ID; with "!57",
                                // rows whose ID is 57 are left out of the subquery.
                                requestQuery += " AND (ID IS NOT ?)";
                                args.Add(filterOutKeywords[i]);
                            }
                        }
                    }
                }

                // Sorting inside the subquery decides which identifications LIMIT/OFFSET picks.
                // The outer query repeats the sort because IN does not carry the subquery's order.
                if (sortType != null)
                {
                    if (sortType == DespatchAdviceSortType.DesAdvAsc)
                    {
                        requestQuery += " ORDER BY DespatchAdviceIdentification ASC";
                    }
                    else if (sortType == DespatchAdviceSortType.DesAdvDesc)
                    {
                        requestQuery += " ORDER BY DespatchAdviceIdentification DESC";
                    }
                    else if (sortType == DespatchAdviceSortType.DeliveryDateAsc)
                    {
                        requestQuery += " ORDER BY ActualShipDateTime ASC";
                    }
                    else if (sortType == DespatchAdviceSortType.DeliveryDateDesc)
                    {
                        requestQuery += " ORDER BY ActualShipDateTime DESC";
                    }
                }

                if (pageSize != null && page != null)
                {
                    // page is zero-based: page 0 gives OFFSET 0. Paging applies only when both
                    // page and pageSize are set.
                    requestQuery += string.Format(" LIMIT {0} OFFSET {1}", pageSize.Value, page.Value * pageSize.Value);
                }

                // The outer query loads every row of each selected identification without the
                // subquery's other conditions. A group can therefore hold rows that did not match
                // the filters themselves, which is why the in-memory checks below run.
                var query = "SELECT * FROM DespatchAdvice WHERE DespatchAdviceIdentification IN (" + requestQuery + ")";

                if (sortType != null)
                {
                    if (sortType == DespatchAdviceSortType.DesAdvAsc)
                    {
                        query += " ORDER BY DespatchAdviceIdentification ASC";
                    }
                    else if (sortType == DespatchAdviceSortType.DesAdvDesc)
                    {
                        query += " ORDER BY DespatchAdviceIdentification DESC";
                    }
                    else if (sortType == DespatchAdviceSortType.DeliveryDateAsc)
                    {
                        query += " ORDER BY ActualShipDateTime ASC";
                    }
                    else if (sortType == DespatchAdviceSortType.DeliveryDateDesc)
                    {
                        query += " ORDER BY ActualShipDateTime DESC";
                    }
                }

                var result = Connection.Query<DespatchAdvice>(query, args.ToArray());

                sw.Stop();
                var ms0 = sw.ElapsedMilliseconds;
                sw.Restart();

                if (keywords != null && keywords.Any())
                {
                    var convertedKeywords = new List<string>();

                    // Unlike the list in the subquery step, these terms keep their "!" because the
                    // check at the end of the loop compares them with "!" plus the row ID.
                    var filterOutKeywords = keywords.Where(x => x.StartsWith("!")).ToList();

                    if (filterOutKeywords != null && filterOutKeywords.Any())
                    {
                        // This drops the "!" keywords from a local copy, so the list passed in
                        // is left as it was.
                        keywords = keywords.Where(x => !filterOutKeywords.Contains(x)).ToList();
                    }

                    for (int i = 0; i < keywords.Count; i++)
                    {
                        if (long.TryParse(keywords[i], out var k))
                        {
                            convertedKeywords.Add(k.ToString());
                        }
                        else
                        {
                            convertedKeywords.Add(keywords[i]);
                        }
                    }

                    foreach (var resultItem in result)
                    {
                        var purchaseOrderResult = new List<string>();
                        var transactionalTradeItemResult = new List<string>();
                        var gtinResult = new List<string>();
                        var gsinResult = new List<string>();
                        var sccsResult = new List<string>();
                        var transactionalTradeItemNameResult = new List<string>();
                        var senderResult = new List<string>();
                        var despatchAdviceIdentificationResult = new List<string>();

                        // Each out list is read below by keyword index. A list shorter than
                        // keywords, or an empty entry at index i, counts as no match for keyword i
                        // in that field.
                        keywords.ListStartsWith(resultItem.PurchaseOrder, out purchaseOrderResult);

                        if (resultItem.TransactionalTradeItem != null)
                        {
                            keywords.ListStartsWith(resultItem.TransactionalTradeItem, out transactionalTradeItemResult);
                        }

                        var resultGTIN = resultItem.GTIN;

                        // The row's GTIN gets the same leading-zero removal as the keywords, so a
                        // stored "000123" can line up with the keyword "123".
                        if (resultItem.GTIN != null && long.TryParse(resultItem.GTIN, out var rK))
                        {
                            resultGTIN = rK.ToString();
                        }

                        if (resultItem.GTIN != null)
                        {
                            convertedKeywords.ListContains(resultGTIN, out gtinResult);
                        }

                        if (resultItem.GSIN != null)
                        {
                            keywords.ListStartsWith(resultItem.GSIN, out gsinResult);
                        }

                        var resultSSCC = resultItem.SSCC;

                        if (resultItem.SSCC != null && long.TryParse(resultItem.SSCC, out var rS))
                        {
                            resultSSCC = rS.ToString();
                        }

                        if (resultItem.SSCC != null)
                        {
                            convertedKeywords.ListContains(resultSSCC, out sccsResult);
                        }

                        if (resultItem.TransactionalTradeItemName != null)
                        {
                            keywords.ListContains(resultItem.TransactionalTradeItemName, out transactionalTradeItemNameResult);
                        }

                        if (resultItem.Sender != null)
                        {
                            keywords.ListStartsWith(resultItem.Sender, out senderResult);
                        }

                        keywords.ListStartsWith(resultItem.DespatchAdviceIdentification, out despatchAdviceIdentificationResult);

                        var isHidden = false;

                        // A row is hidden as soon as one keyword matches none of the eight fields.
                        // For example, with keywords "ab" and "12", a row whose Sender starts with
                        // "ab" but has "12" in no field is hidden, and the break skips the
                        // remaining keywords.
                        for (int i = 0; i < keywords.Count; i++)
                        {
                            if (purchaseOrderResult.Count < keywords.Count || string.IsNullOrEmpty(purchaseOrderResult[i]))
                            {
                                if (transactionalTradeItemResult.Count < keywords.Count || string.IsNullOrEmpty(transactionalTradeItemResult[i]))
                                {
                                    if (gtinResult.Count < keywords.Count || string.IsNullOrEmpty(gtinResult[i]))
                                    {
                                        if (gsinResult.Count < keywords.Count || string.IsNullOrEmpty(gsinResult[i]))
                                        {
                                            if (sccsResult.Count < keywords.Count || string.IsNullOrEmpty(sccsResult[i]))
                                            {
                                                if (transactionalTradeItemNameResult.Count < keywords.Count || string.IsNullOrEmpty(transactionalTradeItemNameResult[i]))
                                                {
                                                    if (senderResult.Count < keywords.Count || string.IsNullOrEmpty(senderResult[i]))
                                                    {
                                                        if (despatchAdviceIdentificationResult.Count < keywords.Count || string.IsNullOrEmpty(despatchAdviceIdentificationResult[i]))
                                                        {
                                                            isHidden = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // A row is also hidden when its ID equals an exclusion term, so "!57"
                        // hides the row with ID 57. IsHidden is only reassigned here, when
                        // keywords were given.
                        resultItem.IsHidden = isHidden || filterOutKeywords.Any(x => string.Format("!{0}", resultItem.ID) == x);
                    }
                }

                var groupResult = result.GroupBy(x => x.DespatchAdviceIdentification).ToList();
                // A group survives if at least one of its rows is still visible.
                groupResult = groupResult.Where(x => x.Any(y => !y.IsHidden)).ToList();

                if (statusType != null && statusType == OrderStatusTypeEnum.Delivered)
                {
                    foreach (var item in groupResult)
                    {
                        // With Delivered, a group whose rows all have a non-null, non-zero Status
                        // is hidden entirely. Such rows can arrive through the outer query even
                        // though the subquery filtered on Status.
                        if (!item.Any(x => x.Status == null || x.Status == 0))
                        {
                            foreach (var subItem in item)
                            {
                                subItem.IsHidden = true;
                            }
                        }
                    }

                    groupResult = groupResult.Where(x => x.Any(y => !y.IsHidden)).ToList();
                }

                sw.Stop();
                var ms1 = sw.ElapsedMilliseconds;

                return groupResult;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Each non-empty argument adds one condition, joined with AND. The first condition adds
        /// WHERE, found by checking whether the text already contains it. With no arguments every
        /// row is returned. An empty result returns null instead of an empty list.
        /// </summary>
        public List<DespatchAdvice> GetDespatchAdvice(string purchaseOrder = null, string lineNumber = null, string warehouse = null)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var query = "SELECT * FROM DespatchAdvice";
                var args = new List<object>();

                if (!string.IsNullOrEmpty(purchaseOrder))
                {
                    if (!query.Contains("WHERE"))
                    {
                        query += " WHERE ";
                    }
                    else
                    {
                        query += " AND ";
                    }

                    query += "PurchaseOrder = ?";
                    args.Add(purchaseOrder);
                }

                if (!string.IsNullOrEmpty(warehouse))
                {
                    if (!query.Contains("WHERE"))
                    {
                        query += " WHERE ";
                    }
                    else
                    {
                        query += " AND ";
                    }

                    query += "(InventoryLocation = ?)";
                    args.Add(warehouse);
                }

                if (!string.IsNullOrEmpty(lineNumber))
                {
                    if (!query.Contains("WHERE"))
                    {
                        query += " WHERE ";
                    }
                    else
                    {
                        query += " AND ";
                    }

                    query += "(PurchaseOrderLineItemNumber = ?)";
                    args.Add(lineNumber);
                }

                var result = Connection.Query<DespatchAdvice>(query, args.ToArray());

                if (result != null && result.Any())
                {
                    return result;
                }

                return null;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// The ID must exist: with no match FirstOrDefault yields null and setting Status throws a
        /// NullReferenceException, after which finally still releases the lock.
        /// </summary>
        public void MarkAsReceived(int id, int status)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var despatchAdvice = Connection.Table<DespatchAdvice>().FirstOrDefault(x => x.ID == id);

                despatchAdvice.Status = status;

                // The change is written through the base class's Update while the lock is still
                // held.
                this.Update(despatchAdvice);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Inserts one transaction row per call. The statement runs through Query, and its returned
        /// list is discarded.
        /// </summary>
        public void SaveDespatchAdviceTransaction(int despatchAdviceId, string organisationId, int status)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var query = "INSERT INTO DespatchAdviceTransaction (DespatchAdviceId, OrganisationId, Status) VALUES (?, ?, ?)";
                Connection.Query<DespatchAdviceTransaction>(query, despatchAdviceId, organisationId, status);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public List<DespatchAdviceTransaction> GetDespatchAdviceTransaction()
        {
            try
            {
                Constants.DbLock.WaitOne();

                // Returns every queued transaction row, in no particular order.
                return Connection.Query<DespatchAdviceTransaction>("SELECT * FROM DespatchAdviceTransaction");
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public void RemoveDespatchAdviceTransaction(int id)
        {
            try
            {
                Constants.DbLock.WaitOne();

                // id is an int, so it is formatted directly into the DELETE.
                Connection.Query<DespatchAdviceTransaction>(string.Format("DELETE FROM DespatchAdviceTransaction WHERE Id = {0}", id));
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Builds a quoted SQL list such as "('a','b')" from ["a","b"]. The trailing comma is
        /// removed before ")" is added. For an empty list the only character removed is "(", so the
        /// result is ")".
        /// </summary>
        private string GetTypesString(List<string> typesList)
        {
            var searchQuery = "(";

            foreach (var item in typesList)
            {
                searchQuery += "'" + item + "',";
            }

            searchQuery = searchQuery.Remove(searchQuery.Length - 1, 1) + ")";

            return searchQuery;
        }

        /// <summary>
        /// Builds an unquoted list such as "(1,2)" from [1,2], removing the trailing comma the same
        /// way. An empty list likewise yields ")".
        /// </summary>
        private string GetTypesLongs(List<long> typesList)
        {
            var searchQuery = "(";

            foreach (var item in typesList)
            {
                searchQuery += item.ToString() + ",";
            }

            searchQuery = searchQuery.Remove(searchQuery.Length - 1, 1) + ")";

            return searchQuery;
        }
    }
}
