/*
 * Declares the reads of master data and configuration. FetchData and FetchConfigs take the
 * organisation as a string and return no data, while the many Get methods take neither app version
 * nor organisation and return facades, configs or scanner settings. Most lookups come in pairs:
 * one overload takes a single type string, the other a list of types with an optional dimList.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for the master data (controls, locations, objects, questions, categories) and the configs.
    /// </summary>
    public interface IDataRepository : IBaseRepository
    {
        Task FetchData(string appVersion, string organisation);
        Task FetchConfigs(string appVersion, string organisation);
        /// <summary>
        /// The five GetControls overloads differ by argument shape: one type string, a list of
        /// types, types with process and location ids (returning ControlObjectFacade), or raw
        /// control ids (returning Control).
        /// </summary>
        Task<List<ControlFacade>> GetControls(string type);
        Task<List<ControlFacade>> GetControlsByQrBarCode(List<string> typesList, string qrBarCode);
        Task<List<ControlFacade>> GetControls(List<string> typesList, List<string> dimList = null);
        /// <summary>
        /// GetControl looks up by parent control id here, while the overloads with process and
        /// location ids return a ControlObjectFacade instead.
        /// </summary>
        Task<ControlFacade> GetControl(long parentControlId, List<string> typesList);
        Task<List<LocationFacade>> GetLocations(string type);
        Task<List<LocationFacade>> GetLocationByQrBarcode(List<string> typesList, string qrBarcode);
        Task<List<LocationFacade>> GetLocations(List<string> typesList, List<string> dimList = null);
        Task<LocationFacade> GetLocation(long locationId, List<string> typesList);
        Task<List<ControlObjectFacade>> GetControls(string type, long processId, long locationId);
        Task<List<ControlObjectFacade>> GetControls(List<string> typesList, long processId, long locationId, List<string> dimList = null);
        /// <summary>
        /// Warehouses are listed asynchronously but set and read synchronously, and GetWarehouse
        /// takes an organisation id, so the chosen warehouse is read back per organisation.
        /// </summary>
        Task<List<Warehouse>> GetWarehouses();
        void SetWarehouse(Warehouse warehouse);
        Warehouse GetWarehouse(long organisationId);
        Task<List<LocationObjectFacade>> GetLocations(long processId, string type);
        Task<List<LocationObjectFacade>> GetLocations(long processId, List<string> typesList, List<string> dimList = null);
        Task<ControlObjectFacade> GetControl(string type, long processId, long locationId);
        Task<ControlObjectFacade> GetControl(List<string> typesList, long processId, long locationId, List<string> dimList = null);
        /// <summary>
        /// params lets callers pass any number of control ids, including none.
        /// </summary>
        Task<List<Control>> GetControls(params long[] controls);
        Task<List<QuestionFacade>> GetQuestions(long objectId, long controlId, long locationId, string type);
        Task<List<QuestionFacade>> GetQuestions(long objectId, long controlId, long locationId, List<string> typesList, List<string> dimList = null);
        Task<Object> GetObject(long objectId, long locationId, long processId);
        Task<List<Object>> GetObjects(long locationId, long parentControlId, List<string> typesList);
        Task<QuestionDetails> GetQuestion(long questionId, long locationId, long objectId, long controlId, long parentControlId);
        /// <summary>
        /// This GetCategory overload locates a category by its question, location, object and
        /// control context, with parentControlId optional; the next one takes the category's own
        /// id.
        /// </summary>
        Task<Category> GetCategory(long questionId, long locationId, long objectId, long controlId, long categoryId, long? parentControlId = null);
        Task<Category> GetCategory(long id);
        Task<List<Suggestion>> GetSuggestions(long categoryId, long? controlId = null, long? parentControlId = null, long? locationId = null);
        Task<List<Config>> GetRelatedIssues(long loqId);
        /// <summary>
        /// The config getters take no arguments and return either one Config or a list of them,
        /// depending on the setting.
        /// </summary>
        Task<Config> GetBufferScannerConfig();
        Task<Config> GetBestBeforeDate();
        Task<List<Config>> GetOrderCloseFromPO();
        Task<List<Config>> GetFilterOutPO();
        Task<List<Config>> GetIssueCreationFromPO();
        /// <summary>
        /// GetScanTriggerType always yields a ScannerType, while GetDefaultScanType may yield null,
        /// which callers must handle.
        /// </summary>
        Task<ScannerType> GetScanTriggerType();
        Task<ScannerType?> GetDefaultScanType();
        Task<List<Config>> GetGoodsReceiptFromPO();
        Task<List<Config>> GetGoodsReceiptLineFromPO();
        Task<List<Config>> GetConfirmDespatchAdviceFromPO();
        Task<List<Config>> GetConfirmFromPO();
        Task<List<Config>> GetGoodsReceiptFromDesAdv();
        Task<List<Config>> GetConfirmFromDesAdv();
        Task<List<Config>> GetIssueCreationFromDesAdv();
        /// <summary>
        /// Despatch advice and purchase order header and detail line settings share the PODataLines
        /// type.
        /// </summary>
        Task<PODataLines> GetDesAdvHeaderDataLines();
        Task<PODataLines> GetDesAdvDetailDataLines();
        Task<List<Config>> GetDependentCategories();
        Task<Config> GetMenuItems();
        Task<Config> GetTabs();
        Task<Brand> GetBranding();
        Task<PODataLines> GetPOHeaderDataLines();
        Task<PODataLines> GetPODetailDataLines();
        Task<BooleanEnabledModel> GetClearOutdatedTemporary();
        Task<List<OrderType>> GetOrderTypes();
        Task<Question> GetQuestion(long loqId);
        Task<List<Question>> GetQuestions(long loqId, long questionId, long processId);
        /// <summary>
        /// Upgrade is synchronous, and its flag defaults to false.
        /// </summary>
        void Upgrade(bool dbUpgradeNeeded = false);
        Task<bool> HasData();
        int GetDBCount();
    }
}
