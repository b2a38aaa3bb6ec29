/*
 * Serves events for the current organisation from the local database and refreshes that store from
 * the web API. GetEvents reads rows through EventDbRepository and keeps those whose Organisation
 * matches the id from settings or, failing that, the selected organisation row. FetchEvents
 * prepares the token, then pages through EventWebRepository until a page comes back short. It then
 * calls Cleanup for the organisation and inserts the fetched events that carry an ID under the
 * shared database lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    public class EventRepository : BaseRepository, IEventRepository
    {
        private readonly EventDbRepository dbRepository;
        private readonly EventWebRepository webRepository;
        private readonly OrganizationDbRepository organizationDbRepository;

        public EventRepository(
SQLite.SQLiteConnection connection,
            IAuthComponent authComponent)
            : base(connection, authComponent)
        {
            var selectedApi = GetSelectedApi();
            dbRepository = new EventDbRepository(connection);
            webRepository = new EventWebRepository(selectedApi);
            organizationDbRepository = new OrganizationDbRepository(connection);
        }

        public async Task<List<Event>> GetEvents(string qrBarcode = null, bool isBacklog = false)
        {
            var organisationId = await GetOrganizationId();
            var events = await dbRepository.GetEvents(qrBarcode, isBacklog);
            return events.Where(x => x.Organisation == organisationId).ToList();
        }

        public void UpdateEvent(int id, string answer, bool workInProgress)
        {
            dbRepository.UpdateEvent(id, answer, workInProgress);
        }        

        public async Task FetchEvents(string appVersion, long organisationId, DateTime dateFrom, DateTime dateTo)
        {
            var page = 1;
            // With pageSize 1000 and 2500 events, the pages return 1000, 1000 and 500 rows, and
            // the short third page ends the loop; with exactly 2000, a third request returns fewer
            // than 1000 rows and ends it.
            var pageSize = 1000;

            // The token is read, the refresh token fetched and CheckTokenId awaited; tokenId is
            // read again afterwards so the page requests use whatever token holds after that
            // check.
            tokenId = this.GetTokenId();
            this.GetRefreshToken();

            await CheckTokenId();

            tokenId = this.GetTokenId();

            var eventsToInsert = new List<Event>();

            EventResponse response;
            do
            {
                response = await webRepository.GetEvents(tokenId, appVersion, organisationId, dateFrom, dateTo, page, pageSize);

                page += 1;

                if (response != null && response.Events != null && response.Events.Count > 0)
                {
                    eventsToInsert.AddRange(response.Events);
                }

            } while (response.HasNextPage);

            // Cleanup runs only once every page has arrived, so an exception while fetching leaves
            // the stored events untouched.
            dbRepository.Cleanup(organisationId);

            // Iterates over a copy, because removing items from eventsToInsert while enumerating
            // it directly would throw InvalidOperationException.
            foreach (var item in eventsToInsert.ToList())
            {
                if (!item.ID.HasValue)
                {
                    eventsToInsert.Remove(item);
                }
            }

            if (eventsToInsert.Count > 0)
            {
                try
                {
                    // The insert is guarded by the same Constants.DbLock the database repositories
                    // use, and finally releases it even when Insert throws.
                    Constants.DbLock.WaitOne();
                    dbRepository.Insert(eventsToInsert);
                }
                finally
                {
                    Constants.DbLock.Release();
                }
            }
        }

        private async Task<long?> GetOrganizationId()
        {
            var value = settingsRepository.GetSettingsValue(SettingsKeys.OrganizationId.ToString());
            if (!string.IsNullOrEmpty(value))
            {
                var organizationId = 0L;

                // A value that fails to parse leaves organizationId at 0, which is treated like a
                // missing setting, so "abc" falls through to the selected organisation.
                long.TryParse(value, out organizationId);

                if (organizationId != 0)
                {
                    return organizationId;
                }
            }

            //If for some reason, settings was removed, get selected organization.
            var organization = await organizationDbRepository.GetOrganization();
            // Null when no organisation row is marked Selected.
            return organization?.OrganisationId;
        }
    }
}
