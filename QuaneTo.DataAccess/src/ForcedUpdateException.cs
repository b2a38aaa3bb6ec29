using System;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Raised when the installed app is older than the minimal version the server accepts.
    /// </summary>
    public class ForcedUpdateException : Exception
    {
        public ForcedUpdateException(AppVersionResponse appVersion)
            : base("The app must be updated.")
        {
            AppVersion = appVersion;
        }

        public AppVersionResponse AppVersion { get; set; }
    }
}
