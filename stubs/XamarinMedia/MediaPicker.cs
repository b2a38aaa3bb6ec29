// Stand-in for the Xamarin.Mobile media component (Xamarin.Media.MediaPicker, StoreVideoOptions,
// VideoQuality, MediaFile): the camera app recording a video. What the camera records is asked of the
// person at the host (Android.App.HostInput): the path of a video file of this machine, copied to a
// new recording "VID_<date>_<time>" in the app's Movies folder, as the camera writes one. An empty answer
// is the recording cancelled (TaskCanceledException, as the component reports it).
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Xamarin.Media
{
    public enum VideoQuality
    {
        Low,
        Medium,
        High,
    }

    public class StoreVideoOptions
    {
        public VideoQuality Quality { get; set; } = VideoQuality.High;

        public TimeSpan DesiredLength { get; set; } = TimeSpan.FromMinutes(10);
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class MediaPicker
    {
        readonly Context context;

        public MediaPicker(Context context)
        {
            this.context = context;
        }

        public Task<MediaFile> TakeVideoAsync(StoreVideoOptions options)
        {
            var prompt = $"[camera] record a video ({options.Quality} quality, up to {options.DesiredLength}): path of the video the camera records";
            var question = prompt + " (empty: cancel)";
            string recorded;
            while (true)
            {
                recorded = HostInput.Read(question)?.Trim().Trim('"');
                if (string.IsNullOrEmpty(recorded))
                {
                    return Task.FromCanceled<MediaFile>(new System.Threading.CancellationToken(true));
                }
                if (File.Exists(recorded))
                {
                    break;
                }
                question = $"no file at {recorded}; " + prompt + " (empty: cancel)";
            }

            var folder = (context ?? Application.Context).GetExternalFilesDir("Movies").Path;
            var name = "VID_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
            var path = System.IO.Path.Combine(folder, name + System.IO.Path.GetExtension(recorded));
            for (var i = 1; File.Exists(path); i++)
            {
                path = System.IO.Path.Combine(folder, name + "-" + i + System.IO.Path.GetExtension(recorded));
            }
            File.Copy(recorded, path);
            return Task.FromResult(new MediaFile(path));
        }
    }
}
