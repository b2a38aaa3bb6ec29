/*
 * Keeps required process settings for an organisation in the local SQLite store and refreshes them
 * from the web API. FetchRequiredProcessSettings is the only method that pulls remote data, and it
 * replaces the organisation's local rows with what the server returns. All other methods read or
 * write the local store only, so they see nothing until a fetch has run. The shared-category
 * methods load settings for an organisation, location and parent process and act on the first
 * match only. They write back only when a value actually changed.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    public class RequiredProcessSettingsRepository : BaseRepository, IRequiredProcessSettingsRepository
    {
        private RequiredProcessSettingsWebRepository webRepository;
        private RequiredProcessSettingsDbRepository dbRepository;

        /// <summary>
        /// The API selection is read once here, so both inner repositories are fixed for this
        /// instance's lifetime. The database repository shares the given connection.
        /// </summary>
        public RequiredProcessSettingsRepository(SQLiteConnection connection, IAuthComponent authComponent)
            : base(connection, authComponent)
        {
            var apiType = this.GetSelectedApi();
            this.webRepository = new RequiredProcessSettingsWebRepository(apiType);
            this.dbRepository = new RequiredProcessSettingsDbRepository(connection);
        }

        public async Task FetchRequiredProcessSettings(string appVersion, string organisation)
        {
            // The token is checked first and then read into the base field that the web call
            // sends.
            await this.CheckTokenId();
            this.tokenId = this.GetTokenId();

            var result = await this.webRepository.GetRequiredProcessSettings(this.tokenId, appVersion, organisation);
            // Parsing happens after the web call. A non-numeric organisation throws here, before
            // any local rows are removed.
            var organisationId = long.Parse(organisation);
            // Local rows are cleared whether or not the server returned anything, so a null or
            // empty result leaves the organisation with no stored settings.
            this.dbRepository.CleanForOrganisation(organisationId);

            if (result != null && result.Any())
            {
                foreach (var item in result)
                {
                    // Each server item is stamped with the organisation id so that later
                    // organisation-scoped cleans and queries find it.
                    item.OrganisationId = organisationId;
                }


                this.dbRepository.Insert(result);
            }
        }

        public async Task<List<RequiredProcessSettings>> GetRequiredProcessSettings(
            long organisationId,
            long? locationId = null,
            long? parentProcessId = null)
        {
            return await this.dbRepository.GetRequiredProcessSettings(organisationId, locationId, parentProcessId);
        }

        public void UpdateRequiredProcessSettings(RequiredProcessSettings requiredProcessSettings)
        {
            this.dbRepository.Update(requiredProcessSettings);
        }

        public void UpdateRequiredProcessSettings(List<RequiredProcessSettings> requiredProcessSettings)
        {
            this.dbRepository.Update(requiredProcessSettings);
        }

        public async Task SaveSharedCategoryValue(long organisationId, long locationId, long parentProcessId, long sharedCategoryId, string sharedCategoryValue)
        {
            var settingsList = await this.dbRepository.GetRequiredProcessSettings(organisationId, locationId, parentProcessId);
            if (settingsList != null && settingsList.Any())
            {
                // Only the first matching row is changed. UpdateSharedCategoryValue reports
                // whether anything changed, and the write is skipped when it did not.
                var settings = settingsList.FirstOrDefault();
                if (settings.UpdateSharedCategoryValue(sharedCategoryId, sharedCategoryValue))
                {
                    this.dbRepository.Update(settings);
                }
            }
        }

        public void SaveSharedCategoryValue(RequiredProcessSettings  requiredProcessSettings)
        {
            this.dbRepository.Update(requiredProcessSettings);
        }

        public async Task<SharedCategoryModel> GetSharedCategoryValue(long organisationId, long locationId, long parentProcessId, long sharedCategoryId)
        {
            var settingsList = await this.dbRepository.GetRequiredProcessSettings(organisationId, locationId, parentProcessId);
            if (settingsList != null && settingsList.Any())
            {
                var settings = settingsList.FirstOrDefault();
                // Returns the category with this id from the first matching row. It returns null
                // when there are no rows, no category list, or no such id.
                if (settings.SharedCategoriesList  != null && settings.SharedCategoriesList.Any(x=> x.Id == sharedCategoryId))
                {
                    return settings.SharedCategoriesList.FirstOrDefault(x => x.Id == sharedCategoryId);
                }
            }
            return null;
        }

        public async Task ClearSharedCategoriesValue(long organisationId, long locationId, long parentProcessId)
        {
            var settingsList = await this.dbRepository.GetRequiredProcessSettings(organisationId, locationId, parentProcessId);
            if (settingsList != null && settingsList.Any())
            {
                var settings = settingsList.FirstOrDefault();
                if (settings.SharedCategoriesList != null && settings.SharedCategoriesList.Any())
                {
                    var updated = false;
                    foreach (var sharedCategory in settings.SharedCategoriesList)
                    {
                        // Every category is set to null, and updated turns true if any of them
                        // changed. One Update then saves them all, and nothing is written when all
                        // were already clear.
                        if (settings.UpdateSharedCategoryValue(sharedCategory.Id, null))
                        {
                            updated = true;
                        }
                    }

                    if (updated)
                    {
                        this.dbRepository.Update(settings);
                    }
                }
            }
        }
    }
}
