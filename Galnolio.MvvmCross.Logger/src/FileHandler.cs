/*
 * Stores each message as a new text file in one directory, using the MvvmCross file store plugin
 * resolved at construction. Each file gets a GUID name, so every send writes a separate file. A
 * LogReader given the same directory can then list, read and delete these files.
 */
namespace Galnolio.MvvmCross.Logger
{
    using System;
    using System.IO;
    using global::MvvmCross.Plugins.File;

    public class FileHandler : ILogHandler
    {
        private IMvxFileStore fileStore;
        private readonly string directoryPath;

        public FileHandler(string directoryPath)
        {
            this.directoryPath = directoryPath;
            // Requires IMvxFileStore to be registered with Mvx before construction, and it is
            // resolved only once.
            this.fileStore = global::MvvmCross.Platform.Mvx.Resolve<IMvxFileStore>();
        }
        
        public void Send(string message, Action whenFinish, Action<Exception> whenError)
        {
            try
            {
                // Creates the directory if needed and an empty file, and then the message replaces
                // that file's contents.
                string filePath = this.CreateLogFileWriter();
                this.fileStore.WriteFile(filePath, message);

                // This call is inside the try, so an exception thrown by whenFinish is also passed
                // to whenError.
                if (whenFinish != null)
                    whenFinish();
            }
            catch (Exception ex)
            {
                if (whenError != null)
                    whenError(ex);
            }

        }
        
        public void Dispose()
        {
        }

        private string CreateLogFileWriter()
        {
            this.CreateLogDirectoryIfNotExists();

            // Produces a name of the form <guid>.txt inside directoryPath.
            var filename = string.Format("{0}.txt", Guid.NewGuid().ToString());
            var filePath = Path.Combine(this.directoryPath, filename);

            this.fileStore.WriteFile(Path.Combine(this.directoryPath, filename), string.Empty);

            return filePath;
        }

        private void CreateLogDirectoryIfNotExists()
        {
            if (!this.fileStore.Exists(this.directoryPath))
            {
                this.fileStore.EnsureFolderExists(this.directoryPath);
            }
        }
    }
}
