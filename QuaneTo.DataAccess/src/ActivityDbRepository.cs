/*
 * Keeps the local SQLite copy of activities in step with status changes, and returns an
 * organisation's activities with each one's status type filled in from the stored status list.
 * Both methods take the same lock object as the other activity database repositories before
 * touching the connection, so the read-then-update in the status change cannot interleave with
 * their reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class ActivityDbRepository
        : BaseDbRepository<Activity>
    {
        public ActivityDbRepository(SQLiteConnection connection)
            : base(connection)
        {
        }

        /// <summary>
        /// Updates the local activity's ActivityStatusCodeID and StatusText
        /// </summary>
        /// <param name="activityId">Local Activity's ActivityId</param>
        /// <param name="statusCodeID">Status StatusCodeID to set</param>
        public void UpdateActivityStatus(long activityId, long statusCodeID)
        {
            lock (BaseDatabaseLock.DatabaseLock)
            {
                var s = Connection.Table<ActivityStatus>().FirstOrDefault(x => x.StatusCodeID == statusCodeID);
                var a = Connection.Table<Activity>().FirstOrDefault(x => x.ActivityID == activityId);
                // If either the status code or the activity is missing locally, the method returns
                // without changing anything.
                if (s != null && a != null)
                {
                    a.StatusText = s.StatusText;
                    a.ActivityStatusCodeID = s.StatusCodeID;
                    // A status of the Completed type also sets the scheduled end date to today's
                    // local date at midnight; other types leave it as it was.
                    if(s.StatusCodeType == (int)ActivityStatusCodeTypeEnum.Completed)
                    {
                        a.ScheduledEndDate = DateTime.Today;
                    }
                    Connection.Update(a);
                }
            }
        }

        public List<Activity> GetAll(long organisationId)
        {
            lock (BaseDatabaseLock.DatabaseLock)
            {
                var l = Connection.Table<Activity>().Where(x => x.Organisation == organisationId).ToList();
                var statuses = Connection.Table<ActivityStatus>().Where(x => x.Organisation == organisationId).ToList();

                // When the organisation has no stored statuses, the activities are returned
                // without this enrichment step.
                if(l != null && l.Any() && statuses != null && statuses.Any())
                {
                    foreach (var loc in l)
                    {
                        var status = statuses.FirstOrDefault(x => x.StatusCodeID == loc.ActivityStatusCodeID);
                        if(status != null)
                        {
                            // A matching status with no type counts as Open. For example, an
                            // activity with ActivityStatusCodeID 7 whose status row has a null
                            // StatusCodeType gets Open. The value is set only on the returned
                            // objects and is not written back to the database.
                            loc.StatusCodeType = status.StatusCodeType.HasValue ? (ActivityStatusCodeTypeEnum)status.StatusCodeType.Value : ActivityStatusCodeTypeEnum.Open;
                        }
                    }
                }
               
                return l;
            }
        }
    }
}
