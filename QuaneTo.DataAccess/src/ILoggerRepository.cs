using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for sending and reading logs.
    /// </summary>
    public interface ILoggerRepository : IBaseRepository
    {
        Task SendLogs(List<Log> logs);
        Task<List<Log>> GetLogs(string appVersion);
    }
}
