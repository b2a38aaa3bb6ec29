/*
 * Stores saved contact filters in the local ContactsFilter table, scoped by organisation id. Reads
 * return only that organisation's rows, saving replaces the organisation's whole set, and clearing
 * deletes it. Each step holds Constants.DbLock and frees it in finally.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
   public class ContactsFilterDbRepository : BaseDbRepository<ContactsFilter>
    {
        public ContactsFilterDbRepository(SQLiteConnection connection) : base(connection)
        {}

        public Task<List<ContactsFilter>> GetContactsFilters(long organisationId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<ContactsFilter>().Where(x => x.OrganisationId == organisationId).ToList());             
            }
            finally
            {
                Constants.DbLock.Release();
            }            
        }

        /// <summary>
        /// Delete runs before the null check, so passing null or an empty list still clears the
        /// organisation's filters.
        /// </summary>
        public void SaveContactsFilters(List<ContactsFilter> contactsFilters, long organisationId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                Connection.Table<ContactsFilter>().Delete(x => x.OrganisationId == organisationId);
                if (contactsFilters != null && contactsFilters.Any())
                {
                    foreach (ContactsFilter contactsFilter in contactsFilters)
                    {
                        // Each passed object has its Id set to 0 in place before insert, so the
                        // caller's list items are changed.
                        contactsFilter.Id = 0;
                        Connection.Insert(contactsFilter);
                    }
                }
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public void ClearAll(long organisationId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                Connection.Table<ContactsFilter>().Delete(x => x.OrganisationId == organisationId);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }
    }
}
