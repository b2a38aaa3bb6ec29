/*
 * Gives access to stored log files in one directory through the MvvmCross file store plugin:
 * listing them, reading one as text, and deleting one. CombinedHandler uses it to resend stored
 * logs and then delete them.
 */
namespace Galnolio.MvvmCross.Logger
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using global::MvvmCross.Plugins.File;

    public class LogReader : ILogReader
    {
        private readonly string directoryPath;

        private IMvxFileStore fileStore;

        public LogReader(string directoryPath)
        {
            this.directoryPath = directoryPath;
            this.fileStore = global::MvvmCross.Platform.Mvx.Resolve<IMvxFileStore>();
        }

        public List<string> GetLogFiles()
        {
            // A missing folder yields an empty list rather than an error, so a drain with nothing
            // stored ends at once.
            if (this.fileStore.FolderExists(this.directoryPath))
                return this.fileStore.GetFilesIn(this.directoryPath).ToList();

            return new List<string>();
        }

        public void RemoveLogFile(string filename)
        {
            // The name is combined with the directory, so names are treated as relative to it.
            var path = Path.Combine(this.directoryPath, filename);
            this.fileStore.DeleteFile(path);
        }

        public string GetLogFromFile(string filename)
        {
            string result;
            var path = Path.Combine(this.directoryPath, filename);
            // Returns whatever TryReadTextFile places in its out parameter.
            this.fileStore.TryReadTextFile(path, out result);

            return result;
        }
    }
}
