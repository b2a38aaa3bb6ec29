// Stand-in for AndroidX core's FileProvider: the content address under which the app shares one of its
// files with another app ("content://<authority>/<path of the file>").
using Android.Content;
using Android.Runtime;

namespace AndroidX.Core.Content
{
    [Register("androidx/core/content/FileProvider", DoNotGenerateAcw = true)]
    public partial class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            return Android.Net.Uri.Parse("content://" + authority + "/" + file.AbsolutePath.TrimStart('/'));
        }
    }
}
