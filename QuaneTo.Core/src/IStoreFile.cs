/*
 * Named file storage: an existence check, an async save from a stream, path lookup and removal,
 * each with a canBeShared flag that defaults to false.
 */
using System.IO;
using System.Threading.Tasks;

namespace QuaneTo.Core
{
    public interface IStoreFile
    {
        bool IsFileExists(string fileName, bool canBeShared = false);
        Task SaveFile(Stream stream, string fileName, bool canBeShared = false);

        string GetFilePath(string fileName, bool canBeShared = false);
        void RemoveFile(string fileName, bool canBeShared = false);
    }
}
