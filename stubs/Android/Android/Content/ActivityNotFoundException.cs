// Stand-in for Mono.Android's Android.Content.ActivityNotFoundException.
using Android.Runtime;

namespace Android.Content
{
    [Register("android/content/ActivityNotFoundException", DoNotGenerateAcw = true)]
    public partial class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }
}
