/*
 * Keeps the user's organisations in step between the web service and the local database, and keeps
 * the selected organisation's id and name in settings. FetchOrganization pulls the list and marks
 * one entry selected. It keeps any LastUpdate already stored locally, saves each row under the
 * shared DbLock, then UpdateModules refreshes the selected organisation's module flags.
 * ChangeOrganization switches the selection on the server first, then locally. The Is...Needed
 * methods ask the server for a last-change time per data type and let the database repository
 * decide whether a refetch is due. Blob access details are cached in settings and reused until
 * close to expiry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    public class OrganizationRepository : BaseRepository, IOrganizationRepository
    {
        /// <summary>
        /// dbRepository holds the local organisation rows; webRepository makes the service calls.
        /// </summary>
        private OrganizationDbRepository dbRepository;
        private OrganizationWebRepository webRepository;
        private DataDbRepository dataRepository;

        /// <summary>
        /// The web repository is built for whichever API the base class reports as selected, while
        /// the database repositories share the caller's SQLite connection.
        /// </summary>
        public OrganizationRepository(SQLite.SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent)
        {
            var apiType = GetSelectedApi();
            dbRepository = new OrganizationDbRepository(connection);
            webRepository = new OrganizationWebRepository(apiType);
            dataRepository = new DataDbRepository(connection);
        }

        /// <summary>
        /// The returned flag only says whether the server listed at least one organisation; saving
        /// rows, updating settings and refreshing modules happen as side effects.
        /// </summary>
        public async Task<bool> FetchOrganization(string appversion)
        {
            userId = settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString());
            var currentOrganisationId = settingsRepository.GetSettingsValue(SettingsKeys.OrganizationId.ToString());
            // CheckTokenId runs before GetTokenId, so tokenId holds the value left after the
            // check; UpdateModules later reuses this field for its own web call.
            await CheckTokenId();
            tokenId = GetTokenId();
            var organisations = await webRepository.GetOrganization(userId, tokenId, appversion);

            var isAccessToMobileApp = CheckAccessToMobileApp(organisations);

            // Local rows are read before the lock is taken; they supply the LastUpdate values
            // copied onto the fresh server data below.
            var existingOrganisations = await GetOrganizations();
            try
            {
                // The lock is released in finally, so a failing Persist cannot leave DbLock held.
                Constants.DbLock.WaitOne();
                foreach (var organisation in organisations)
                {
                    // A stored organisation id decides the selection; only when none is stored
                    // does the server's Active flag decide it. With several active entries, all
                    // are marked Selected and the FirstOrDefault below picks the first.
                    if (!string.IsNullOrEmpty(currentOrganisationId))
                    {
                        organisation.Selected = organisation.OrganisationId.ToString() == currentOrganisationId;
                    }
                    else
                    {
                        organisation.Selected = organisation.Active;
                    }
                    
                    
                    if (existingOrganisations != null && existingOrganisations.Any())
                    {
                        // Copies the locally kept LastUpdate onto the server copy, so persisting
                        // it does not lose the last sync time for that organisation. Organisations
                        // not yet stored keep whatever value came with the web response.
                        var lastOrganisationCall = existingOrganisations.FirstOrDefault(x => x.OrganisationId == organisation.OrganisationId)?.LastUpdate;

                        if (lastOrganisationCall != null)
                        {
                            organisation.LastUpdate = lastOrganisationCall;
                        }
                    }
                    
                    dbRepository.Persist(organisation);
                }
            }
            finally
            {
                Constants.DbLock.Release();
            }

            // If the stored id is absent from the new list, every entry ends up unselected, so
            // settings stay untouched and modules are not refreshed.
            var selectedOrganisation = organisations.FirstOrDefault(x => x.Selected);

            if (selectedOrganisation != null)
            {
                settingsRepository.SaveSettings(SettingsKeys.OrganizationId.ToString(), selectedOrganisation.OrganisationId.ToString());
                settingsRepository.SaveSettings(SettingsKeys.OrganizationName.ToString(), selectedOrganisation.OrganisationName);

                await UpdateModules(appversion);
            }

            return isAccessToMobileApp;
        }

        public async Task<List<Organisation>> GetOrganizations()
        {
            return await dbRepository.GetOrganizations();
        }

        /// <summary>
        /// Order matters: the server is told first, then the local selected flag is switched, then
        /// UpdateModules reads the newly selected row using the tokenId set here.
        /// </summary>
        public async Task ChangeOrganization(long organizationId, string versionapp)
        {
            tokenId = GetTokenId();
            GetRefreshToken();
            userId = settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString());
            await CheckTokenId();
            tokenId = GetTokenId();
            await webRepository.UpdateUserOrganization(organizationId, tokenId, versionapp, userId);
            dbRepository.ChangeSelectedOrganization(organizationId);
            await UpdateModules(versionapp);
        }

        public async Task<Organisation> GetOrganization()
        {
            return await dbRepository.GetOrganization();
        }

        /// <summary>
        /// Decides whether the blob settings cached by BlobOrganisation can be reused. They must
        /// belong to the current organisation, and their access string must carry an expiry more
        /// than two hours away. Any exception, such as a missing or unparsable expiry, yields
        /// false, so callers request fresh details.
        /// </summary>
        public bool IsBlobOrganisationValid()
        {
            try
            {
                var organisationId = settingsRepository.GetSettingsValue(SettingsKeys.BlobCurrentOrganisationId.ToString());
                var currentOrganisationId = settingsRepository.GetSettingsValue(SettingsKeys.OrganizationId.ToString());

                // Cached data stored for a different organisation id is not reused.
                if (organisationId != currentOrganisationId)
                {
                    return false;
                }
                
                var customFilesOrganisation =
                    settingsRepository.GetSettingsValue(SettingsKeys.BlobCustomFilesOrganisation.ToString());

                if (!string.IsNullOrEmpty(customFilesOrganisation))
                {
                    // The expiry is the first non-empty piece after splitting on "se=" and "&", so
                    // it parses only when the stored string begins with the se= value. For
                    // example, "se=yyyy-MM-ddTHH%3Amm%3AssZ&..." gives "yyyy-MM-ddTHH%3Amm%3AssZ".
                    // Decoding %3A, turning T into a space and dropping Z then gives "yyyy-MM-dd
                    // HH:mm:ss". AssumeUniversal reads that as UTC and returns it as local time.
                    var expirationDate = DateTime.ParseExact(customFilesOrganisation.Split(new[] {"se=", "&"}, StringSplitOptions.RemoveEmptyEntries)
                        .FirstOrDefault()?.Replace("%3A", ":").Replace("T", " ").Replace("Z", ""),
                        "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture,
                        System.Globalization.DateTimeStyles.AssumeUniversal);

                    var currentTime = DateTime.Now;
                    // Adding two hours to local now requires at least that much time to remain; an
                    // expiry 90 minutes away already counts as expired.
                    currentTime = currentTime.AddHours(2);
                    
                    if (currentTime.Ticks < expirationDate.Ticks)
                    {
                        return true;
                    }

                    return false;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the cached blob details while they are valid; otherwise it requests new ones and
        /// stores each part in settings.
        /// </summary>
        public async Task<SharedResponse> BlobOrganisation(string appVersion, long organizationId)
        {
            if (IsBlobOrganisationValid())
            {
                return GetBlobOrganisation();
            }
            
            await CheckTokenId();
            var response = await webRepository.BlobOrganisation(tokenId, appVersion, organizationId);
            
            settingsRepository.SaveSettings(SettingsKeys.BlobCustomFilesOrganisation.ToString(),
                response.CustomFiles.Organisation);
            
            settingsRepository.SaveSettings(SettingsKeys.BlobCustomFilesShared.ToString(),
                response.CustomFiles.Shared);
            
            settingsRepository.SaveSettings(SettingsKeys.BlobOrganisation.ToString(),
                response.Organisation);
            
            // The id stored here is what IsBlobOrganisationValid compares with the current
            // organisation on later calls.
            settingsRepository.SaveSettings(SettingsKeys.BlobCurrentOrganisationId.ToString(),
                organizationId.ToString());

            return response;
        }

        /// <summary>
        /// Rebuilds the response from settings alone, so it holds whatever the last stored
        /// BlobOrganisation response contained.
        /// </summary>
        public SharedResponse GetBlobOrganisation()
        {
            var customFiles = new CustomFiles();
            customFiles.Organisation =
                settingsRepository.GetSettingsValue(SettingsKeys.BlobCustomFilesOrganisation.ToString());

            customFiles.Shared =
                settingsRepository.GetSettingsValue(SettingsKeys.BlobCustomFilesShared.ToString());
            
            var organisation = settingsRepository.GetSettingsValue(SettingsKeys.BlobOrganisation.ToString());
            
            return new SharedResponse
            {
                CustomFiles = customFiles,
                Organisation = organisation
            };
        }

        public void SaveOrganisationLastUpdate(long organisationId, DateTime date, LastUpdateType lastUpdateType)
        {
            dbRepository.SaveOrganisationLastUpdate(organisationId, date, lastUpdateType);
        }

        /// <summary>
        /// Asks the server when controllocationobjectquestion data last changed and lets the
        /// database repository compare that with local state. With no response or no change date it
        /// returns true, so a fetch happens. organisationId must be numeric, or int.Parse throws.
        /// </summary>
        public async Task<bool> IsFetchDataNeeded(string appVersion, string organisationId)
        {
            userId = settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString());
            GetRefreshToken();
            await CheckTokenId();
            tokenId = GetTokenId();
            var lastUpdateDate =
                await webRepository.GetLastUpdateTime(tokenId, appVersion, organisationId, LastUpdateType.controllocationobjectquestion.ToString());

            if (lastUpdateDate != null)
            {
                if (lastUpdateDate.LastChangeDate != null)
                {
                    return await dbRepository.IsFetchDataNeeded(int.Parse(organisationId),
                        lastUpdateDate.LastChangeDate.Value);
                }
            }

            return true;
        }

        public async Task<bool> IsPurchaseOrderFetchNeeded(string appVersion, string organisationId,
            string locationId = null)
        {
            userId = settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString());
            GetRefreshToken();
            await CheckTokenId();
            tokenId = GetTokenId();
            var lastUpdateDate =
                await webRepository.GetLastUpdateTime(tokenId, appVersion, organisationId,
                    LastUpdateType.purchaseOrder + ":" + locationId);

            if (lastUpdateDate != null)
            {
                if (lastUpdateDate.LastChangeDate != null)
                {
                    return await dbRepository.IsPurchaseOrderFetchNeeded(int.Parse(organisationId), lastUpdateDate.LastChangeDate.Value);
                }
            }
            
            // Unlike IsFetchDataNeeded, an unknown change date here means no purchase order fetch.
            return false;
        }

        public async Task<bool> IsDespatchAdviceFetchNeeded(string appVersion, string organisationId,
            string locationId = null)
        {
            userId = settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString());
            GetRefreshToken();
            await CheckTokenId();
            tokenId = GetTokenId();
            var lastUpdateDate =
                await webRepository.GetLastUpdateTime(tokenId, appVersion, organisationId,
                    LastUpdateType.despatchAdvice + ":" + locationId);

            if (lastUpdateDate != null)
            {
                if (lastUpdateDate.LastChangeDate != null)
                {
                    return await dbRepository.IsDespatchAdviceFetchNeeded(int.Parse(organisationId), lastUpdateDate.LastChangeDate.Value);
                }
            }

            // As for purchase orders, a missing change date means no despatch advice fetch.
            return false;
        }

        /// <summary>
        /// Same flow as IsFetchDataNeeded but for requiredProcessSettings, including returning true
        /// when the server gives no date.
        /// </summary>
        public async Task<bool> IsFetchRequiredProcessSettingsNeeded(string appVersion, string organisationId)
        {
            userId = settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString());
            GetRefreshToken();
            await CheckTokenId();
            tokenId = GetTokenId();
            var lastUpdateDate =
                await webRepository.GetLastUpdateTime(tokenId, appVersion, organisationId, LastUpdateType.requiredProcessSettings.ToString());

            if (lastUpdateDate != null)
            {
                if (lastUpdateDate.LastChangeDate != null)
                {
                    return await dbRepository.IsFetchRequiredProcessSettingsNeeded(int.Parse(organisationId), lastUpdateDate.LastChangeDate.Value);
                }
            }

            return true;
        }

        public int GetDBCount()
        {
            return dbRepository.GetDBCount();
        }

        /// <summary>
        /// A null or empty list means no access; any returned organisation grants it.
        /// </summary>
        private bool CheckAccessToMobileApp(List<Organisation> organizations)
        {
            if (organizations == null || organizations.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Aligns the InventoryManagement and Activity flags of the organisation from
        /// GetOrganization with the module names the server lists, saving only when a flag changed.
        /// It uses the tokenId field, so callers set it first.
        /// </summary>
        private async Task UpdateModules(string appversion)
        {
            var organisation = await GetOrganization();
            var modules = await webRepository.GetOrganizationModules(tokenId, appversion, organisation.OrganisationId.ToString());
            
            // A null or empty module list leaves both flags as they were rather than clearing
            // them.
            if (modules != null && modules.Any())
            {
                var isAnyChanges = false;
                // Names must match exactly; e.g. a list holding only "Activity" turns Activity on
                // and InventoryManagement off.
                if (modules.Any(x => x.Name == "InventoryManagement"))
                {
                    if (!organisation.InventoryManagement)
                    {
                        organisation.InventoryManagement = true;
                        isAnyChanges = true;
                    }
                }
                else
                {
                    if (organisation.InventoryManagement)
                    {
                        organisation.InventoryManagement = false;
                        isAnyChanges = true;
                    }
                }
                
                if (modules.Any(x => x.Name == "Activity"))
                {
                    if (!organisation.Activity)
                    {
                        organisation.Activity = true;
                        isAnyChanges = true;
                    }
                }
                else
                {
                    if (organisation.Activity)
                    {
                        organisation.Activity = false;
                        isAnyChanges = true;
                    }
                }

                // Persisting only on change avoids a database write on every refresh when the
                // modules are unchanged.
                if (isAnyChanges)
                {
                    dbRepository.Persist(organisation);
                }
            }
        }
    }
}
