/*
 * Exposes the contact filter store through IContactsFilterRepository by passing each call straight
 * to a ContactsFilterDbRepository built on the same connection. No web access or token check is
 * involved.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class ContactsFilterRepository : BaseRepository, IContactsFilterRepository
    {
        private ContactsFilterDbRepository dbRepository;

        public ContactsFilterRepository(SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent)
        {
            dbRepository = new ContactsFilterDbRepository(connection);
        }

        public async Task<List<ContactsFilter>>GetContactsFilters(long organisationId)
        {
            return await dbRepository.GetContactsFilters(organisationId);
        }

        public void SaveContactsFilters(List<ContactsFilter> contactsFilters, long organisationId)
        {
            dbRepository.SaveContactsFilters(contactsFilters, organisationId);
        }

        /// <summary>
        /// Maps to ClearAll, which deletes only this organisation's filters.
        /// </summary>
        public void ClearAllContactsFilters(long organisationId)
        {
            dbRepository.ClearAll(organisationId);
        }
    }
}
