/*
 * Fetches the contacts of an organisation whose id is passed as a string, and reads contacts with
 * optional saved filters and search text but no organisation argument.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for the contact list.
    /// </summary>
    public interface IContactsRepository : IBaseRepository
    {
        Task FetchContacts(string appVersion, string organisationId);
        Task<List<Contact>> GetContacts(List<ContactsFilter>contactsFilters = null, string searchText = null);
    }
}
