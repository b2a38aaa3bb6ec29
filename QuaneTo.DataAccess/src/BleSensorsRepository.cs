/*
 * Forwards sensor readings to the web repository built for the API type in settings. Unlike the
 * chat repository, it never calls CheckTokenId, so no token is checked or sent.
 */
using System;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class BleSensorsRepository : BaseRepository, IBleSensorsRepository
    {
        private BleSensorsWebRepository webRepository;
        public BleSensorsRepository(SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent)
        {
            // The web repository is built once from the current setting, so a later ChangeApi does
            // not reach this instance.
            var type = GetSelectedApi();
            webRepository = new BleSensorsWebRepository(type);
        }

        public async Task SendMeasurement(CurrentSensorTemperaturesData measurment, 
            string userName,
            string deviceId)
        {
            await webRepository.SendMeasurement(measurment,
                                                      userName,
                                                      deviceId);
        }
    }
}
