/*
 * Keeps saved contact filters per organisation id; saving and clearing are synchronous, reading
 * returns a Task, and saving takes the whole list at once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for the saved contact filters.
    /// </summary>
    public interface IContactsFilterRepository : IBaseRepository
    {
        Task<List<ContactsFilter>>GetContactsFilters(long organisationId);
        void SaveContactsFilters(List<ContactsFilter> contactsFilters, long organisationId);
        void ClearAllContactsFilters(long organisationId);
    }
}
