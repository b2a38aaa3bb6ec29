// Stand-in for AndroidX core's NestedScrollView (AndroidX.Core.Widget): a frame that scrolls.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace AndroidX.Core.Widget
{
    [Register("androidx/core/widget/NestedScrollView", DoNotGenerateAcw = true)]
    public partial class NestedScrollView : FrameLayout
    {
        /// <summary>
        /// Scrolls nothing and always returns true; AndroidX scrolls to the edge and can return
        /// false.
        /// </summary>
        public bool FullScroll(Android.Views.FocusSearchDirection direction)
        {
            return true;
        }

        public NestedScrollView(Context context) : base(context) { }
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public NestedScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected NestedScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
