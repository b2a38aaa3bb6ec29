/*
 * Asynchronous media operations: checking for and saving named files, taking a watermarked picture
 * or a movie, or picking a gallery picture, each of the last three yielding a MediaFile; also
 * opens a file.
 */
using System.IO;
using System.Threading.Tasks;

namespace QuaneTo.Core
{
    public interface IMediaComponent
    {
        Task<bool> IsFileExists(string fileName);
        Task SaveStream(Stream stream, string fileName, bool isGalleryImage = false);
        void OpenFile(string fileName);

        Task<MediaFile> TakePicture(string watemark);
        Task<MediaFile> TakeMovie();
        Task<MediaFile> GalleryPicture();
    }
}
