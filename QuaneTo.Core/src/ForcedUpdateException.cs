using System;
using QuaneTo.DataAccess;

namespace QuaneTo.Core
{
    /// <summary>
    /// Thrown when the installed version is below the server's minimum; carries the server's
    /// answer so the update flow knows the required version.
    /// </summary>
    public class ForcedUpdateException : Exception
    {
        public AppVersionResponse AppVersion { get; private set; }

        public ForcedUpdateException(AppVersionResponse appVersion) : base("The app version is below the required minimum")
        {
            AppVersion = appVersion;
        }
    }
}
