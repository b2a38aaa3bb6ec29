/*
 * Turns temporary answers into queued transactions, reads and counts them, and posts a list of
 * them to the server. The TryCreate methods return nothing: one works by location and parent
 * control with a types list, one by object, location and control, and one adds an event instance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for the queued answer transactions and their sending.
    /// </summary>
    public interface ITransactionRepository : IBaseRepository
    {
        void CancelTransactions();
        /// <summary>
        /// The count covers ordinary transactions unless isWorkInProgress is passed as true.
        /// </summary>
        int GetTransactionCount(bool isWorkInProgress = false);
        void TryCreateTransactionsFromTemporary(long locationId, long parentControlId, string deviceId, List<string> typesList);
        void TryCreateTransactionsFromTemporary(long objectId, long locationId, long controlId, string deviceId, string type = null, Action<string> loggerAction = null);
        /// <summary>
        /// workInProgress and IsWorkInProgressTransaction are adjacent bools, so their order in a
        /// call must be kept exactly.
        /// </summary>
        void TryCreateEventTransactionsFromTemporary(long objectId, long locationId, long controlId, string deviceId, long eventInstanceId, string type, bool workInProgress, bool IsWorkInProgressTransaction);
        void ClearTransaction(Transaction transaction);
        /// <summary>
        /// The ids here run location, control, object, question, unlike the object-first order of
        /// the temporary answers.
        /// </summary>
        Transaction GetTransaction(long locationId, long controlId, long objectId, long questionId);
        List<Transaction> GetTransactions(bool isWorkInProgress);
        Transaction GetTransactionByGuid(string guid);
        List<Transaction> GetTransactionsByGuid(bool isWorkInProgress = false, List<string> guids = null);
        /// <summary>
        /// Ids go in as strings and the organisation as an int.
        /// </summary>
        Task<List<ChatMessageResponse>> GetHistoryTransactions(string appVersion, int organisation, string locationId, string parentControlId, string controlId, string objectId, string questionId, DateTime dateFrom, string type);
        string ListToString(List<string> values, string separator = "\n");
        Task PostTransactions(string appVersion, List<Transaction> transactions, Action<string> onLogWarning = null);
    }
}
