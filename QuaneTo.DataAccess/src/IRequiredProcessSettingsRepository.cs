/*
 * Declares required process settings per organisation, optionally narrowed by location and parent
 * process, and shared category values keyed by organisation, location, parent process and shared
 * category id. Fetching takes the organisation as a string, while reads use long ids.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for the required process settings and shared category values.
    /// </summary>
    public interface IRequiredProcessSettingsRepository : IBaseRepository
    {
        Task FetchRequiredProcessSettings(string appVersion, string organisation);
        Task<List<RequiredProcessSettings>> GetRequiredProcessSettings( long organisationId, long? locationId = null, long? parentProcessId = null);
        void UpdateRequiredProcessSettings(RequiredProcessSettings requiredProcessSettings);
        void UpdateRequiredProcessSettings(List<RequiredProcessSettings> requiredProcessSettings);
        /// <summary>
        /// A shared category value can be saved asynchronously from its four key ids and a string,
        /// or synchronously from a whole settings record.
        /// </summary>
        Task SaveSharedCategoryValue(long organisationId, long locationId, long parentProcessId, long sharedCategoryId, string sharedCategoryValue);
        void SaveSharedCategoryValue(RequiredProcessSettings requiredProcessSettings);
        Task<SharedCategoryModel> GetSharedCategoryValue(long organisationId, long locationId, long parentProcessId, long sharedCategoryId);
        Task ClearSharedCategoriesValue(long organisationId, long locationId, long parentProcessId);
    }
}
