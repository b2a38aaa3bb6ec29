using Android.App;

namespace Galnolio.DataAccess.Droid
{
    /// <summary>
    /// Folders of the app's private storage: its files folder holds the databases and logs, its
    /// cache folder the temporary files.
    /// </summary>
    public class DroidPathHelper : IPathHelper
    {
        public string DatabaseDirectory => Application.Context.FilesDir.AbsolutePath;

        public string TemporaryDirectory => Application.Context.CacheDir.AbsolutePath;
    }
}
