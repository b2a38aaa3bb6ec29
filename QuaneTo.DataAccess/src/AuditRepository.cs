/*
 * Joins the audit web API with the local SQLite tables for audits, items, comments and queued
 * transactions. Data fetched from the server is cached in those tables. Report counts, audit
 * closures and comment edits are first stored locally as transactions. SendAuditReportTransactions
 * and SendAuditCommentTransactions later replay these to the server and delete each one only after
 * its call succeeds. Both send methods share one static semaphore, so only one replay runs at a
 * time across all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class AuditRepository : BaseRepository, IAuditRepository
    {
        /// <summary>
        /// Static and sized one, so the report replay and the comment replay never run at the same
        /// time, even from different instances.
        /// </summary>
        private static SemaphoreSlim postTransactionObj = new SemaphoreSlim(1, 1);
        private AuditWebRepository webRepository;
        private AuditDbRepository auditDbRepository;
        private AuditItemDbRepository auditItemDbRepository;
        private AuditReportTransactionDbRepository auditReportTransactionDbRepository;
        private AuditCommentDbRepository auditCommentDbRepository;
        private AuditCommentTransactionDbRepository auditCommentTransactionDbRepository;

        /// <summary>
        /// All local repositories share the caller's connection. The web repository is built for
        /// the API chosen by the base class.
        /// </summary>
        public AuditRepository(SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent)
        {
            ApiType selectedApi = this.GetSelectedApi();
            webRepository = new AuditWebRepository(selectedApi);
            auditDbRepository = new AuditDbRepository(connection);
            auditItemDbRepository = new AuditItemDbRepository(connection);
            auditReportTransactionDbRepository = new AuditReportTransactionDbRepository(connection);
            auditCommentDbRepository = new AuditCommentDbRepository(connection);
            auditCommentTransactionDbRepository = new AuditCommentTransactionDbRepository(connection);
        }

        public async Task<List<AuditCategoryResponse>> GetCategories(long organisationId, string appVersion)
        {
            // Each web call is preceded by CheckTokenId, and this.tokenId is then passed to the
            // server.
            await CheckTokenId();
            return await webRepository.GetCategories(this.tokenId, organisationId, appVersion);
        }

        public async Task<List<AuditSupplierResponse>> GetSuppliers(long organisationId, string appVersion)
        {
            await CheckTokenId();
            return await webRepository.GetSuppliers(this.tokenId, organisationId, appVersion);
        }

        /// <summary>
        /// The audit is created on the server. It is cached only when the response includes items;
        /// otherwise it is returned without being stored. Before storing, fields the server left at
        /// zero are filled in: Organisation from the argument and NumberOfItems from the item
        /// count, so 12 returned items give NumberOfItems 12.
        /// </summary>
        public async Task<Audit> CreateAudit(long organisationId, string appVersion, string name, List<long> categories, List<string> suppliers, long locationId, DateTime? endDate = null)
        {
            await CheckTokenId();
            Audit q = await webRepository.CreateAudit(this.tokenId, organisationId, appVersion, name, categories, suppliers, locationId, endDate);
            if(q != null && q.Items != null && q.Items.Any())
            {
                if (q.Organisation == 0)
                    q.Organisation = organisationId;
                if (q.NumberOfItems == 0)
                    q.NumberOfItems = q.Items.Count;
                foreach (AuditItem item in q.Items.Where(x => x.Organisation == 0))
                {
                    item.Organisation = organisationId;
                }
                auditDbRepository.Insert(q);
                auditItemDbRepository.Insert(q.Items);
            }

            return q;
        }

        /// <summary>
        /// Adds a single item to an audit on the server by its GTIN and caches it. The cached
        /// audit's item count goes up by one only if that count is already above zero.
        /// </summary>
        public async Task<AuditItem> ExtendAudit(long organisationId, string appVersion, long id, string gtin, long locationId)
        {
            await CheckTokenId();
            AuditItem item = await webRepository.ExtendAudit(this.tokenId, organisationId, appVersion, id, gtin, locationId);
            if(item != null)
            {
                if (item.Organisation == 0)
                    item.Organisation = organisationId;
                auditItemDbRepository.Insert(item);
                Audit? audit = auditDbRepository.Get(id);
                if (audit != null && audit.NumberOfItems > 0)
                {
                    audit.NumberOfItems++;
                    auditDbRepository.Update(audit);
                }
            }
            return item;
        }

        /// <summary>
        /// Pulls audits from the server in pages of 1000. The LIRID of the last audit in each full
        /// page is passed with the next request. A shorter or empty page ends the loop. For
        /// example, 2300 audits take three requests (1000, 1000, 300), while exactly 2000 need a
        /// fourth request that comes back empty.
        /// </summary>
        public async Task FetchAudits(long organisationId, string appVersion, long locationId)
        {
            await CheckTokenId();
            long perPage = 1000;
            long? lastLirID = null;
            bool fetchMore = true;
            List<Audit> results = new List<Audit>(); 
            do
            {
                List<Audit>? data = await webRepository.GetAudits(this.tokenId, organisationId, appVersion, locationId, lastLirID, perPage);
                if (data != null && data.Any())
                {
                    results.AddRange(data);
                    if(data.Count == perPage)
                    {
                        fetchMore = true;
                        lastLirID = data.LastOrDefault().LIRID;
                    }
                    else
                    {
                        fetchMore = false;
                    }
                }
                else
                {
                    fetchMore = false;
                }

            } while (fetchMore);
            // The audit table is cleaned up even when nothing was fetched. Item and comment
            // cleanup and the insert run only when at least one audit arrived.
            auditDbRepository.Cleanup();
            if (results != null && results.Any())
            {
                auditItemDbRepository.Cleanup();
                auditCommentDbRepository.Cleanup();
                foreach (Audit item in results.Where(x => x.Organisation == 0))
                {
                    item.Organisation = organisationId;
                }
                auditDbRepository.Insert(results);
            }
        }

        /// <summary>
        /// Served only from the local cache, with the highest LIRID first.
        /// </summary>
        public List<Audit>? GetAudits(long? organisationId = null, string? searchText = null)
        {
            return auditDbRepository.GetAll(organisationId, searchText).OrderByDescending(x => x.LIRID).ToList();
        }

        /// <summary>
        /// Replaces all cached items of this audit with the server's list, but only when the server
        /// returns at least one item. Items missing either Organisation or LIRID get both set from
        /// the request and the audit. The audit row itself is returned but not stored here.
        /// </summary>
        public async Task<Audit?> FetchAudit(long organisationId, string appVersion, long id)
        {
            await CheckTokenId();
            Audit? audit = await webRepository.GetAudit(this.tokenId, organisationId, appVersion, id);
            if(audit != null && audit.Items != null && audit.Items.Any())
            {
                auditItemDbRepository.Remove(id);
                foreach (AuditItem item in audit.Items.Where(x => x.Organisation == 0 || x.LIRID == 0))
                {
                    item.Organisation = organisationId;
                    item.LIRID = audit.LIRID;

                }
                auditItemDbRepository.Insert(audit.Items);
            }
            return audit;
        }

        /// <summary>
        /// If the audit has cached items, it is built locally: the stored audit row with those
        /// items attached, or null if the row is missing. With no cached items it goes to the
        /// server, fetching comments first and then the audit with its items.
        /// </summary>
        public async Task<Audit> GetAudit(long organisationId, string appVersion, long id)
        {
            List<AuditItem> q = auditItemDbRepository.Get(id);
            if(q != null && q.Any())
            {
                Audit audit = auditDbRepository.Get(id);
                if (audit != null)
                {
                    audit.Items = q;
                }
                return audit;
            }
            else
            {
                await this.FetchComments(organisationId, appVersion, id);
                return await this.FetchAudit(organisationId, appVersion, id);
            }
        }

        /// <summary>
        /// Works fully offline. One Report transaction is queued per request and the counts are
        /// applied to the cached items. The audit's totals are then recounted from all of its
        /// items: CheckedItems counts items that have an inventory quantity, and Abnormalities
        /// counts items whose inventory quantity differs from the trade item quantity. For example,
        /// an item counted at 3 with a trade quantity of 4 adds one abnormality.
        /// </summary>
        public void GenerateAuditReport(long organisationId, long auditId, List<AuditItemRequest> auditItemRequests)
        {
            List<AuditReportTransaction> transactions = auditItemRequests.Select(x => new AuditReportTransaction { LIRID = auditId, InventoryQTY = x.InventoryQTY, StatusIdentifier = x.StatusIdentifier, Organisation = organisationId, AuditTransactionType = AuditTransactionType.Report, EventDateTime = x.EventDateTime }).ToList();
            auditReportTransactionDbRepository.Insert(transactions);
            auditItemDbRepository.UpdateInventoryQTY(auditId, auditItemRequests);
            List<AuditItem>? auditItems = auditItemDbRepository.Get(auditId);
            if(auditItems != null && auditItems.Any())
            {
                int checkedItems = auditItems.Count(x => x.InventoryQuantity != null);
                int abnormalities = auditItems.Count(x => x.InventoryQuantity != x.TradeItemQuantity);
                Audit audit = auditDbRepository.Get(auditId);
                if(audit != null)
                {
                    audit.CheckedItems = checkedItems;
                    audit.Abnormalities = abnormalities;
                    auditDbRepository.Update(audit);
                }
            }
        }

        public async Task SendAuditReportTransactions(string appVersion)
        {
            // With an infinite timeout WaitAsync only returns true, so the body always runs once
            // the other replay has finished.
            if (await postTransactionObj.WaitAsync(Timeout.Infinite))
            {
                try
                {
                    await CheckTokenId();
                    List<AuditReportTransaction> auditTransactions = auditReportTransactionDbRepository.GetAll();
                    // Returning here still runs the finally block, so the semaphore is released.
                    if (auditTransactions == null)
                        return;
                    HashSet<long> failedReportAudits = new HashSet<long>();
                    List<AuditReportTransaction> reportTransactions = auditTransactions.Where(x => x.AuditTransactionType == AuditTransactionType.Report).ToList();
                    if(reportTransactions != null && reportTransactions.Any())
                    {
                        // Report rows are sent as one request per audit. Rows queued by
                        // GenerateAuditReport set StatusIdentifier and InventoryQTY, which the
                        // .Value calls below require. The organisation is taken from the first row
                        // in the group.
                        foreach (var reportsGroup in reportTransactions.GroupBy(x => x.LIRID))
                        {
                            List<AuditItemRequest> items = reportsGroup.Select(x => new AuditItemRequest(x.StatusIdentifier.Value, x.InventoryQTY.Value, x.EventDateTime)).ToList();
                            long organisation = reportsGroup.FirstOrDefault().Organisation;
                            try
                            {
                                await webRepository.GenerateAuditReport(this.tokenId, organisation, appVersion, reportsGroup.Key, items);
                                auditReportTransactionDbRepository.Delete(reportsGroup.ToList());
                            }
                            catch(Exception ex)
                            {
                                // The group's rows stay queued for the next run, and the audit is
                                // noted so that its close is held back below.
                                failedReportAudits.Add(reportsGroup.Key);
                            }
                        }
                    }
                    List<AuditReportTransaction> closeTransactions = auditTransactions.Where(x => x.AuditTransactionType == AuditTransactionType.Close).ToList();
                    if(closeTransactions != null && closeTransactions.Any())
                    {
                        foreach(AuditReportTransaction auditClosure in closeTransactions)
                        {
                            // Skipped so that an audit is never closed on the server in a run
                            // where its report upload failed.
                            if (failedReportAudits.Contains(auditClosure.LIRID))
                                continue;
                            try
                            {
                                // The server call comes first. Only after it succeeds is the audit
                                // closed again locally and its transaction removed. A failure
                                // leaves the row queued for a later run.
                                await webRepository.CloseAudit(this.tokenId, auditClosure.Organisation, appVersion, auditClosure.LIRID, auditClosure.UniqueID, auditClosure.LIRILID.Value);
                                auditDbRepository.CloseAudit(auditClosure.LIRID);
                                auditReportTransactionDbRepository.Delete(auditClosure);
                            }catch(Exception ex)
                            {
                                
                            }
                        }
                    }
                }
                finally
                {
                    postTransactionObj.Release();
                }
            }
        }

        public int GetAuditReportTransactionsCount()
        {
            return auditReportTransactionDbRepository.Count();
        }

        /// <summary>
        /// Sent straight to the server; nothing is cached or queued.
        /// </summary>
        public async Task ChangeStockQuantity(long organisationId, string appVersion, long auditId, long statusIdentifier, int stockQty)
        {
            await CheckTokenId();
            await webRepository.ChangeStockQuantity(this.tokenId, organisationId, appVersion, auditId, statusIdentifier, stockQty);
        }

        /// <summary>
        /// Closes the audit locally right away and queues a Close transaction.
        /// SendAuditReportTransactions later sends it and needs the LIRILID stored here.
        /// </summary>
        public void CloseAudit(long organisationId, long auditId, string uniqueID, long lirilID)
        {
            auditDbRepository.CloseAudit(auditId);
            AuditReportTransaction item = new AuditReportTransaction
            {
                LIRID = auditId,
                LIRILID = lirilID,
                UniqueID = uniqueID,
                Organisation = organisationId,
                AuditTransactionType = AuditTransactionType.Close
            };
            auditReportTransactionDbRepository.Insert(item);
        }

        /// <summary>
        /// The local block is recorded only after the server call completes without throwing.
        /// </summary>
        public async Task BlockAuditForUser(long organisationId, string appVersion, long auditId, long userId)
        {
            await CheckTokenId();
            await webRepository.BlockAuditForUser(this.tokenId, organisationId, appVersion, auditId, userId);
            auditDbRepository.BlockAudit(auditId, userId);
        }

        /// <summary>
        /// After unblocking on the server and locally, the audit's cached items and comments are
        /// dropped, so the next GetAudit reloads them from the server.
        /// </summary>
        public async Task UnblockAudit(long organisationId, string appVersion, long auditId)
        {
            await CheckTokenId();
            await webRepository.UnblockAudit(this.tokenId, organisationId, appVersion, auditId);
            auditDbRepository.UnblockAudit(auditId);
            auditItemDbRepository.Remove(auditId);
            auditCommentDbRepository.Remove(auditId);
        }

        /// <summary>
        /// The comment is stored before the transaction is built because the transaction records
        /// item.ID. That ID ties the queued add back to this local row when it is replayed.
        /// </summary>
        public AuditComment AddComment(long organisationId, long userId, long auditId, string comment)
        {
            AuditComment item = new AuditComment
            {
                LIRID = auditId,
                CreatedDate = DateTime.Now,
                Comment = comment,
                UserId = userId
            };
            auditCommentDbRepository.Insert(item);
                AuditCommentTransaction transaction = new AuditCommentTransaction
                {
                    Action = AuditCommentTransactionActionEnum.Add,
                    LIRID = auditId,
                    Comment = comment, 
                    Organisation = organisationId,
                    AuditCommentID = item.ID
                };
                auditCommentTransactionDbRepository.Insert(transaction);
            return item;
        }

        /// <summary>
        /// Here id is the local comment ID and commentId the server's. A commentId of zero means
        /// the comment has not reached the server yet. In that case the text of its pending
        /// transaction, fetched with the local id, is rewritten instead of queuing a separate Edit.
        /// </summary>
        public AuditComment EditComment(long organisationId, long auditId, long commentId,string comment, long id)
        {
            AuditComment item = auditCommentDbRepository.Get(id);
            if (item != null)
            {
                item.Comment = comment;
                item.UpdatedDate = DateTime.Now;
                auditCommentDbRepository.Update(item);
            }
            if (commentId == 0)
            {
                AuditCommentTransaction addTransaction = auditCommentTransactionDbRepository.Get(id);
                if (addTransaction != null)
                {
                    addTransaction.Comment = comment;
                    auditCommentTransactionDbRepository.Update(addTransaction);
                }
            }
            else
            {
                AuditCommentTransaction transaction = new AuditCommentTransaction
                {
                    Action = AuditCommentTransactionActionEnum.Edit,
                    LIRID = auditId,
                    Comment = comment,
                    Organisation = organisationId,
                    LIRCID = commentId
                };
                auditCommentTransactionDbRepository.Insert(transaction);
            }
            return item;
        }

        /// <summary>
        /// Newest first by local ID; a null result from the comment table is passed through as
        /// null.
        /// </summary>
        public List<AuditComment> GetComments(long auditId)
        {
            List<AuditComment>? q = auditCommentDbRepository.GetAll(auditId);
            if (q == null)
                return null;
            return q.OrderByDescending(x => x.ID).ToList();
        }

        /// <summary>
        /// For a comment never sent to the server (commentId zero), the pending transaction fetched
        /// with the local id is removed, so nothing reaches the server. Otherwise a Delete carrying
        /// the server ID is queued. Either way the local comment is deleted. If no local comment is
        /// found, nothing changes.
        /// </summary>
        public void DeleteComment(long organisationId, long auditId, long commentId, long id)
        {
            AuditComment item = auditCommentDbRepository.Get(id);
            if (item != null)
            {
                if (commentId == 0)
                {
                    AuditCommentTransaction transaction = auditCommentTransactionDbRepository.Get(id);
                    if (transaction != null)
                        auditCommentTransactionDbRepository.Delete(transaction);
                }
                else
                {
                    AuditCommentTransaction transaction = new AuditCommentTransaction
                    {
                        Action = AuditCommentTransactionActionEnum.Delete,
                        LIRID = auditId,
                        Organisation = organisationId,
                        LIRCID = commentId
                    };
                    auditCommentTransactionDbRepository.Insert(transaction);
                }
                auditCommentDbRepository.Delete(item);
            }
        }

        /// <summary>
        /// The cached comments are replaced only when the server returns at least one; a null or
        /// empty reply leaves the cache as it was.
        /// </summary>
        public async Task<List<AuditComment>> FetchComments(long organisationId, string appVersion, long auditId)
        {
            await CheckTokenId();
            List<AuditComment>? comments = await webRepository.GetComments(this.tokenId, organisationId, appVersion, auditId);
            if(comments != null && comments.Any())
            {
                auditCommentDbRepository.Remove(auditId);
                auditCommentDbRepository.Insert(comments);
            }
            return comments;
        }

        public int GetAuditCommentTransactionsCount()
        {
            return auditCommentTransactionDbRepository.Count();
        }

        public async Task SendAuditCommentTransactions(string appVersion)
        {
            if (await postTransactionObj.WaitAsync(Timeout.Infinite))
            {
                try
                {
                    await CheckTokenId();
                    List<AuditCommentTransaction> transactions = auditCommentTransactionDbRepository.GetAll();
                    // Transactions are replayed one by one in the order returned. Each is deleted
                    // only after its server call succeeds, so one that throws stays queued and the
                    // loop goes on to the next.
                    if (transactions != null && transactions.Any())
                    {
                        foreach (AuditCommentTransaction transaction in transactions)
                        {
                            try
                            {
                                if (transaction.Action == AuditCommentTransactionActionEnum.Add)
                                {
                                    AuditComment item = await webRepository.AddComment(this.tokenId, transaction.Organisation, appVersion, transaction.LIRID, transaction.Comment);
                                    if (item != null)
                                    {
                                        // The comment returned by the server takes the local ID,
                                        // so Update overwrites the row created in AddComment
                                        // instead of leaving a second copy.
                                        item.ID = transaction.AuditCommentID;
                                        auditCommentDbRepository.Update(item);
                                    }
                                }
                                else if (transaction.Action == AuditCommentTransactionActionEnum.Edit)
                                {
                                    // Edit and delete transactions always carry the server comment
                                    // ID, because EditComment and DeleteComment queue them only
                                    // when commentId is nonzero.
                                    await webRepository.EditComment(this.tokenId, transaction.Organisation, appVersion, transaction.LIRID, transaction.LIRCID.Value, transaction.Comment);
                                }
                                else
                                {
                                    await webRepository.DeleteComments(this.tokenId, transaction.Organisation, appVersion, transaction.LIRID, transaction.LIRCID.Value);
                                }
                                auditCommentTransactionDbRepository.Delete(transaction);
                            }
                            catch(Exception ex)
                            {
                            }
                        }
                    }
                }
                finally
                {
                    postTransactionObj.Release();
                }
            }
        }
    }
}
