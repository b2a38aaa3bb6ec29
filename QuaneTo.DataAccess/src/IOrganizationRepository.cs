/*
 * Declares the organisation list, the current organisation, its blob data and the checks for
 * whether data must be fetched again. GetOrganization and GetBlobOrganisation take no id, so
 * arguments do not choose their organisation. The checks take ids as strings, while saving a last
 * update takes a long.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for the organisations, their blob files and the last update checks.
    /// </summary>
    public interface IOrganizationRepository : IBaseRepository
    {
        Task<bool> FetchOrganization(string appversion);
        Task<List<Organisation>> GetOrganizations();
        Task ChangeOrganization(long organizationId, string versionapp);
        Task<Organisation> GetOrganization();
        bool IsBlobOrganisationValid();
        Task<SharedResponse> BlobOrganisation(string appVersion, long organizationId);
        SharedResponse GetBlobOrganisation();
        /// <summary>
        /// The checks below cover data, required process settings, purchase orders and despatch
        /// advice, kinds that LastUpdateType also names.
        /// </summary>
        void SaveOrganisationLastUpdate(long organisationId, DateTime date, LastUpdateType lastUpdateType);
        Task<bool> IsFetchDataNeeded(string appVersion, string organisationId);
        /// <summary>
        /// The purchase order and despatch advice checks can be narrowed to a location; locationId
        /// defaults to null.
        /// </summary>
        Task<bool> IsPurchaseOrderFetchNeeded(string appVersion, string organisationId, string locationId = null);
        Task<bool> IsDespatchAdviceFetchNeeded(string appVersion, string organisationId, string locationId = null);
        Task<bool> IsFetchRequiredProcessSettingsNeeded(string appVersion, string organisationId);
        int GetDBCount();
    }
}
