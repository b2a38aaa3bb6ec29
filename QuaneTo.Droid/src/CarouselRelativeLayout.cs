using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Root of a carousel page; the carousel adapter shrinks and grows it while the pages scroll.
    /// </summary>
    public class CarouselRelativeLayout : RelativeLayout
    {
        public CarouselRelativeLayout(Context context) : base(context)
        {
        }

        public CarouselRelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CarouselRelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Scales the page the same in both directions, e.g. 0.7 for a page beside the centre.
        /// </summary>
        public void SetScaleBoth(float scale)
        {
            ScaleX = scale;
            ScaleY = scale;
            Invalidate();
        }
    }
}
