/*
 * Maps a file name's extension to a MIME type through a fixed lookup table, falling back to
 * application/octet-stream.
 */
using System.Collections.Generic;
using System.IO;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// MIME type of a file by its extension; unknown extensions give application/octet-stream.
    /// </summary>
    public static class MimeTypeHelper
    {
        /// <summary>
        /// Keys are lower-case with a leading dot, the shape Path.GetExtension gives after
        /// lowering; the dictionary uses the default case-sensitive comparer.
        /// </summary>
        private static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>
        {
            { ".jpg", "image/jpeg" },
            { ".jpeg", "image/jpeg" },
            { ".png", "image/png" },
            { ".gif", "image/gif" },
            { ".bmp", "image/bmp" },
            { ".webp", "image/webp" },
            { ".mp4", "video/mp4" },
            { ".3gp", "video/3gpp" },
            { ".mov", "video/quicktime" },
            { ".mp3", "audio/mpeg" },
            { ".pdf", "application/pdf" },
            { ".txt", "text/plain" },
            { ".csv", "text/csv" },
            { ".html", "text/html" },
            { ".doc", "application/msword" },
            { ".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { ".xls", "application/vnd.ms-excel" },
            { ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { ".ppt", "application/vnd.ms-powerpoint" },
            { ".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
            { ".zip", "application/zip" }
        };

        public static string GetMimeType(string fileName)
        {
            // null becomes an empty string first, so ToLowerInvariant is never called on null;
            // "Scan.PDF" gives ".pdf", and a name with no extension gives an empty string.
            var extension = Path.GetExtension(fileName ?? string.Empty).ToLowerInvariant();
            // Only the last extension counts: "backup.tar.gz" gives ".gz", which is not in the
            // table, so the result is application/octet-stream.
            return MimeTypes.TryGetValue(extension, out var mimeType) ? mimeType : "application/octet-stream";
        }
    }
}
