/*
 * Reads contacts from the local Contact table and narrows them in memory, first by free-text
 * search and then by saved filters. The whole table is read under Constants.DbLock, ordered by
 * LastName, and each step replaces the list. Where keeps sequence order, so the LastName ordering
 * survives both steps. The lock is released in finally, and the result is handed back as an
 * already completed Task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class ContactsDbRepository : BaseDbRepository<Contact>
    {
        public ContactsDbRepository(SQLiteConnection connection) : base(connection)
        {}

        /// <summary>
        /// Both arguments are optional. With searchText null or empty and no filters, the full
        /// sorted table comes back, and an empty table gives an empty list.
        /// </summary>
        public Task<List<Contact>> GetContacts(List<ContactsFilter>contactsFilters = null, string searchText = null)
        {
            try
            {
                Constants.DbLock.WaitOne();
                var contacts = Connection.Table<Contact>().OrderBy(x => x.LastName).ToList();
                if (!String.IsNullOrEmpty(searchText))
                {
                    if (contacts != null && contacts.Any())
                    {
                        // A contact stays if the search text appears, ignoring case through
                        // ToLower on both sides, in any one of Name, Site, Group, FirstName,
                        // LastName or Phone. Null or empty fields simply don't match, so searching
                        // smi keeps a contact with LastName Smith even if every other field is
                        // empty.
                        contacts = contacts.Where(x =>
                        {
                            if (String.IsNullOrEmpty(x.Name) || !x.Name.ToLower().Contains(searchText.ToLower()))
                            {
                                if (String.IsNullOrEmpty(x.Site) || !x.Site.ToLower().Contains(searchText.ToLower()))
                                {
                                    if (String.IsNullOrEmpty(x.Group) || !x.Group.ToLower().Contains(searchText.ToLower()))
                                    {
                                        if (String.IsNullOrEmpty(x.FirstName) || !x.FirstName.ToLower().Contains(searchText.ToLower()))
                                        {
                                            if (String.IsNullOrEmpty(x.LastName) || !x.LastName.ToLower().Contains(searchText.ToLower()))
                                            {
                                                if (String.IsNullOrEmpty(x.Phone) || !x.Phone.ToLower().Contains(searchText.ToLower()))
                                                {
                                                    return false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            return true;
                        }).ToList();
                    }
                }

                // Filters combine as OR within a type and AND across types. With Group filters
                // sales and ops plus a Site filter north, a contact is kept when its Group
                // contains sales or ops and its Site contains north. A type with no entries leaves
                // the list unchanged, and filter types other than Group, Site and Name are
                // ignored.
                if (contactsFilters != null && contactsFilters.Any() && contacts != null && contacts.Any())
                {
                    var groupFilter = contactsFilters.Where(x => x.ContactFilterType == ContactFilterEnum.Group)
                        .Select(x => x.Value.ToLower()).ToList();
                    if (groupFilter != null && groupFilter.Any())
                    {
                        // Matching is by substring, not equality, and a blank Group excludes the
                        // contact whenever any group filter is set. The same holds for Site and
                        // Name below.
                        contacts = contacts.Where(x => !String.IsNullOrWhiteSpace(x.Group) && groupFilter.Any(y => x.Group.ToLower().Contains(y))).ToList();
                    }

                    var siteFilter = contactsFilters.Where(x => x.ContactFilterType == ContactFilterEnum.Site)
                        .Select(x => x.Value.ToLower()).ToList();
                    if (siteFilter != null && siteFilter.Any())
                    {
                        contacts = contacts.Where(x => !String.IsNullOrWhiteSpace(x.Site) && siteFilter.Any(y => x.Site.ToLower().Contains(y))).ToList();
                    }

                    var nameFilter = contactsFilters.Where(x => x.ContactFilterType == ContactFilterEnum.Name)
                        .Select(x => x.Value.ToLower()).ToList();
                    if (nameFilter != null && nameFilter.Any())
                    {
                        contacts = contacts.Where(x => !String.IsNullOrWhiteSpace(x.Name) && nameFilter.Any(y => x.Name.ToLower().Contains(y))).ToList();
                    }
                }

                return Task.FromResult(contacts);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }
    }
}
