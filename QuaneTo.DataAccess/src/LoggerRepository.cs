/*
 * Passes log uploads and log queries to a LoggerWebRepository built from the selected API.
 * SendLogs forwards the logs at once, while GetLogs first awaits CheckTokenId and reads the token
 * only afterwards.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    public class LoggerRepository : BaseRepository, ILoggerRepository
    {
        private readonly LoggerDbRepository dbRepository;
        private readonly LoggerWebRepository webRepository;

        public LoggerRepository(SQLite.SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent)
        {
            var selectedApi = GetSelectedApi();
            webRepository = new LoggerWebRepository(selectedApi);
        }

        public async Task SendLogs(List<Log> logs)
        {
            await webRepository.SendLogs(logs);
        }

        public async Task<List<Log>> GetLogs(string appVersion)
        {
            await CheckTokenId();
            // Read after the check, so the token current after CheckTokenId is passed on.
            tokenId = GetTokenId();

            return await webRepository.GetLogs(tokenId, appVersion);
        }
    }
}
