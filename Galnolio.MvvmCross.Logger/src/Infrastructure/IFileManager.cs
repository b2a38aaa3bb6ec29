/*
 * Declares file operations addressed by absolute path: creating a file, deleting one with a
 * success result, opening a stream, and listing the file names in a directory.
 */
namespace Galnolio.MvvmCross.Logger.Infrastructure
{
    using System.IO;

    public interface IFileManager
    {
        void CreateFile(string absolutePath);

        bool DeleteFile(string absolutePath);

        Stream GetStream(string absolutePath);

        string[] GetFileNames(string directoryPath);
    }
}
