// Stand-in for Xamarin.Essentials' media and file pickers (MediaPicker, FilePicker, FileResult,
// MediaPickerOptions): the camera, the gallery and the document picker. What they take from the
// world is asked of the person at the host (Android.App.HostInput): a path of this machine stands for
// the picture the camera sees or the file picked; an empty answer is the picker cancelled (null).
// A taken photo is a new file in Essentials' cache, as a camera writes one; a picked file is the
// person's own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;

namespace Xamarin.Essentials
{
    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public class FileResult
    {
        static readonly Dictionary<string, string> contentTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".png", "image/png" }, { ".gif", "image/gif" },
            { ".bmp", "image/bmp" }, { ".webp", "image/webp" }, { ".heic", "image/heic" }, { ".mp4", "video/mp4" },
            { ".3gp", "video/3gpp" }, { ".mov", "video/quicktime" }, { ".pdf", "application/pdf" }, { ".txt", "text/plain" },
            { ".csv", "text/csv" }, { ".doc", "application/msword" },
            { ".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { ".xls", "application/vnd.ms-excel" }, { ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { ".zip", "application/zip" },
        };

        public FileResult(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; }

        public string ContentType => contentTypes.TryGetValue(Path.GetExtension(FullPath), out var type) ? type : "application/octet-stream";

        public Task<Stream> OpenReadAsync()
        {
            return Task.FromResult<Stream>(File.OpenRead(FullPath));
        }
    }

    public static class MediaPicker
    {
        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null)
        {
            var seen = HostPicker.Ask($"[camera] take a photo{Named(options)}: path of the picture the camera sees");
            if (seen == null)
            {
                return Task.FromResult<FileResult>(null);
            }
            var photo = Path.Combine(Platform.CacheDirectory, Guid.NewGuid().ToString("N") + Path.GetExtension(seen));
            File.Copy(seen, photo);
            return Task.FromResult(new FileResult(photo));
        }

        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        {
            var picked = HostPicker.Ask($"[gallery] pick a photo{Named(options)}: its path");
            return Task.FromResult(picked == null ? null : new FileResult(picked));
        }

        static string Named(MediaPickerOptions options)
        {
            return string.IsNullOrEmpty(options?.Title) ? string.Empty : " (" + options.Title + ")";
        }
    }

    public static class FilePicker
    {
        public static Task<FileResult> PickAsync()
        {
            var picked = HostPicker.Ask("[file picker] pick a file: its path");
            return Task.FromResult(picked == null ? null : new FileResult(picked));
        }
    }

    /// <summary>A picker offers only files that exist: the question is asked again until the answer
    /// names one, or is empty (cancelled: null).</summary>
    static class HostPicker
    {
        internal static string Ask(string prompt)
        {
            var question = prompt + " (empty: cancel)";
            while (true)
            {
                var answer = HostInput.Read(question)?.Trim().Trim('"');
                if (string.IsNullOrEmpty(answer))
                {
                    return null;
                }
                if (File.Exists(answer))
                {
                    return Path.GetFullPath(answer);
                }
                question = $"no file at {answer}; " + prompt + " (empty: cancel)";
            }
        }
    }
}
