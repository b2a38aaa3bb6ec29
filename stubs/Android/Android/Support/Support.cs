// Stand-in for the Android Support library bindings (Android.Support.V4.App, Android.Support.V7.Widget)
// that the project's files still name next to their AndroidX successors.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Support.V4.App
{
    [Register("android/support/v4/app/Fragment", DoNotGenerateAcw = true)]
    public partial class Fragment : Java.Lang.Object
    {
    }

    [Register("android/support/v4/app/FragmentManager", DoNotGenerateAcw = true)]
    public abstract partial class FragmentManager : Java.Lang.Object
    {
    }
}

namespace Android.Support.V7.Widget
{
    [Register("android/support/v7/widget/Toolbar", DoNotGenerateAcw = true)]
    public partial class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected Toolbar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
