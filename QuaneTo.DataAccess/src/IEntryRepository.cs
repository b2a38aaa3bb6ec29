/*
 * Stores grid entries found either by their guid or by question, location, object, control and
 * category ids; reads are asynchronous and writes synchronous.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for the grid entries.
    /// </summary>
    public interface IEntryRepository
    {
        Task<Entry> GetEntry(string entryGuid);
        Task<List<Entry>> GetEntries(long questionId, long locationId, long objectId, long controlId, long categoryId);
        void SaveEntries(List<Entry> entries);
        void SaveEntry(Entry entry);
        /// <summary>
        /// This ClearEntries overload takes no categoryId to narrow by, unlike the one below it.
        /// </summary>
        void ClearEntries(long questionId, long locationId, long objectId, long controlId);
        void ClearEntries(long questionId, long locationId, long objectId, long controlId, long categoryId);
        void ClearEntry(string entryGuid);
    }
}
