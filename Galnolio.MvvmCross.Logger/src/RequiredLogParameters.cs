/*
 * Supplies a fixed set of eight parameters describing the device, app and session, in a fixed
 * order, which DefaultLogger reads at construction.
 */
namespace Galnolio.MvvmCross.Logger
{
    using System.Collections.Generic;
    
    public class RequiredLogParameters : IParameterator
    {
        public string DeviceId { get; set; }
        
        public string DeviceType { get; set; }

        public string SessionId { get; set; }

        public string AppId { get; set; }

        public string AppVersion { get; set; }

        public string System { get; set; }

        public string SystemVersion { get; set; }

        /// <summary>
        /// Sets the session threshold: DefaultLogger parses it back from the "LogLevel" entry and
        /// drops messages with lower levels.
        /// </summary>
        public LogLevel LogLevel { get; set; }

        public List<LogParameter> GetAll()
        {
            var all = new List<LogParameter>();
            // Properties left unset give entries with a null value.
            all.Add(new LogParameter("DeviceId", this.DeviceId));
            all.Add(new LogParameter("DeviceType", this.DeviceType));
            all.Add(new LogParameter("SessionId", this.SessionId));
            all.Add(new LogParameter("AppId", this.AppId));
            all.Add(new LogParameter("AppVersion", this.AppVersion));
            all.Add(new LogParameter("System", this.System));
            all.Add(new LogParameter("SystemVersion", this.SystemVersion));
            // Stored as the enum name so LogLevelExtensions.Parse can read it back; DefaultLogger
            // later overwrites this entry with each message's level.
            all.Add(new LogParameter("LogLevel", this.LogLevel.ToString()));

            return all;
        }
    }
}
