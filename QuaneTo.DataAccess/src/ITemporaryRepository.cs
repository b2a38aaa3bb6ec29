/*
 * Keeps answers not yet sent, all synchronously. Clearing works at control, object or question
 * scope, each with an optional locked flag, or by one guid, and outdated ones can be cleared with
 * an optional logging callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for the temporary (not yet sent) answers.
    /// </summary>
    public interface ITemporaryRepository
    {
        /// <summary>
        /// Object-scoped methods take objectId, locationId, controlId in that order, while
        /// control-scoped ones start with locationId; all are long, so a misordered call compiles.
        /// </summary>
        List<TransactionFile> GetTransactionFiles(long objectId, long locationId, long controlId);
        void ClearTemporaryForControl(long locationId, long controlId, bool? locked = null);
        void ClearTemporaryForObject(long objectId, long locationId, long controlId, bool? locked = null);
        void ClearTemporaryForQuestion(long objectId, long locationId, long controlId, long questionId, bool? locked = null);
        void ClearTemporary(String guid);
        void ClearOutdatedTemporary(Action<String> loggerAction = null);
        /// <summary>
        /// SaveTemporary, like ClearOutdatedTemporary, accepts an optional callback for log text.
        /// </summary>
        void SaveTemporary(Temporary tmp, Action<String> loggerAction = null);
        List<Temporary> GetTemporaries(long objectId, long locationId, long controlId, string entryGuid = null);
        List<Temporary> GetTemporaries(long locationId, long controlId, string entryGuid = null);
    }
}
