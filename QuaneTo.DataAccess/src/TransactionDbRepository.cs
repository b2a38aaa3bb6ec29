/*
 * Stores and reads transactions that live in two tables, regular Transaction rows and
 * EventTransaction rows, each with child files, categories and grid categories linked back to it.
 * Every public method takes Constants.DbLock before touching the connection and releases it in a
 * finally block, so repository calls run one at a time. The save methods insert parent rows and
 * then re-point existing child rows at them inside one database transaction. The read methods
 * search both tables and attach the non-temporary children, matched by the parent's Guid.
 */
using System;
using System.Collections.Generic;
using Galnolio.DataAccess;
using SQLite;
using System.Linq;
using System.Diagnostics;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// EventTransaction rows are returned through Transaction-typed lists and variables, so
    /// EventTransaction must derive from Transaction, and Temporary as well, given GetTransaction.
    /// </summary>
    public class TransactionDbRepository : BaseDbRepository<Transaction>
    {
        public TransactionDbRepository(SQLiteConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// Adds the counts from both tables for the given work-in-progress flag; for example, 3
        /// regular and 2 event rows with the flag set return 5.
        /// </summary>
        public int GetTransactionCount(bool isWorkInProgress)
        {
            try
            {
                Constants.DbLock.WaitOne();

                return 0 
                    + Connection.Table<Transaction>().Count(x => x.IsWorkInProgressTransaction == isWorkInProgress) 
                    + Connection.Table<EventTransaction>().Count(x => x.IsWorkInProgressTransaction == isWorkInProgress);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Each item's Files and Categories must be non-null, since both are iterated without a
        /// check.
        /// </summary>
        public void SaveTransactions(List<Transaction> transactions, Action<string> loggerAction = null)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var st = new Stopwatch();
                st.Start();

                // Running the whole batch in one transaction means an exception partway through
                // rolls back every earlier insert instead of leaving some items saved.
                Connection.RunInTransaction(() =>
                {
                    foreach (var item in transactions)
                    {
                        var affected = Connection.Insert(item);
                        // The check runs only when a logger is given. It reads the row back by
                        // Guid and logs either an Id or Guid mismatch with the in-memory item or a
                        // missing row, along with the affected-row count Insert returned.
                        if (loggerAction != null)
                        {
                            var dbItem = Connection.Table<Transaction>().FirstOrDefault(x => x.Guid == item.Guid);
                            if (dbItem != null)
                            {
                                if (item.Id != dbItem.Id || item.Guid != dbItem.Guid)
                                    loggerAction($"TransactionDbRepository SaveTransactions() Insert Transaction Id Error: Id={item.Id}, Guid={item.Guid}; TByGuid: Id={dbItem.Id}, Guid={dbItem.Guid}; AffectedRows={affected}");
                            }
                            else
                                loggerAction($"TransactionDbRepository SaveTransactions() Transaction not inserted: Id={item.Id}, Guid={item.Guid}; AffectedRows={affected}");
                        }

                        // Files are updated, not inserted, so they must already exist as rows, for
                        // example saved earlier as temporary. Saving here clears the temporary
                        // flag and sets ParentId from item.Id as it stands after the insert.
                        foreach (var transactionFile in item.Files)
                        {
                            transactionFile.ParentId = item.Id;
                            transactionFile.IsTemporary = false;
                            Connection.Update(transactionFile);
                        }

                        // Categories, like files, are existing rows that are updated. Each one's
                        // grid category, when present, is a new row and is inserted.
                        foreach (var transactionCategory in item.Categories)
                        {
                            transactionCategory.IsTemporary = false;
                            transactionCategory.ParentId = item.Id;
                            Connection.Update(transactionCategory);
                            if (transactionCategory.GridCategories != null)
                            {
                                transactionCategory.GridCategories.IsTemporary = false;
                                transactionCategory.GridCategories.ParentId = item.Id;
                                // CategoryID is nullable here; a category with no CategoryID but
                                // with GridCategories throws InvalidOperationException on .Value,
                                // which aborts the whole batch.
                                transactionCategory.GridCategories.CategoryId = transactionCategory.CategoryID.Value;
                                Connection.Insert(transactionCategory.GridCategories);
                            }
                        }
                    }
                });
                Connection.Commit();

                st.Stop();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Does the same as SaveTransactions for the event table, but has no logging or read-back
        /// check.
        /// </summary>
        public void SaveEventTransactions(List<EventTransaction> transactions)
        {
            try
            {
                Constants.DbLock.WaitOne();

                Connection.RunInTransaction(() =>
                {
                    foreach (var item in transactions)
                    {
                        Connection.Insert(item);

                        // Files and Categories must be non-null here as well; the child handling
                        // matches SaveTransactions step for step.
                        foreach (var transactionFile in item.Files)
                        {
                            transactionFile.ParentId = item.Id;
                            transactionFile.IsTemporary = false;
                            Connection.Update(transactionFile);
                        }

                        foreach (var transactionCategory in item.Categories)
                        {
                            transactionCategory.IsTemporary = false;
                            transactionCategory.ParentId = item.Id;
                            Connection.Update(transactionCategory);
                            if (transactionCategory.GridCategories != null)
                            {
                                transactionCategory.GridCategories.IsTemporary = false;
                                transactionCategory.GridCategories.ParentId = item.Id;
                                transactionCategory.GridCategories.CategoryId = transactionCategory.CategoryID.Value;
                                Connection.Insert(transactionCategory.GridCategories);
                            }
                        }
                    }
                });
                Connection.Commit();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// The regular table is searched first, so if a Guid existed in both tables the regular row
        /// would win. Returns null when neither table has the Guid.
        /// </summary>
        public Transaction GetTransactionByGuid(string guid)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var transaction = Connection.Table<Transaction>().FirstOrDefault(x => x.Guid == guid);
                if (transaction == null)
                    transaction = Connection.Table<EventTransaction>().FirstOrDefault(x => x.Guid == guid);
                if (transaction != null)
                {
                    // Only non-temporary children are attached, so files or categories still
                    // marked temporary stay invisible to readers until a save clears the flag.
                    transaction.Files = Connection.Table<TransactionFile>().Where(x => x.ParentGuid == transaction.Guid && !x.IsTemporary).ToList();
                    transaction.Categories = Connection.Table<TransactionCategory>().Where(x => x.ParentGuid == transaction.Guid && !x.IsTemporary).ToList();

                    foreach (var transactionCat in transaction.Categories)
                    {
                        // At most one grid category is attached per category: the first
                        // non-temporary row matching both the parent Guid and that category's
                        // CategoryID.
                        transactionCat.GridCategories = Connection.Table<GridCategories>().FirstOrDefault(x => x.ParentGuid == transaction.Guid && x.CategoryId == transactionCat.CategoryID && !x.IsTemporary);
                    }

                    return transaction;
                }

                return null;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// A null guids list means no Guid filter, so the result equals GetTransactions. An empty
        /// list filters everything out and returns an empty list.
        /// </summary>
        public List<Transaction> GetTransactionsByGuid(bool isWorkInProgress, List<string> guids = null)
        {
            try
            {
                Constants.DbLock.WaitOne();

                // Both tables are read in full for the flag, and the Guid filter is applied in
                // memory afterwards, so the cost grows with all rows that carry the flag, not with
                // the number of Guids asked for.
                var transactions = Connection.Table<Transaction>().Where(x => x.IsWorkInProgressTransaction == isWorkInProgress).ToList();
                var eventTransactions = Connection.Table<EventTransaction>().Where(x => x.IsWorkInProgressTransaction == isWorkInProgress).ToList();
                // Regular rows come first in the result, followed by event rows, each group in the
                // order the table query returned it.
                transactions.AddRange(eventTransactions);
                if (guids != null)
                    transactions = transactions.Where(x => guids.Contains(x.Guid)).ToList();

                if (transactions != null && transactions.Count > 0)
                {
                    foreach (var transaction in transactions)
                    {
                        transaction.Files = Connection.Table<TransactionFile>().Where(x => x.ParentGuid == transaction.Guid && !x.IsTemporary).ToList();
                        transaction.Categories = Connection.Table<TransactionCategory>().Where(x => x.ParentGuid == transaction.Guid && !x.IsTemporary).ToList();

                        foreach (var transactionCat in transaction.Categories)
                        {
                            transactionCat.GridCategories = Connection.Table<GridCategories>().FirstOrDefault(x => x.ParentGuid == transaction.Guid && x.CategoryId == transactionCat.CategoryID && !x.IsTemporary);
                        }
                    }
                }

                return transactions;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Returns every transaction from both tables with the given flag, each with its
        /// non-temporary files, categories and grid categories loaded.
        /// </summary>
        public List<Transaction> GetTransactions(bool isWorkInProgress)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var transactions = Connection.Table<Transaction>().Where(x => x.IsWorkInProgressTransaction == isWorkInProgress).ToList();
                var eventTransactions = Connection.Table<EventTransaction>().Where(x => x.IsWorkInProgressTransaction == isWorkInProgress).ToList();
                transactions.AddRange(eventTransactions);

                if (transactions != null && transactions.Count > 0)
                {
                    foreach (var transaction in transactions)
                    {
                        // Like the other readers, this method links children by ParentGuid,
                        // because regular and event answers may share the same Id.
                        transaction.Files = Connection.Table<TransactionFile>().Where(x => x.ParentGuid == transaction.Guid && !x.IsTemporary).ToList();
                        transaction.Categories = Connection.Table<TransactionCategory>().Where(x => x.ParentGuid == transaction.Guid && !x.IsTemporary).ToList();

                        foreach (var transactionCat in transaction.Categories)
                        {
                            transactionCat.GridCategories = Connection.Table<GridCategories>().FirstOrDefault(x => x.ParentGuid == transaction.Guid && x.CategoryId == transactionCat.CategoryID && !x.IsTemporary);
                        }
                    }
                }

                return transactions;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Only non-temporary children are deleted; temporary rows that share the Guid are left in
        /// place.
        /// </summary>
        public void ClearTransaction(Transaction transaction)
        {
            try
            {
                Constants.DbLock.WaitOne();

                Connection.Table<TransactionFile>().Delete(x => x.ParentGuid == transaction.Guid && !x.IsTemporary);

                // The categories are read before they are deleted so their CategoryIDs can select
                // the grid categories to remove; deleting categories first would lose those IDs.
                // This also replaces the caller's Categories list on the object passed in.
                transaction.Categories = Connection.Table<TransactionCategory>().Where(x => x.ParentGuid == transaction.Guid && !x.IsTemporary).ToList();
                foreach(var transactionCat in transaction.Categories)
                {
                    Connection.Table<GridCategories>().Delete(x => x.ParentGuid == transaction.Guid && x.CategoryId == transactionCat.CategoryID && !x.IsTemporary);

                }
                    Connection.Table<TransactionCategory>().Delete(x => x.ParentGuid == transaction.Guid && !x.IsTemporary);

                // Event transactions are deleted from the event table by Guid. Any other instance
                // goes to the base class Delete.
                if (transaction is EventTransaction eventTransaction)
                    Connection.Table<EventTransaction>().Delete(x => x.Guid == transaction.Guid);
                else
                    Delete(transaction);
                
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Tables are tried in a fixed order: regular, then event, then Temporary. The first match
        /// for all four ids wins, so a regular row hides an event or temporary row with the same
        /// ids.
        /// </summary>
        public Transaction GetTransaction(long locationId, long controlId, long objectId, long questionId)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var transaction = Connection.Table<Transaction>().FirstOrDefault(x => x.LocationId == locationId && x.ControlId == controlId && x.ObjectId == objectId && x.QuestionsId == questionId);
                if(transaction == null)
                    transaction = Connection.Table<EventTransaction>().FirstOrDefault(x => x.LocationId == locationId && x.ControlId == controlId && x.ObjectId == objectId && x.QuestionsId == questionId);
                // A Temporary row is returned only when it is locked; unlocked temporary rows
                // count as not found, and the method then returns null.
                if (transaction == null)
                    transaction = Connection.Table<Temporary>().FirstOrDefault(x => x.LocationId == locationId && x.ControlId == controlId && x.ObjectId == objectId && x.QuestionsId == questionId && x.IsLocked);

                if (transaction != null)
                {
                    // Children are attached the same way for whichever of the three tables
                    // matched, keyed by the found row's Guid.
                    transaction.Files = Connection.Table<TransactionFile>().Where(x => x.ParentGuid == transaction.Guid && !x.IsTemporary).ToList();
                    transaction.Categories = Connection.Table<TransactionCategory>().Where(x => x.ParentGuid == transaction.Guid && !x.IsTemporary).ToList();

                    foreach (var transactionCat in transaction.Categories)
                    {
                        transactionCat.GridCategories = Connection.Table<GridCategories>().FirstOrDefault(x => x.ParentGuid == transaction.Guid && x.CategoryId == transactionCat.CategoryID && !x.IsTemporary);
                    }
                }

                return transaction;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }
    }
}
