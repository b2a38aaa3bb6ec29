// Stand-in for the Universal Image Loader's DisplayImage: the image at an address is shown in an image
// view; a web image is downloaded once into the configured disk cache and shown from there. A file is
// shown at once; a download runs off the UI thread and the view gets the image on the UI thread. An
// image that cannot be had leaves the view as it was.
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Cache.Disc.Impl;

namespace Com.Nostra13.Universalimageloader.Core
{
    public partial class ImageLoader
    {
        static readonly HttpClient http = new HttpClient();

        public virtual void DisplayImage(string uri, ImageView imageAware)
        {
            if (uri.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                var path = uri.Substring("file://".Length);
                if (File.Exists(path))
                {
                    imageAware.SetImageURI(Android.Net.Uri.FromFile(new Java.IO.File(path)));
                }
                return;
            }
            Task.Run(async () =>
            {
                try
                {
                    var cached = await Download(uri);
                    AndroidSystem.RunOnUiThread(() => imageAware.SetImageURI(Android.Net.Uri.FromFile(new Java.IO.File(cached))));
                }
                catch (HttpRequestException)
                {
                }
                catch (IOException)
                {
                }
            });
        }

        async Task<string> Download(string uri)
        {
            var folder = (configuration?.DiskCache as UnlimitedDiskCache)?.CacheDir.AbsolutePath ?? Path.GetTempPath();
            string name;
            using (var sha = SHA256.Create())
            {
                name = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(uri))).Replace("-", string.Empty);
            }
            var path = Path.Combine(folder, name);
            if (!File.Exists(path))
            {
                File.WriteAllBytes(path, await http.GetByteArrayAsync(uri));
            }
            return path;
        }
    }
}
