using System;
using System.IO;

namespace Galnolio.DataAccess.Droid
{
    /// <summary>
    /// Folders of the app: on Android the personal folder is the app's private files folder,
    /// which holds the databases and logs.
    /// </summary>
    public class DroidPathHelper : IPathHelper
    {
        public string DatabaseDirectory => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        public string TemporaryDirectory => Path.GetTempPath();
    }
}
