/*
 * Asynchronous file access: base64 content from a path, picking a file and opening a stream, plus
 * opening a file or a URL.
 */
using System.IO;
using System.Threading.Tasks;

namespace QuaneTo.Core
{
    public interface IFileService
    {
        Task<string> GetBase64FromPath(string filePath);
        Task<string> PickFile();
        Task<Stream> GetFileStream(string path);
        void OpenFile(string path);
        void OpenUrl(string url);
    }
}
