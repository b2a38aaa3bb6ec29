using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Recycler view of the selected filter chips that grows with its items up to MaxItemRows
    /// rows and scrolls beyond that.
    /// </summary>
    public class SelectedCategoryRecyclerView : MvxRecyclerView
    {
        /// <summary>
        /// Rows shown at most, measured by the first item's height; 0 sets no limit.
        /// </summary>
        public int MaxItemRows { get; set; }

        public SelectedCategoryRecyclerView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public SelectedCategoryRecyclerView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            var firstItem = GetChildAt(0);
            if (MaxItemRows > 0 && firstItem != null)
            {
                var maxHeight = firstItem.MeasuredHeight * MaxItemRows;
                if (MeasuredHeight > maxHeight)
                {
                    SetMeasuredDimension(MeasuredWidth, maxHeight);
                }
            }
        }
    }
}
