/*
 * Downloads control data, suggestions and configuration from the web API into local SQLite tables,
 * then answers the app's reads from those tables. The fetch methods check tokens, call the web
 * repository, and replace stored rows. FetchConfigs does not read the user id from settings; it
 * reuses the userId field last assigned by FetchData. Most getters resolve the current
 * organisation id through GetOrganizationId, which tries settings first and then the organisation
 * table, and drop rows from other organisations, so a single-item getter returns null instead of
 * another organisation's row. Config getters take the first matching config and turn its value
 * into a typed model or a default.
 */
using SQLite;
using System.Linq;
using System.Threading.Tasks;

using System.Collections.Generic;

using System;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Combines one web repository and several SQLite repositories that share a single connection,
    /// and adds per-organisation filtering on top of their raw queries.
    /// </summary>
    public class DataRepository : BaseRepository, IDataRepository
    {
        /// <summary>
        /// Web client bound to the API chosen once, at construction time.
        /// </summary>
        private DataWebRepository webRepository;
        /// <summary>
        /// Holds the control, location, question, warehouse and related tables that FetchData
        /// replaces and most getters query.
        /// </summary>
        private DataDbRepository dbRepository;
        /// <summary>
        /// Read by GetOrganizationId when settings hold no usable id, and by HasData.
        /// </summary>
        private OrganizationDbRepository organizationDbRepository;
        /// <summary>
        /// Only written here, by FetchData; suggestion reads go through dbRepository.GetSuggestions
        /// instead.
        /// </summary>
        private SuggestionRepository suggestionDbRepository;
        /// <summary>
        /// Holds the config rows written by FetchConfigs and read by the config getters below.
        /// </summary>
        private ConfigRepository configDbRepository;


        /// <summary>
        /// Gives every local repository the same connection, so they all work on one SQLite
        /// database.
        /// </summary>
        public DataRepository(SQLiteConnection connection, IAuthComponent authComponent)
            : base(connection, authComponent)
        {
            // The API is read only once, so a later change of the selected API does not reach this
            // instance's web repository.
            var api = GetSelectedApi();
            this.webRepository = new DataWebRepository(api);
            this.dbRepository = new DataDbRepository(connection);
            this.suggestionDbRepository = new SuggestionRepository(connection);
            organizationDbRepository = new OrganizationDbRepository(connection);
            configDbRepository = new ConfigRepository(connection);
        }

        #region Fetch Operations

        /// <summary>
        /// Downloads the control list and replaces the organisation's stored tables with it, then
        /// pages through the suggestion endpoint and stores the combined suggestions.
        /// </summary>
        public async Task FetchData(string appVersion, string organisation)
        {
            // Stored in the userId field and not in a local, so FetchConfigs can send the same
            // value later.
            userId = settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString());

            // Token handling runs before any web request. tokenId is read only after CheckTokenId
            // finishes, so the requests use the value in place after that check.
            GetRefreshToken();
            await CheckTokenId();
            tokenId = GetTokenId();
            // The download is awaited before the lock is taken, so a slow or failing request never
            // holds the database lock.
            var controlList = await webRepository.GetControl(tokenId, appVersion, userId, organisation);
            try
            {
                // The shared database lock spans both the clean and the persist. Other users of
                // the lock therefore never see the tables empty between the two steps.
                Constants.DbLock.WaitOne();
                // Old rows are removed before the new ones are persisted. If the lock and the
                // order were dropped, stale and fresh rows could mix or be read half-written.
                dbRepository.CleanAllTable(organisation);
                dbRepository.Persist(controlList, false);
            }
            finally
            {
                // Released in finally, so an exception in cleaning or persisting does not leave
                // the lock held.
                Constants.DbLock.Release();
            }

           

            // Pages are numbered from 1 and requested one after another. For example, if page 3
            // reports HasNextPage false, the loop requests pages 1, 2 and 3 and then stops.
            var page = 1;
            List<Suggestion> suggestionList = new List<Suggestion>();
            SuggestionResponse response;
            do
            {
                response = await webRepository.GetSuggestion(tokenId, appVersion, userId, page);
                page++;
                // A null response or a null list adds nothing. A null response also ends the loop
                // through the while condition.
                if (response != null && response.SuggestionList != null)
                {
                    suggestionList.AddRange(response.SuggestionList);
                }
            } while (response != null && response.HasNextPage);

            // Insert runs only when some page returned suggestions. These inserts happen outside
            // the database lock.
            if (suggestionList.Any())
            {
                suggestionDbRepository.Insert(suggestionList);
            }
        }

        /// <summary>
        /// Replaces stored configs with those downloaded for the organisation, keeping only those
        /// whose CategoryId is 12.
        /// </summary>
        public async Task FetchConfigs(string appVersion, string organisation)
        {
            await CheckTokenId();
            tokenId = GetTokenId();
            // Sends the userId field as it stands; this method never assigns it.
            var configList = await webRepository.GetConfigs(tokenId, appVersion, userId, organisation);

            // A null or empty download leaves the existing configs untouched, so a failed or empty
            // response does not wipe them.
            if (configList != null && configList.Any())
            {
                // The filter runs before Cleanup. If no item has CategoryId 12, the table is still
                // cleared and nothing is inserted.
                configList = configList.Where(x => x.CategoryId == 12).ToList();
                configDbRepository.Cleanup();
                configDbRepository.Insert(configList);
            }
        }

        #endregion

        #region Get Operations

        #region Product Master

        /// <summary>
        /// Same pattern as the other list getters: query the local table, then keep only rows of
        /// the resolved organisation. When no id resolves, rows with a non-null OrganisationId
        /// never match.
        /// </summary>
        public async Task<List<ControlFacade>> GetControls(string type)
        {
            var organisationId = await GetOrganizationId();
            return dbRepository.GetControls(type)
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        /// <summary>
        /// The code match is done by the database repository; this layer only narrows the matches
        /// to the current organisation.
        /// </summary>
        public async Task<List<ControlFacade>> GetControlsByQrBarCode(List<string> typesList, string qrBarCode)
        {
            var organisationId = await GetOrganizationId();
            return dbRepository.GetControlsByQrBarcode(typesList, qrBarCode)
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        /// <summary>
        /// A non-empty dimList selects the query by dimensions; a null or empty list falls back to
        /// the query by types only.
        /// </summary>
        public async Task<List<ControlFacade>> GetControls(List<string> typesList, List<string> dimList = null)
        {
            var organisationId = await GetOrganizationId();
            List<ControlFacade> result = null;
            if (dimList != null && dimList.Any())
            {
                result = dbRepository.GetControlsByDim(typesList, dimList);
            }
            else
            {
                result = dbRepository.GetControls(typesList);
            }

            // The organisation filter runs in memory after the query, whichever branch supplied
            // the rows.
            result = result
                .Where(x => x.OrganisationId == organisationId)
                .ToList();

            return result;
        }

        /// <summary>
        /// Returns null when no control is found or it belongs to another organisation, so callers
        /// cannot tell these cases apart.
        /// </summary>
        public async Task<ControlFacade> GetControl(long parentControlId, List<string> typesList)
        {
            var organisationId = await GetOrganizationId();
            var result = dbRepository.GetControl(parentControlId, typesList);
            return result?.OrganisationId == organisationId ? result : null;
        }

        /// <summary>
        /// Location counterpart of GetControls(string), filtered to the current organisation.
        /// </summary>
        public async Task<List<LocationFacade>> GetLocations(string type)
        {
            var organisationId = await GetOrganizationId();
            return dbRepository.GetLocation(type)
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        /// <summary>
        /// Location rows matching the scanned code, narrowed to the current organisation.
        /// </summary>
        public async Task<List<LocationFacade>> GetLocationByQrBarcode(List<string> typesList, string qrBarcode)
        {
            var organisationId = await GetOrganizationId();
            return dbRepository.GetLocationByQrBarcode(typesList, qrBarcode)
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        /// <summary>
        /// Same dimension switch as the control overload: a non-empty dimList picks the dimension
        /// query, otherwise the types-only query runs.
        /// </summary>
        public async Task<List<LocationFacade>> GetLocations(List<string> typesList, List<string> dimList = null)
        {
            var organisationId = await GetOrganizationId();
            List<LocationFacade> result = null;
            if (dimList != null && dimList.Any())
            {
                result = dbRepository.GetLocationByDims(typesList, dimList);
            }
            else
            {
                result = dbRepository.GetLocation(typesList);
            }
            result = result
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
            return result;
        }


        /// <summary>
        /// The null-conditional access makes a missing location give null instead of throwing.
        /// </summary>
        public async Task<LocationFacade> GetLocation(long locationId, List<string> typesList)
        {
            var organisationId = await GetOrganizationId();
            var result = dbRepository.GetLocation(locationId, typesList);
            return result?.OrganisationId == organisationId ? result : null;
        }

        #endregion

        #region Control Object

        /// <summary>
        /// Control objects scoped to a process and location, then filtered to the current
        /// organisation.
        /// </summary>
        public async Task<List<ControlObjectFacade>> GetControls(string type, long processId, long locationId)
        {
            var organisationId = await GetOrganizationId();
            return dbRepository.GetControls(type, processId, locationId)
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        /// <summary>
        /// The dimList switch matches the other overloads; processId and locationId go unchanged to
        /// both queries.
        /// </summary>
        public async Task<List<ControlObjectFacade>> GetControls(List<string> typesList, long processId, long locationId, List<string> dimList = null)
        {
            var organisationId = await GetOrganizationId();
            List<ControlObjectFacade> result = null;
            if (dimList != null && dimList.Any())
            {
                result = dbRepository.GetControlsByDims(typesList, processId, locationId, dimList);
            }
            else
            {
                result = dbRepository.GetControls(typesList, processId, locationId);
            }
            result = result
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
            return result;
        }

        #endregion

        #region Warehouse

        /// <summary>
        /// Passes the organisation id straight to the query instead of filtering afterwards; .Value
        /// requires GetOrganizationId to have resolved an id.
        /// </summary>
        public async Task<List<Warehouse>> GetWarehouses()
        {
            var organisationId = await GetOrganizationId();
            return dbRepository.GetWarehouses(organisationId.Value);
        }

        /// <summary>
        /// Delegates storage of the warehouse to the database repository, with no organisation
        /// check at this layer.
        /// </summary>
        public void SetWarehouse(Warehouse warehouse)
        {
            dbRepository.SetWarehouse(warehouse);
        }

        /// <summary>
        /// The caller supplies the organisation id here; it is not resolved from settings.
        /// </summary>
        public Warehouse GetWarehouse(long organisationId)
        {
             return dbRepository.GetWarehouse(organisationId);
        }

        #endregion

        #region Location Object

        /// <summary>
        /// Location objects for a process, filtered in memory to the current organisation.
        /// </summary>
        public async Task<List<LocationObjectFacade>> GetLocations(long processId, string type)
        {
            var organisationId = await GetOrganizationId();
            return dbRepository.GetLocations(processId, type)
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        /// <summary>
        /// A non-empty dimList selects the dimension query; in both branches the result is then
        /// narrowed to the current organisation.
        /// </summary>
        public async Task<List<LocationObjectFacade>> GetLocations(long processId, List<string> typesList, List<string> dimList = null)
        {
            var organisationId = await GetOrganizationId();
            List<LocationObjectFacade> result = null;
            if (dimList != null && dimList.Any())
            {
                result = dbRepository.GetLocationsByDims(processId, typesList, dimList);
            }
            else
            {
                result = dbRepository.GetLocations(processId, typesList);
            }
            result = result
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
            return result;
        }

        /// <summary>
        /// Unlike the list-based overload below, this one reads OrganisationId without a
        /// null-conditional.
        /// </summary>
        public async Task<ControlObjectFacade> GetControl(string type, long processId, long locationId)
        {
            var organisationId = await GetOrganizationId();
            var result = dbRepository.GetControl(type, processId, locationId);
            return result.OrganisationId == organisationId ? result : null;
        }

        /// <summary>
        /// A non-empty dimList picks the dimension lookup. A missing row or a foreign organisation
        /// both give null.
        /// </summary>
        public async Task<ControlObjectFacade> GetControl(List<string> typesList, long processId, long locationId, List<string> dimList = null)
        {
            var organisationId = await GetOrganizationId();
            ControlObjectFacade result;
            if (dimList != null && dimList.Any())
            {
                result = dbRepository.GetControlByDims(typesList, processId, locationId, dimList);
            }
            else
            {
                result = dbRepository.GetControl(typesList, processId, locationId);
            }

            return result?.OrganisationId == organisationId ? result : null;
        }

        /// <summary>
        /// Any number of control ids can be passed; the rows found are filtered to the current
        /// organisation.
        /// </summary>
        public async Task<List<Control>> GetControls(params long[] controls)
        {
            var organisationId = await GetOrganizationId();
            return dbRepository.GetControls(controls)
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        #endregion

        #region Question

        /// <summary>
        /// Questions for one object, control and location, filtered to the current organisation.
        /// </summary>
        public async Task<List<QuestionFacade>> GetQuestions(long objectId, long controlId, long locationId, string type)
        {
            var organisationId = await GetOrganizationId();
            return dbRepository.GetQuestions(objectId, controlId, locationId, type)
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        /// <summary>
        /// Same dimension switch as the other overloads; the organisation filter applies to both
        /// branches.
        /// </summary>
        public async Task<List<QuestionFacade>> GetQuestions(long objectId, long controlId, long locationId, List<string> typesList, List<string> dimList = null)
        {
            var organisationId = await GetOrganizationId();
            List<QuestionFacade> result;
            if (dimList != null && dimList.Any())
            {
                result = dbRepository.GetQuestionsByDims(objectId, controlId, locationId, typesList, dimList);
            }
            else
            {
                result = dbRepository.GetQuestions(objectId, controlId, locationId, typesList);
            }
            result = result
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
            return result;

        }

        #endregion

        #region Object

        /// <summary>
        /// The organisation check decides between the object and null.
        /// </summary>
        public async Task<Object> GetObject(long objectId, long locationId, long processId)
        {
            var organisationId = await GetOrganizationId();
            var result = dbRepository.GetObject(objectId, locationId, processId);
            return result.OrganisationId == organisationId ? result : null;
        }

        /// <summary>
        /// Objects under a parent control at a location, filtered to the current organisation.
        /// </summary>
        public async Task<List<Object>> GetObjects(long locationId, long parentControlId, List<string> typesList)
        {
            var organisationId = await GetOrganizationId();
            return dbRepository.GetObjects(locationId, parentControlId, typesList)
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        #endregion

        #region Question Detail

        /// <summary>
        /// Returns the question details only when they belong to the current organisation,
        /// otherwise null.
        /// </summary>
        public async Task<QuestionDetails> GetQuestion(long questionId, long locationId, long objectId, long controlId, long parentControlId)
        {
            var organisationId = await GetOrganizationId();
            var result = dbRepository.GetQuestion(questionId, locationId, objectId, controlId, parentControlId);
            return result.OrganisationId == organisationId ? result : null;

        }

        #endregion

        #region Category

        /// <summary>
        /// parentControlId is optional and is passed on as null when omitted.
        /// </summary>
        public async Task<Category> GetCategory(long questionId, long locationId, long objectId, long controlId, long categoryId, long? parentControlId = null)
        {
            var organisationId = await GetOrganizationId();
            var result = dbRepository.GetCategory(questionId, locationId, objectId, controlId, categoryId, parentControlId);
            return result.OrganisationId == organisationId ? result : null;
        }

        /// <summary>
        /// Looks up by id alone. The organisation id is resolved but not used to check the result.
        /// </summary>
        public async Task<Category> GetCategory(long id)
        {
            await GetOrganizationId();
            return dbRepository.GetCategory(id);
        }

        #endregion

        #region Suggestion Section

        /// <summary>
        /// Gets the suggestions for the given category, limited to the current organisation.
        /// </summary>
        public async Task<List<Suggestion>> GetSuggestions(long categoryId, long? controlId = null, long? parentControlId = null, long? locationId = null)
        {
            var organisationId = await GetOrganizationId();
            return dbRepository.GetSuggestions(categoryId, controlId, parentControlId, locationId)
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        #endregion

        #region Related Issues

        /// <summary>
        /// The related-issue configs for the given id come from the config table and are then
        /// narrowed to the current organisation.
        /// </summary>
        public async Task<List<Config>> GetRelatedIssues(long loqId)
        {
            var organisationId = await GetOrganizationId();
            return (await configDbRepository.GetRelatedIssues(loqId))
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        #endregion

        #region Buffer Area

        /// <summary>
        /// Keeps the first config of the current organisation. With no match, FirstOrDefault gives
        /// null.
        /// </summary>
        public async Task<Config> GetBufferScannerConfig()
        {
            var organisationId = await GetOrganizationId();
            return (await configDbRepository.GetBufferScannerConfig())
                .Where(x => x.OrganisationId == organisationId)
                .FirstOrDefault();
        }

        #endregion

        #region Best Before Date

        /// <summary>
        /// Returns the first matching config, or null, without interpreting its value.
        /// </summary>
        public async Task<Config> GetBestBeforeDate()
        {
            var organisationId = await GetOrganizationId();
            return (await configDbRepository.GetBestBeforeDate())
                .Where(x => x.OrganisationId == organisationId)
                .FirstOrDefault();
        }

        #endregion

        #region DWIN-59

        /// <summary>
        /// Returns every matching config for the organisation, not just the first, so callers may
        /// receive several entries.
        /// </summary>
        public async Task<List<Config>> GetOrderCloseFromPO()
        {
            var organisationId = await GetOrganizationId();
            return (await configDbRepository.GetOrderCloseFromPO())
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        #endregion

        #region DWIN-63

        /// <summary>
        /// Same list pattern: the config query, then the organisation filter.
        /// </summary>
        public async Task<List<Config>> GetFilterOutPO()
        {
            var organisationId = await GetOrganizationId();
            return (await configDbRepository.GetFilterOutPO())
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        #endregion

        #region DWIN-64

        /// <summary>
        /// Same list pattern as the other configs read as lists.
        /// </summary>
        public async Task<List<Config>> GetIssueCreationFromPO()
        {
            var organisationId = await GetOrganizationId();
            return (await configDbRepository.GetIssueCreationFromPO())
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        #endregion

        #region DWIN-79

        /// <summary>
        /// Turns the organisation's config into a scanner type, defaulting to SSCC.
        /// </summary>
        public async Task<ScannerType> GetScanTriggerType()
        {
            var organisationId = await GetOrganizationId();
            var config = (await configDbRepository.GetScanTriggerType())
                .Where(x => x.OrganisationId == organisationId)
                .FirstOrDefault();

            // SSCC is the fallback for a missing config and for any value other than the two
            // checked below.
            ScannerType scannerTriggerType = ScannerType.SSCC;

            if (config != null)
            {
                // The comparison is ordinal and case-sensitive. For example, "GTIN" gives GTIN,
                // "ALL" gives ALL, and "gtin" or "SSCC" leave SSCC.
                if (config.Value == "GTIN")
                {
                    scannerTriggerType = ScannerType.GTIN;
                }
                else if (config.Value == "ALL")
                {
                    scannerTriggerType = ScannerType.ALL;
                }
            }

            return scannerTriggerType;
        }

        /// <summary>
        /// Unlike GetScanTriggerType, no config means no default scan type, so null is returned.
        /// </summary>
        public async Task<ScannerType?> GetDefaultScanType()
        {
            var organisationId = await GetOrganizationId();
            var config = (await configDbRepository.GetDefaultScanType())
                .Where(x => x.OrganisationId == organisationId)
                .FirstOrDefault();
            ScannerType? scannerType = null;

            if (config != null)
            {
                // Only "GTIN" and "SSCC" map to a value. "ALL" or any other string gives null
                // here, even though the trigger type accepts ALL.
                if (config.Value == "GTIN")
                {
                    scannerType = ScannerType.GTIN;
                }
                else if (config.Value == "SSCC")
                {
                    scannerType = ScannerType.SSCC;
                }
            }

            return scannerType;
        }

        #endregion

        #region DWIN-65

        /// <summary>
        /// List of matching configs for the current organisation.
        /// </summary>
        public async Task<List<Config>> GetGoodsReceiptFromPO()
        {
            var organisationId = await GetOrganizationId();
            return (await configDbRepository.GetGoodsReceiptFromPO())
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        /// <summary>
        /// Same list pattern, applied to the line-level config.
        /// </summary>
        public async Task<List<Config>> GetGoodsReceiptLineFromPO()
        {
            var organisationId = await GetOrganizationId();
            return (await configDbRepository.GetGoodsReceiptLineFromPO())
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        #endregion

        #region DWIN-87

        /// <summary>
        /// Returns all matching configs for the organisation.
        /// </summary>
        public async Task<List<Config>> GetConfirmDespatchAdviceFromPO()
        {
            var organisationId = await GetOrganizationId();
            return (await configDbRepository.GetConfirmDespatchAdviceFromPO())
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        #endregion

        #region DWIN-88

        /// <summary>
        /// Same list pattern: the config query, then the organisation filter.
        /// </summary>
        public async Task<List<Config>> GetConfirmFromPO()
        {
            var organisationId = await GetOrganizationId();
            return (await configDbRepository.GetConfirmFromPO())
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        #endregion

        #region DWIN-61

        /// <summary>
        /// Configs for the current organisation from the corresponding query.
        /// </summary>
        public async Task<List<Config>> GetGoodsReceiptFromDesAdv()
        {
            var organisationId = await GetOrganizationId();
            return (await configDbRepository.GetGoodsReceiptFromDesAdv())
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        #endregion

        #region DWIN-62

        /// <summary>
        /// Same list pattern as the neighbouring methods.
        /// </summary>
        public async Task<List<Config>> GetConfirmFromDesAdv()
        {
            var organisationId = await GetOrganizationId();
            return (await configDbRepository.GetConfirmFromDesAdv())
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }

        #endregion

        #region DWIN-66

        /// <summary>
        /// Same list pattern as the neighbouring methods.
        /// </summary>
        public async Task<List<Config>> GetIssueCreationFromDesAdv()
        {
            var organisationId = await GetOrganizationId();
            return (await configDbRepository.GetIssueCreationFromDesAdv())
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }
        #endregion

        #region DWIN-117
        /// <summary>
        /// The first matching config's value is turned into a PODataLines model through GetValue;
        /// with no config the result is null.
        /// </summary>
        public async Task<PODataLines> GetDesAdvHeaderDataLines()
        {
            var organisationId = await GetOrganizationId();

            var config = (await configDbRepository.GetDesAdvHeaderDataLines())
                .Where(x => x.OrganisationId == organisationId)
                .FirstOrDefault();

            if (config != null)
            {
                return config.GetValue<PODataLines>();
            }

            return null;
        }

        /// <summary>
        /// Detail counterpart of GetDesAdvHeaderDataLines, with the same null result when no config
        /// matches.
        /// </summary>
        public async Task<PODataLines> GetDesAdvDetailDataLines()
        {
            var organisationId = await GetOrganizationId();

            var config = (await configDbRepository.GetDesAdvDetailDataLines())
                .Where(x => x.OrganisationId == organisationId)
                .FirstOrDefault();

            if (config != null)
            {
                return config.GetValue<PODataLines>();
            }

            return null;
        }

        #endregion

        #region DWIN-127
        /// <summary>
        /// Returns every matching config of the organisation as a list.
        /// </summary>
        public async Task<List<Config>> GetDependentCategories()
        {
            var organisationId = await GetOrganizationId();
            return (await configDbRepository.GetDependentCategories())
                .Where(x => x.OrganisationId == organisationId)
                .ToList();
        }
        #endregion

        #region DWIN-313

        /// <summary>
        /// Returns the raw first config for the organisation, or null, leaving its interpretation
        /// to the caller.
        /// </summary>
        public async Task<Config> GetMenuItems()
        {
            var organisationId = await GetOrganizationId();
            return (await configDbRepository.GetMenuItems())
                .Where(x => x.OrganisationId == organisationId)
                .FirstOrDefault();
        }
        #endregion

        #region DWIN-314

        /// <summary>
        /// Same single-config pattern as GetMenuItems.
        /// </summary>
        public async Task<Config> GetTabs()
        {
            var organisationId = await GetOrganizationId();
            return (await configDbRepository.GetTabs())
                .Where(x => x.OrganisationId == organisationId)
                .FirstOrDefault();
        }

        #endregion

        #region DWIN-313

        /// <summary>
        /// Turns the first matching config into a Brand model, or returns null when none exists.
        /// </summary>
        public async Task<Brand> GetBranding()
        {
            var organisationId = await GetOrganizationId();

            var config = (await configDbRepository.GetBranding())
                .Where(x => x.OrganisationId == organisationId)
                .FirstOrDefault();

            if (config != null)
            {
                return config.GetValue<Brand>();
            }

            return null;
        }

        #endregion

        #region DWIN-128

        /// <summary>
        /// PO header layout, read the same way as the despatch advice header.
        /// </summary>
        public async Task<PODataLines> GetPOHeaderDataLines()
        {
            var organisationId = await GetOrganizationId();

            var config = (await configDbRepository.GetPOHeaderDataLines())
                .Where(x => x.OrganisationId == organisationId)
                .FirstOrDefault();

            if (config != null)
            {
                return config.GetValue<PODataLines>();
            }

            return null;
        }

        /// <summary>
        /// PO detail layout; null when the organisation has no such config.
        /// </summary>
        public async Task<PODataLines> GetPODetailDataLines()
        {
            var organisationId = await GetOrganizationId();

            var config = (await configDbRepository.GetPODetailDataLines())
                .Where(x => x.OrganisationId == organisationId)
                .FirstOrDefault();

            if (config != null)
            {
                return config.GetValue<PODataLines>();
            }

            return null;
        }

        #endregion

        #region DWIN-135

        /// <summary>
        /// Never returns null when no config matches: a missing config and an unset Enabled both
        /// become Enabled = false.
        /// </summary>
        public async Task<BooleanEnabledModel> GetClearOutdatedTemporary()
        {
            var organisationId = await GetOrganizationId();
            var config = (await configDbRepository.GetClearOutdatedTemporary())
                .Where(x => x.OrganisationId == organisationId)
                .FirstOrDefault();

            if (config != null)
            {
                var outDatedModel = config.GetValue<BooleanEnabledModel>();
                // Enabled is nullable. Setting it to false means callers can read it as a plain
                // bool.
                if (!outDatedModel.Enabled.HasValue)
                {
                    outDatedModel.Enabled = false;
                }

                return outDatedModel;
            }

            return new BooleanEnabledModel
            {
                Enabled = false
            };
        }

        #endregion

        #region Order Types

        /// <summary>
        /// Order types are returned as the config repository gives them, with no organisation
        /// filter.
        /// </summary>
        public async Task<List<OrderType>> GetOrderTypes()
        {
            return await configDbRepository.GetOrderTypesConfig();
        }

        #endregion

        #endregion

        #region Rejection Section

        /// <summary>
        /// The null-conditional makes a missing question give null. A question of another
        /// organisation also gives null.
        /// </summary>
        public async Task<Question> GetQuestion(long loqId)
        {
            var organisationId = await GetOrganizationId();
            var result = dbRepository.GetQuestion(loqId);
            return result?.OrganisationId == organisationId ? result : null;
        }

        public async Task<List<Question>> GetQuestions(long loqId, long questionId, long processId)
        {
            var organisationId = await GetOrganizationId();
            // The organisation id goes into the query itself. An unresolved id is sent as 0
            // instead of null.
            return dbRepository.GetQuestions(loqId, questionId, processId, organisationId.HasValue ? organisationId.Value : 0);
        }

        #endregion

        /// <summary>
        /// Drops before creating, so the tables are rebuilt with their current definitions. The
        /// flag is passed on unchanged to both steps.
        /// </summary>
        public void Upgrade(bool dbUpgradeNeeded = false)
        {
            dbRepository.DropTable(dbUpgradeNeeded);
            dbRepository.CreateTable(dbUpgradeNeeded);
        }

        #region Helper

        /// <summary>
        /// Tries the id stored in settings first, then the stored organisation row. Returns null
        /// only when both give nothing.
        /// </summary>
        private async Task<long?> GetOrganizationId()
        {
            var organisationIdString = settingsRepository.GetSettingsValue(SettingsKeys.OrganizationId.ToString());
            if (!string.IsNullOrEmpty(organisationIdString))
            {
                long organisationId1 = 0;
                // TryParse sets the value to 0 on failure. For example, "42" returns 42, while
                // "abc" or "0" fall through to the organisation table.
                long.TryParse(organisationIdString, out organisationId1);
                if (organisationId1 != 0)
                {
                    return organisationId1;
                }
            }

            // Used when settings give no non-zero id. A missing organisation row makes the result
            // null.
            var organisation = await organizationDbRepository.GetOrganization();
            return organisation?.OrganisationId;
        }

        /// <summary>
        /// Reads the organisation straight from the organisation table, not from settings as
        /// GetOrganizationId does. With no organisation row it returns false.
        /// </summary>
        public async Task<bool> HasData()
        {
            var organisation = await organizationDbRepository.GetOrganization();
            return organisation != null ? dbRepository.HasData(organisation.OrganisationId) : false;
        }
        /// <summary>
        /// Passes the count straight through from the database repository.
        /// </summary>
        public int GetDBCount()
        {
            return dbRepository.GetDBCount();
        }
        #endregion
    }
}
