using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using QuaneTo.Core;
using QuaneTo.DataAccess;
using Xamarin.Essentials;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Reads, picks and opens files. A bare file name is a media file the app keeps in the public
    /// DCIM/Camera folder, where DroidMediaComponent saves photos and videos.
    /// </summary>
    public class FileService : IFileService
    {
        public async Task<string> GetBase64FromPath(string filePath)
        {
            var bytes = await Task.Run(() => File.ReadAllBytes(GetFullPath(filePath)));
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Returns the picked file's path, or null when the picker is cancelled.
        /// </summary>
        public async Task<string> PickFile()
        {
            var fileResult = await FilePicker.PickAsync();
            return fileResult?.FullPath;
        }

        public Task<Stream> GetFileStream(string path)
        {
            return Task.FromResult<Stream>(File.OpenRead(GetFullPath(path)));
        }

        public void OpenFile(string path)
        {
            var uri = Android.Net.Uri.Parse("file://" + GetFullPath(path));
            StartViewActivity(uri, MimeTypeHelper.GetMimeType(path));
        }

        public void OpenUrl(string url)
        {
            StartViewActivity(Android.Net.Uri.Parse(url), null);
        }

        private string GetFullPath(string path)
        {
            if (Path.IsPathRooted(path))
            {
                return path;
            }

            var dcim = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath;
            return Path.Combine(dcim, "Camera", path);
        }

        /// <summary>
        /// Hands the file or address to the app that views it; NewTask because it is started from
        /// the application context.
        /// </summary>
        private void StartViewActivity(Android.Net.Uri uri, string mimeType)
        {
            var intent = new Intent(Intent.ActionView);
            if (mimeType != null)
            {
                intent.SetDataAndType(uri, mimeType);
            }
            else
            {
                intent.SetData(uri);
            }
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.GrantReadUriPermission);
            Application.Context.StartActivity(intent);
        }
    }
}
