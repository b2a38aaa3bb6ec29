/*
 * Turns locked temporary answers into stored transactions, reads stored transactions back, pages
 * through transaction history from the web service, and uploads pending transactions with their
 * attachments. The creation methods read temporaries through the temporary repository and keep
 * only locked ones. They build Transaction or EventTransaction objects stamped with the user id, a
 * device-and-ticks unique id and a UTC date, save them, and only then clear the temporaries.
 * PostTransactions runs one upload at a time behind a static semaphore, keeps only transactions
 * still stored locally, and trims their categories to one per CategoryID. It posts them, deletes
 * the accepted ones locally, uploads attachments one by one, and throws a TransactionException
 * when anything failed or warned. The static cancellation source is shared by every instance;
 * CancelTransactions cancels it and PostTransactions replaces it on each run.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess {
    public class TransactionRepository : BaseRepository, ITransactionRepository {

        /// <summary>
        /// Initial and maximum count of 1, so WaitAsync lets a single caller in at a time.
        /// </summary>
        private static SemaphoreSlim postTransactionObj = new SemaphoreSlim(1, 1);
        private TransactionDbRepository dbRepository;
        private TransactionWebRepository webRepository;
        private TemporaryRepository tmpRepository;
        private DataDbRepository dataRepository;
        private EventTransactionDbRepository dbEventTransactionRepository;
        private OrganizationDbRepository organizationDbRepository;
        /// <summary>
        /// Static, so CancelTransactions on any instance reaches the upload currently running in
        /// any instance; it is null until the first PostTransactions call.
        /// </summary>
        private static CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// All local repositories share the one SQLite connection passed in, while the web
        /// repository targets the API returned by GetSelectedApi.
        /// </summary>
        public TransactionRepository(SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent) {
            var SelectedApi = GetSelectedApi();
            dbRepository = new TransactionDbRepository(connection);
            webRepository = new TransactionWebRepository(SelectedApi);
            dataRepository = new DataDbRepository(connection);
            tmpRepository = new TemporaryRepository(connection);
            dbEventTransactionRepository = new EventTransactionDbRepository(connection);
            organizationDbRepository = new OrganizationDbRepository(connection);
        }


        /// <summary>
        /// When no upload has started yet the source is null and this does nothing. The
        /// cancellation is only observed in PostTransactions before each attachment upload, so the
        /// main post and an attachment upload already under way still finish. The next
        /// PostTransactions replaces the source, so a cancel does not carry over to later uploads.
        /// </summary>
        public void CancelTransactions() {
            if (cancellationTokenSource != null) {
                cancellationTokenSource.Cancel();
            }
        }

        public int GetTransactionCount(bool isWorkInProgress) {
            return dbRepository.GetTransactionCount(isWorkInProgress);
        }

        /// <summary>
        /// Gathers locked temporaries for every control returned by GetControls for the types,
        /// parent control and location, then saves them as transactions. Every transaction from one
        /// call shares a single uniqueId and transactionDate, e.g. device "D1" yields "D1:&lt;UTC
        /// ticks&gt;" for the whole batch.
        /// </summary>
        public void TryCreateTransactionsFromTemporary(long locationId, long parentControlId, string deviceId, List<string> typesList) {

            // Set up a list to hold all the transactions
            var transactionsTemporary = new List<Temporary>();
            var transactions = new List<Transaction>();
            var controlsFacade = dataRepository.GetControls(typesList, parentControlId, locationId);

            // Loop through the types asscoiated with the control and get all
            // the temporary transactions for each type
            foreach (var subControl in controlsFacade) {
                // Only locked temporaries become transactions here.
                transactionsTemporary.AddRange(tmpRepository.GetTemporaries(locationId, subControl.ControlId)?.Where(x => x.IsLocked).ToList());
            }

            // get basic user data
            var userId = settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString());
            // Taken once before the loop, so ValidateTransactions later sees the whole batch under
            // the same UniqueId; ticks are 100-nanosecond units of the current UTC time.
            var uniqueId = $"{deviceId}:{DateTime.UtcNow.Ticks}";
            var transactionDate = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");

            // Loop through the temporary transactions  
            foreach (var temporary in transactionsTemporary) {
                // Create the transaction and add it to the list to be saved
                var transaction = new Transaction(temporary, userId, uniqueId, transactionDate);
                transactions.Add(transaction);
            }

            // Save the transactions
            dbRepository.SaveTransactions(transactions);

            // once all transactions have been save then clear the temporary data
            foreach (var controlFacade in controlsFacade) {
                // Runs only after SaveTransactions returns, so if saving throws, the temporaries
                // stay in place and the batch can be created again.
                tmpRepository.ClearTemporaryForControl(locationId, controlFacade.ControlId);
            }
        }


        /// <summary>
        /// Single-control variant scoped to one object; the transaction also takes the temporary's
        /// Guid. When loggerAction is given, it logs consistency checks on the temporaries and
        /// again on the saved transactions. The checks only log and never stop the save or the
        /// clearing.
        /// </summary>
        public void TryCreateTransactionsFromTemporary(long objectId, long locationId, long controlId, string deviceId, string type, Action<string> loggerAction = null) {

            // Get all the temporary transaction for this control
            var transactionsTemporary = tmpRepository.GetTemporaries(objectId, locationId, controlId)?.Where(x => x.IsLocked).ToList();

            var transactions = new List<Transaction>();

            // get basic user data
            var userId = settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString());
            var uniqueId = $"{deviceId}:{DateTime.UtcNow.Ticks}";
            var transactionDate = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");

            // Loop through the temporary transactions  
            foreach (var temporary in transactionsTemporary) {

                // Create the transaction and add it to the list to be saved
                var transaction = new Transaction(temporary, userId, uniqueId, transactionDate);
                // Keeps the temporary's Guid so that the post-save check and ValidateDuplicates
                // can compare it with each category's ParentGuid.
                transaction.Guid = temporary.Guid;

                transactions.Add(transaction);

                // Only the first matching case is logged for each temporary: an Id of 0, then
                // missing categories, then categories whose ParentId is not the temporary's Id.
                if (loggerAction != null) {
                    // validate transaction DB saving
                    if (temporary.Id == 0) {
                        loggerAction($"TransactionRepository TryCreateTransactionsFromTemporary(): temporary.Id = 0, temporary.Guid = {temporary.Guid}, location={temporary.LocationId}, question={temporary.QuestionsId}");
                    } else if (temporary.Categories == null || !temporary.Categories.Any()) {
                        loggerAction($"TransactionRepository TryCreateTransactionsFromTemporary(): temporary.Id = {temporary.Id}, temporary.Guid = {temporary.Guid} has no categories, location={temporary.LocationId}, question={temporary.QuestionsId}");
                    } else if (temporary.Categories != null && temporary.Categories.Any(x => x.ParentId != temporary.Id)) {
                        // All ParentIds are listed, but only ParentGuids that differ from the
                        // temporary's Guid are reported; categories with a null ParentGuid are
                        // left out of that list.
                        var parentIds = temporary.Categories.Select(x => x.ParentId.ToString()).ToList().ListToString(", ");
                        var parentGuidsMismatch = string.Empty;
                        var parentGuids = temporary.Categories.Where(x => x.ParentGuid != null).Select(x => x.ParentGuid.ToString()).ToList();
                        if (parentGuids.Any(x => x != temporary.Guid)) {
                            parentGuidsMismatch = parentGuids.Where(x => x != temporary.Guid).ToList().ListToString(", ");
                        }
                        loggerAction($"TransactionRepository TryCreateTransactionsFromTemporary(): temporary.Id = {temporary.Id}, parentIds = {parentIds}, parentGuidsMismatch = {parentGuidsMismatch}, location={temporary.LocationId}, question={temporary.QuestionsId}");
                    }
                }

            }

            // Save the transactions
            dbRepository.SaveTransactions(transactions, loggerAction);

            // After saving, each transaction should have a non-zero Id and categories pointing at
            // it; these checks run only when a logger is given.
            if (loggerAction != null) {
                // validate transaction DB saving
                foreach (var transaction in transactions) {
                    if (transaction.Id == 0) {
                        loggerAction($"TransactionRepository TryCreateTransactionsFromTemporary() after SaveTransactions(): transaction.Id = 0, transaction.Guid = {transaction.Guid}, location={transaction.LocationId}, question={transaction.QuestionsId}");
                    } else if (transaction.Categories == null || !transaction.Categories.Any()) {
                        loggerAction($"TransactionRepository TryCreateTransactionsFromTemporary() after SaveTransactions(): transaction.Id = {transaction.Id}, transaction.Guid = {transaction.Guid} has no categories, location={transaction.LocationId}, question={transaction.QuestionsId}");
                    } else if (transaction.Categories != null && transaction.Categories.Any(x => x.ParentId != transaction.Id || x.ParentGuid != transaction.Guid)) {
                        var parentIds = transaction.Categories.Select(x => x.ParentId.ToString()).ToList().ListToString(", ");
                        var parentGuidsMismatch = string.Empty;
                        var parentGuids = transaction.Categories.Where(x => x.ParentGuid != null).Select(x => x.ParentGuid.ToString()).ToList();
                        if (parentGuids.Any(x => x != transaction.Guid)) {
                            parentGuidsMismatch = parentGuids.Where(x => x != transaction.Guid).ToList().ListToString(", ");
                        }
                        loggerAction($"TransactionRepository TryCreateTransactionsFromTemporary() after SaveTransactions(): transaction.Id = {transaction.Id}, parentIds = {parentIds}, parentGuidsMismatch = {parentGuidsMismatch}, location={transaction.LocationId}, question={transaction.QuestionsId}");
                    }
                }
            }

            // once all transactions have been save then clear the temporary data
            tmpRepository.ClearTemporaryForObject(objectId, locationId, controlId);
        }
        /// <summary>
        /// Event variant: builds EventTransaction objects that carry the event instance and both
        /// work-in-progress flags, and saves them with SaveEventTransactions. Unlike the other
        /// overloads, it keeps no Guid copy and does no logging.
        /// </summary>
        public void TryCreateEventTransactionsFromTemporary(long objectId, long locationId, long controlId, string deviceId, long eventInstanceId, string type, bool workInProgress, bool IsWorkInProgressTransaction) {

            // Get all the temporary transaction for this control
            var transactionsTemporary = tmpRepository.GetTemporaries(objectId, locationId, controlId)?.Where(x => x.IsLocked).ToList();

            var transactions = new List<EventTransaction>();

            // get basic user data
            var userId = settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString());

            // Loop through the temporary transactions  
            foreach (var temporary in transactionsTemporary) {

                // Taken inside the loop, so each event transaction gets its own unique id and date
                // read at the moment it is built, rather than one value per batch.
                var uniqueId = $"{deviceId}:{DateTime.UtcNow.Ticks}";
                var transactionDate = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");

                // Create the transaction and add it to the list to be saved
                var transaction = new EventTransaction(temporary, userId, uniqueId, transactionDate, eventInstanceId, workInProgress, IsWorkInProgressTransaction);

                transactions.Add(transaction);
            }

            // Save the transactions
            dbRepository.SaveEventTransactions(transactions);

            // once all transactions have been save then clear the temporary data
            tmpRepository.ClearTemporaryForObject(objectId, locationId, controlId);

        }

        public void ClearTransaction(Transaction transaction) {
            dbRepository.ClearTransaction(transaction);
        }

        /// <summary>
        /// Looks up a single stored transaction by location, control, object and question ids.
        /// </summary>
        public Transaction GetTransaction(long locationId, long controlId, long objectId, long questionId) {
            return dbRepository.GetTransaction(locationId, controlId, objectId, questionId);
        }

        public List<Transaction> GetTransactions(bool isWorkInProgress) {
            return dbRepository.GetTransactions(isWorkInProgress);
        }

        public Transaction GetTransactionByGuid(string guid) {
            return dbRepository.GetTransactionByGuid(guid);
        }

        /// <summary>
        /// The guids filter is optional and passed through as given, including null.
        /// </summary>
        public List<Transaction> GetTransactionsByGuid(bool isWorkInProgress, List<string> guids = null) {
            return dbRepository.GetTransactionsByGuid(isWorkInProgress, guids);
        }

        /// <summary>
        /// Requests history pages of 100 from page 1 onward until the service reports no next page.
        /// A null page or any exception stops the loop without rethrowing, so the caller gets
        /// whatever pages arrived before, possibly an empty list. For example, 250 results come
        /// back over three requests of 100, 100 and 50 items. It uses the inherited tokenId after
        /// CheckTokenId.
        /// </summary>
        public async Task<List<ChatMessageResponse>> GetHistoryTransactions(string appVersion, int organisation, string locationId, string parentControlId, string controlId, string objectId, string questionId,
            DateTime dateFrom, string type) {

            int pageSize = 100;
            int pageNumber = 1;

            bool hasNextPage = true;

            var historyTransactions = new List<ChatMessageResponse>();

            await CheckTokenId();

            do {
                try {
                    var transactions = await webRepository.GetTransactions(tokenId, appVersion, organisation, locationId, parentControlId, controlId, objectId, questionId, dateFrom, pageNumber, pageSize, type);
                    // Incremented before the result is inspected, so the next loop asks for the
                    // following page.
                    pageNumber++;

                    if (transactions != null) {
                        // A null Results list throws inside the try and ends paging like any other
                        // error.
                        if (transactions.Results.Any()) {
                            historyTransactions.AddRange(transactions.Results);
                        }
                        hasNextPage = transactions.HasNextPage;
                    } else {
                        hasNextPage = false;
                    }
                } catch (Exception) {
                    hasNextPage = false;
                }
            } while (hasNextPage);

            return historyTransactions;
        }

        /// <summary>
        /// Joins the values with the separator between items and none after the last. For example,
        /// ["a","b","c"] with ", " gives "a, b, c", and an empty list gives an empty string.
        /// </summary>
        public string ListToString(List<string> values, string separator = "\n") {
            var result = string.Empty;
            for (int i = 0; i < values.Count; i++) {
                if (i < values.Count - 1) {
                    result += values[i] + separator;
                } else {
                    result += values[i];
                }
            }
            return result;
        }

        public async Task PostTransactions(string appVersion, List<Transaction> transactions, Action<string> onLogWarning = null) {

            // The semaphore is static, so only one upload runs at a time across every repository
            // instance; WaitAsync waits without blocking the calling thread until the previous
            // upload releases it in the finally block, which also runs when an exception is thrown.
            if (await postTransactionObj.WaitAsync(Timeout.Infinite)) {
                try {
                    // Replaced inside the semaphore, so each upload gets a fresh source. A cancel
                    // issued while no upload was running applied to the previous source and has no
                    // effect on this one.
                    cancellationTokenSource?.Dispose();
                    cancellationTokenSource = new CancellationTokenSource();
                    await CheckTokenId();
                    // This local tokenId is used for the main post and is re-read before each
                    // attachment upload.
                    var tokenId = GetTokenId();
                    var userId = settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString());
                    Organisation organisation = await organizationDbRepository.GetOrganization();
                    // Drops any transaction that is no longer stored locally, so transactions
                    // already sent and cleared by an earlier upload are not posted twice.
                    transactions = ValidateTransactions(transactions);
                    var transactionsWithDuplicatedCategories = new List<Transaction>();
                    // ValidateDuplicates trims each transaction's categories in place. A false
                    // result marks it for replacement with the stored copy, but only when it has a
                    // Guid to look that copy up by.
                    foreach (var transaction in transactions) {
                        if (!ValidateDuplicates(transaction, onLogWarning)) {
                            if (transaction.Guid != null) {
                                transactionsWithDuplicatedCategories.Add(transaction);
                            }
                        }
                    }
                    if (transactionsWithDuplicatedCategories.Any()) {
                        //busca por guid as transações local
                        var transactionsWithoutDuplicatedCategories = new List<Transaction>();
                        // Each flagged transaction is swapped for the copy reloaded from the
                        // database, which keeps the in-memory Files. Replacements go to the end of
                        // the list. When no stored copy is found, the trimmed in-memory
                        // transaction stays.
                        foreach (var transaction in transactionsWithDuplicatedCategories) {
                            var localTransaction = GetTransactionByGuid(transaction.Guid);
                            if (localTransaction != null) {
                                //seta as cateorias válidas e remove a transação com ela inválida da lista de transações
                                localTransaction.Files = transaction.Files;
                                transactions.Remove(transaction);
                                transactionsWithoutDuplicatedCategories.Add(localTransaction);
                            }
                        }
                        if (transactionsWithoutDuplicatedCategories.Any()) {
                            transactions.AddRange(transactionsWithoutDuplicatedCategories);
                        }
                    }
                    // Categories may still be null here; such a transaction is sent without
                    // expanding any grid answers.
                    foreach (var transaction in transactions) {
                        foreach (var category in transaction.Categories ?? Enumerable.Empty<TransactionCategory>()) {
                            if (category.GridCategories != null) {
                                // Grid answers kept as JSON text are parsed into Elements, a list
                                // of string-to-string dictionaries. An empty or null JsonElements
                                // leaves Elements untouched.
                                if (!string.IsNullOrEmpty(category.GridCategories.JsonElements)) {
                                    category.GridCategories.Elements = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(category.GridCategories.JsonElements);
                                }
                            }
                        }
                        // Only exact empty strings become null; whitespace values are sent
                        // unchanged.
                        if (transaction.Answer == string.Empty) {
                            transaction.Answer = null;
                        }
                        if (transaction.TemperatureValue == string.Empty) {
                            transaction.TemperatureValue = null;
                        }
                        // Every transaction is stamped with the stored organisation's id when one
                        // exists; otherwise each keeps its own OrganisationId.
                        if (organisation != null) {
                            transaction.OrganisationId = organisation.OrganisationId.ToString();
                        }
                    }

                    // A null response ends the method without error and leaves every transaction
                    // stored locally.
                    var response = await webRepository.PostTransactions(tokenId, appVersion, userId, transactions);

                    if (response != null) {

                        if (response.Successful.Any()) {

                            // Transactions without images are deleted locally as soon as their
                            // ControlTransId appears among the successful responses; ones the
                            // server did not accept stay stored.
                            var transactionsWithoutAttachments = transactions.Where(x => x.ImageCount == 0).ToList();
                            if (transactionsWithoutAttachments != null && transactionsWithoutAttachments.Any()) {
                                foreach (var transactionWithoutAttachments in transactionsWithoutAttachments) {
                                    if (response.Successful.Any(x => x.ControlTransID == transactionWithoutAttachments.ControlTransId)) {
                                        dbRepository.ClearTransaction(transactionWithoutAttachments);
                                    }
                                }
                            }
                            // Each transaction with images is deleted locally only after its
                            // attachment upload succeeds.
                            var transactionsWithAttachments = transactions.Where(x => x.ImageCount > 0).ToList();
                            if (transactionsWithAttachments != null && transactionsWithAttachments.Any()) {
                                foreach (var transactionWithAttachments in transactionsWithAttachments) {
                                    if (cancellationTokenSource != null) {
                                        if (cancellationTokenSource.Token.IsCancellationRequested) {
                                            // The exception leaves through the finally block, so
                                            // the semaphore is released. Transactions cleared
                                            // before this point stay cleared, and the rest remain
                                            // stored for a later upload.
                                            throw new OperationCanceledException(cancellationTokenSource.Token);
                                        }
                                    }
                                    await CheckTokenId();
                                    tokenId = GetTokenId();

                                    // A transaction with images that has no matching successful
                                    // response is skipped and stays stored.
                                    var transactionReponse = response.Successful.FirstOrDefault(x => x.ControlTransID == transactionWithAttachments.ControlTransId);

                                    // Move the attachment to the correct location
                                    if (transactionReponse != null) {
                                        if (await webRepository.PostTransactionAttachment(tokenId, appVersion, userId, transactionReponse, transactionWithAttachments)) {
                                            dbRepository.ClearTransaction(transactionWithAttachments);
                                        } else {
                                            // error posting attachment so add an appopriate failed response
                                            response.Failed.Add(new TransactionFailedResponse() { ControlTransID = transactionReponse.ControlTransID, Transaction = transactionReponse.Transaction, Query = transactionReponse.TransactionExceptionNote });
                                        }
                                    }
                                }
                            }

                        }
                        // Thrown only after all local clearing and attachment uploads, so the
                        // exception carries the full response while the accepted transactions are
                        // already removed locally.
                        if (response.Warning.Any() || response.Failed.Any()) {
                            // throw an expception with the error so that we can display it in the app
                            throw new TransactionException("Invalid transaction", response);
                        }
                    }
                } finally {
                    postTransactionObj.Release();
                }
            }
        }

        /// <summary>
        /// Merges the stored work-in-progress and regular transactions and keeps the inputs whose
        /// UniqueId appears among them, plus every EventTransaction. Because a batch shares one
        /// UniqueId, one stored member keeps every input from that batch. For example, stored
        /// {"D1:100"} with inputs "D1:100" and "D1:200" keeps only the first. When nothing is
        /// stored, the passed list itself is cleared, event transactions included.
        /// </summary>
        private List<Transaction> ValidateTransactions(List<Transaction> transactions) {
            var currentUnsendTransactions = dbRepository.GetTransactions(false);
            var currentUnsendTransactionsFromWorkInProgress = dbRepository.GetTransactions(true);
            currentUnsendTransactions.AddRange(currentUnsendTransactionsFromWorkInProgress);
            if (currentUnsendTransactions != null && currentUnsendTransactions.Any()) {
                var currentUnsendTransactionsUniqueId = currentUnsendTransactions.Select(x => x.UniqueId).ToList();
                transactions = transactions.Where(x => currentUnsendTransactionsUniqueId.Contains(x.UniqueId) || x is EventTransaction).ToList();
            } else {
                transactions.Clear();
            }
            return transactions;
        }

        /// <summary>
        /// Keeps one category per CategoryID. The chosen one is the highest-Id category whose
        /// ParentGuid matches the transaction's Guid, or else the highest-Id category, with a
        /// warning. Categories are replaced even when false is returned. For example, Ids 5 (Guid
        /// A) and 9 (Guid B) under one CategoryID, on a transaction with Guid A, keep Id 5, log a
        /// duplicate and return false.
        /// </summary>
        private bool ValidateDuplicates(Transaction transaction, Action<string> onLogWarning = null) {
            if (transaction.Categories != null && transaction.Categories.Any()) {
                var duplicated = false;
                //Pega as categorias duplicadas com o mesmo CategoryID
                var transactionCategorys = new List<TransactionCategory>();
                foreach (var groupCategory in transaction.Categories.GroupBy(x => x.CategoryID.Value)) {
                    var duplicateCategoryList = groupCategory.OrderByDescending(x => x.Id);
                    var transactionCategory = duplicateCategoryList.FirstOrDefault(x => x.ParentGuid == transaction.Guid);
                    if (transactionCategory == null) {
                        transactionCategory = duplicateCategoryList.FirstOrDefault();
                        var message = $"Category not found for Guid! User={transaction.UserId}, Org={transaction.OrganisationId}, TransactionId={transaction.Id}, Guid={transaction.Guid}\n" +
                            $"Location={transaction.LocationId}, Process={transaction.ControlId}, Object={transaction.ObjectId}, Question={transaction.QuestionsId}\n" +
                            $"CategoryId={transactionCategory.Id}, ParentId={transactionCategory.ParentId}, ParentGuid={transactionCategory.ParentGuid}, Category={transactionCategory.CategoryID}, Answer={transactionCategory.CategoryAnswer}";
                        if (onLogWarning != null) {
                            onLogWarning.Invoke(message);
                        }
                    }
                    transactionCategorys.Add(transactionCategory);
                    // A group with more than one entry always fails validation, even after a
                    // matching category was found.
                    if (groupCategory.Count() > 1) {
                        var message = $"Category duplicate in Transaction! User={transaction.UserId}, Org={transaction.OrganisationId}, TransactionId={transaction.Id}, Guid={transaction.Guid}\n" +
                            $"Location={transaction.LocationId}, Process={transaction.ControlId}, Object={transaction.ObjectId}, Question={transaction.QuestionsId}";
                        foreach (var category in groupCategory) {
                            message += $"\nId={category.Id}, ParentId={category.ParentId}, Guid={category.ParentGuid}, Category={category.CategoryID}, Answer={category.CategoryAnswer}";
                        }
                        if (onLogWarning != null) {
                            onLogWarning.Invoke(message);
                        }
                        duplicated = true;
                    } else {
                        var cat = groupCategory.FirstOrDefault();
                        if (cat != null) {
                            // A single category fails only when both Guids are set and differ; a
                            // null on either side passes.
                            if (cat.ParentGuid != null && transaction.Guid != null) {
                                if (cat.ParentGuid != transaction.Guid) {
                                    var message = $"Category does not belong to this Transaction! User={transaction.UserId}, Org={transaction.OrganisationId}, TransactionId={transaction.Id}, Guid={transaction.Guid}\n" +
                                        $"Location={transaction.LocationId}, Process={transaction.ControlId}, Object={transaction.ObjectId}, Question={transaction.QuestionsId}\n" +
                                        $"CategoryId={cat.Id}, ParentId={cat.ParentId}, ParentGuid={cat.ParentGuid}, Category={cat.CategoryID}, Answer={cat.CategoryAnswer}";
                                    if (onLogWarning != null) {
                                        onLogWarning.Invoke(message);
                                    }
                                    duplicated = true;
                                }
                            }
                        }
                    }
                }
                transaction.Categories = transactionCategorys;
                if (duplicated) {
                    return false;
                } else {
                    return true;
                }
            } else {
                // With no categories there is nothing to trim, so Categories stays as it was, and
                // false makes PostTransactions try the stored copy when the Guid is set.
                var message = $"Categories missing in transaction={transaction.Id}, Guid={transaction.Guid} for User={transaction.UserId}, Org={transaction.OrganisationId}\n" +
                    $"Location={transaction.LocationId}, Process={transaction.ControlId}, Object={transaction.ObjectId}, Question={transaction.QuestionsId}";
                if (onLogWarning != null) {
                    onLogWarning.Invoke(message);
                }
                return false;
            }
        }
    }
}
