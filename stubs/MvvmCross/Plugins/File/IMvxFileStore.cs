// Stand-in for MvvmCross 5's File plugin (MvvmCross.Plugins.File): the contract and a store on the
// local file system. Relative paths are taken under BasePath, the app's own files folder.
using System.Collections.Generic;
using System.IO;

namespace MvvmCross.Plugins.File
{
    public interface IMvxFileStore
    {
        bool Exists(string path);

        bool FolderExists(string folderPath);

        bool TryReadTextFile(string path, out string contents);

        bool TryReadBinaryFile(string path, out byte[] contents);

        void WriteFile(string path, string contents);

        void WriteFile(string path, IEnumerable<byte> contents);

        bool DeleteFile(string path);

        string PathCombine(string items0, string items1);

        IEnumerable<string> GetFilesIn(string folderPath);

        void EnsureFolderExists(string folderPath);

        string NativePath(string path);
    }

    public class MvxFileStore : IMvxFileStore
    {
        public MvxFileStore(string basePath)
        {
            BasePath = basePath;
        }

        public string BasePath { get; }

        public string NativePath(string path)
        {
            return Path.IsPathRooted(path) ? path : Path.Combine(BasePath, path);
        }

        public bool Exists(string path)
        {
            return System.IO.File.Exists(NativePath(path));
        }

        public bool FolderExists(string folderPath)
        {
            return Directory.Exists(NativePath(folderPath));
        }

        public bool TryReadTextFile(string path, out string contents)
        {
            var fullPath = NativePath(path);
            contents = System.IO.File.Exists(fullPath) ? System.IO.File.ReadAllText(fullPath) : null;
            return contents != null;
        }

        public bool TryReadBinaryFile(string path, out byte[] contents)
        {
            var fullPath = NativePath(path);
            contents = System.IO.File.Exists(fullPath) ? System.IO.File.ReadAllBytes(fullPath) : null;
            return contents != null;
        }

        public void WriteFile(string path, string contents)
        {
            var fullPath = NativePath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            System.IO.File.WriteAllText(fullPath, contents);
        }

        public void WriteFile(string path, IEnumerable<byte> contents)
        {
            var fullPath = NativePath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            System.IO.File.WriteAllBytes(fullPath, System.Linq.Enumerable.ToArray(contents));
        }

        public bool DeleteFile(string path)
        {
            var fullPath = NativePath(path);
            if (!System.IO.File.Exists(fullPath))
            {
                return false;
            }
            System.IO.File.Delete(fullPath);
            return true;
        }

        public string PathCombine(string items0, string items1)
        {
            return Path.Combine(items0, items1);
        }

        public IEnumerable<string> GetFilesIn(string folderPath)
        {
            return Directory.GetFiles(NativePath(folderPath));
        }

        public void EnsureFolderExists(string folderPath)
        {
            Directory.CreateDirectory(NativePath(folderPath));
        }
    }
}
