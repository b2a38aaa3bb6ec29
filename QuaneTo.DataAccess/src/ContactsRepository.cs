/*
 * Keeps the local contact list in step with the server. FetchContacts downloads contacts through
 * ContactsWebRepository and stores them with ContactsDbRepository, while GetContacts only reads
 * and filters the local copy. The API is chosen once, in the constructor, so a later change of the
 * selected API needs a new instance.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class ContactsRepository : BaseRepository, IContactsRepository
    {
        private ContactsWebRepository webRepository;
        private ContactsDbRepository dbRepository;

        public ContactsRepository(SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent)
        {
            var apiType = GetSelectedApi();           
            webRepository = new ContactsWebRepository(apiType);
            dbRepository = new ContactsDbRepository(connection);
        }

        public async Task FetchContacts(string appVersion, string organisationId)
        {
            await CheckTokenId();
            var contacts = await webRepository.FetchContacts(tokenId, appVersion, organisationId);
            // A null result skips both Cleanup and Insert, leaving the stored contacts as they
            // were.
            if (contacts != null)
            {
                dbRepository.Cleanup();
                dbRepository.Insert(contacts);
            }            
        }

        public async Task<List<Contact>> GetContacts(List<ContactsFilter>contactsFilters = null, string searchText = null)
        {
            return await dbRepository.GetContacts(contactsFilters, searchText);
        }
    }
}
