/*
 * Reads current and historical temperatures for an int organisation id, lists sensor locations and
 * objects, and sends measurements; withoutRemoved defaults to false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for the temperature sensors and their readings.
    /// </summary>
    public interface ISensorRepository : IBaseRepository
    {
        /// <summary>
        /// Current readings are paged by page and pageSize and sorted by sortExpr in sortDir; each
        /// nullable filter may be passed as null.
        /// </summary>
        Task<CurrentSensorTemperaturesResponseResult> GetCurrentTemperatures( string appVersion, int organisationId, long? filterLocationId, long? filterObjectId, string filterName, bool? filterOffLimitsOnly, int page, int pageSize, SensorSortDirectionType sortDir, SensorSortExprType sortExpr);
        /// <summary>
        /// requestAction is an optional callback that receives an ApiRequest and a string.
        /// </summary>
        Task<HistorySensorTemperaturesResponseResult> GetHistoryTemperatures( string appVersion, int organisationId, long sensorId, DateTime from, DateTime to, Action<ApiRequest, string> requestAction = null);
        Task<List<LocationFilterModel>> GetLocations( string appVersion, int organisationId, bool withoutRemoved = false);
        Task<List<Object>> GetObjects( string appVersion, int organisationId, bool withoutRemoved = false);
        /// <summary>
        /// Takes no app version; each reading is a (DateTime, string, string) tuple, so its values
        /// are passed as strings.
        /// </summary>
        Task SendEventHubMeansurements( int userId, string deviceId, string sensorId, DateTime dateTime, List<Tuple<DateTime, string, string>> dateTempHumidityList);
    }
}
