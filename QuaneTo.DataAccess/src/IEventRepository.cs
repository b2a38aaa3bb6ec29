/*
 * Fetches an organisation's events between two dates, reads them with an optional scanned code or
 * as backlog, and records an answer per int event id synchronously.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for the calendar events.
    /// </summary>
    public interface IEventRepository : IBaseRepository
    {
        Task<List<Event>> GetEvents(string qrBarcode = null, bool isBacklog = false);
        void UpdateEvent(int id, string answer, bool workInProgress);
        Task FetchEvents(string appVersion, long organisationId, DateTime dateFrom, DateTime dateTo);
    }
}
