/*
 * Holds one log record: app and system versions, the device, session and creation times, the user
 * and organisation, a path, and the message, stack trace and type of the entry.
 */
using System;

namespace QuaneTo.DataAccess
{
    public class Log
    {
        public string AppName { get; set; }

        public string AppVersion { get; set; }
        
        public string System { get; set; }

        public string SystemVersion { get; set; }

        public string DeviceType { get; set; }

        public string DeviceId { get; set; }

        /// <summary>
        /// Typed as DateTime, not as a string or a number.
        /// </summary>
        public DateTime SessionId { get; set; }

        public DateTime CreateDate { get; set; }

        public string Login { get; set; }

        public long UserId { get; set; }

        public string Organisation { get; set; }

        public long OrganisationId { get; set; }

        public string Path { get; set; }

        public string Message { get; set; }

        public string StackTrace { get; set; }

        public string Type { get; set; }
    }
}
