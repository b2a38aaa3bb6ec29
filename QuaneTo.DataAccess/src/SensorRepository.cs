/*
 * Serves sensor queries by checking the auth token and then delegating each call to a
 * SensorWebRepository built for the selected API. It keeps no local storage. The query methods
 * pass the base class's tokenId field along, while SendEventHubMeansurements goes straight to the
 * event hub with no token check.
 */
using Galnolio.DataAccess;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    public class SensorRepository : BaseRepository, ISensorRepository
    {
        private SensorWebRepository webRepository;

        /// <summary>
        /// The web repository is created once with the API selected at construction, so this
        /// instance keeps using that API.
        /// </summary>
        public SensorRepository(SQLite.SQLiteConnection connection, IAuthComponent authComponent)
            : base(connection, authComponent)
        {
            var apiType = this.GetSelectedApi();
            this.webRepository = new SensorWebRepository(apiType);
        }

        public async Task<CurrentSensorTemperaturesResponseResult> GetCurrentTemperatures(
            string appVersion,
            int organisationId,
            long? filterLocationId,
            long? filterObjectId,
            string filterName,
            bool? filterOffLimitsOnly,
            int page,
            int pageSize,
            SensorSortDirectionType sortDir,
            SensorSortExprType sortExpr)
        {
            await this.CheckTokenId();
            var res = await this.webRepository.GetCurrentTemperatures(tokenId, appVersion, organisationId, filterLocationId, filterObjectId, filterName, filterOffLimitsOnly, page, pageSize, sortDir, sortExpr);
            // Only the TemperaturesList of the response root is returned, and a null response
            // gives null instead of throwing.
            return res?.TemperaturesList;
        }

        public async Task<HistorySensorTemperaturesResponseResult> GetHistoryTemperatures(
            string appVersion,
            int organisationId,
            long sensorId,
            DateTime from,
            DateTime to,
            Action<ApiRequest, string> requestAction = null)
        {
            await this.CheckTokenId();
            // The optional requestAction is handed unchanged to the request that loads the
            // history.
            return await this.webRepository.GetHistoryTemperatures(tokenId, appVersion, organisationId, sensorId, from, to, requestAction);
        }

        public async Task<List<LocationFilterModel>> GetLocations(
            string appVersion,
            int organisationId,
            bool withoutRemoved = false)
        {
            await this.CheckTokenId();
            return await this.webRepository.GetLocations(tokenId, appVersion, organisationId, withoutRemoved);
        }

        public async Task<List<Object>> GetObjects(
            string appVersion,
            int organisationId,
            bool withoutRemoved = false)
        {
            await this.CheckTokenId();
            return await this.webRepository.GetObjects(tokenId, appVersion, organisationId, withoutRemoved);
        }

        public async Task SendEventHubMeansurements(
            int userId, 
            string deviceId, 
            string sensorId, 
            DateTime dateTime, 
            List<Tuple<DateTime, string, string>> dateTempHumidityList)
        {
            // No token check happens here, because the measurements go to the event hub using its
            // own connection details rather than the token-authenticated API.
            await this.webRepository.SendEventHubMeansurements(userId, deviceId, sensorId, dateTime, dateTempHumidityList);
        }
    }
}
