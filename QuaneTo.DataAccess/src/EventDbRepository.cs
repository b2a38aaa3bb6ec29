/*
 * Reads and updates Event rows in the local SQLite database and deletes them per organisation.
 * GetEvents and UpdateEvent take Constants.DbLock around their work and release it in finally.
 */
using Galnolio;
using Galnolio.DataAccess;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    public class EventDbRepository : BaseDbRepository<Event>
    {

        public EventDbRepository(SQLiteConnection connection) : base(connection)
        {

        }

        public Task<List<Event>> GetEvents(string qrBarcode, bool isBacklog)
        {
            try
            {
                Constants.DbLock.WaitOne();
                List<Event> events = new List<Event>();
                // A non-empty barcode matches either the object or the question QR code, while a
                // null or empty barcode returns every event.
                if (!String.IsNullOrEmpty(qrBarcode))
                {
                    events = Connection.Table<Event>().Where(x => x.ObjectQRBarCode == qrBarcode || x.QuestionQRBarCode == qrBarcode).ToList();

                }
                else
                {
                    events = Connection.Table<Event>().ToList();
                }
                // The backlog filter runs in memory after the query. It keeps an event only when
                // IsBacklog and AddToBacklog are both set and true, so a null in either excludes
                // it.
                if (isBacklog)
                {
                    events = events.Where(x => x.IsBacklog != null && x.IsBacklog.Value &&
                                               x.AddToBacklog != null && x.AddToBacklog.Value).ToList();
                }

                return Task.FromResult(events);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public void UpdateEvent(int id, string answer, bool workInProgress)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // An unknown id changes nothing, and no row is created.
                var selectedEvent = Connection.Table<Event>().Where(x => x.ID == id).FirstOrDefault();
                if (selectedEvent != null)
                {
                    selectedEvent.Answer = answer;
                    selectedEvent.WorkInProgress = workInProgress;
                    Connection.Update(selectedEvent);
                }
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public void Cleanup(long organisationId)
        {
            Connection.Query<Event>("DELETE FROM Event WHERE Organisation = ?", organisationId);
        }
    }
}
