// Stand-in for AndroidX core's context helpers (AndroidX.Core.Content).
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace AndroidX.Core.Content
{
    [Register("androidx/core/content/ContextCompat", DoNotGenerateAcw = true)]
    public partial class ContextCompat : Java.Lang.Object
    {
        public static int GetColor(Context context, int id)
        {
            return context.Resources.GetColor(id);
        }

        public static Drawable GetDrawable(Context context, int id)
        {
            return new ColorDrawable(new Android.Graphics.Color(context.Resources.GetColor(id)));
        }

        /// <summary>The stand-in device grants every permission (the person at the host is asked nothing).</summary>
        public static int CheckSelfPermission(Context context, string permission)
        {
            return (int)Android.Content.PM.Permission.Granted;
        }
    }
}
