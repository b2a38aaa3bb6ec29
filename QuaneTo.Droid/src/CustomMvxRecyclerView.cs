using Android.Content;
using Android.Util;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Recycler view whose rows are CustomMvxRecyclerAdapter's, a layout for each kind of item (the
    /// calendar day's events and activities).
    /// </summary>
    public class CustomMvxRecyclerView : MvxRecyclerView
    {
        public CustomMvxRecyclerView(Context context, IAttributeSet attrs) :
            base(context, attrs, 0, new CustomMvxRecyclerAdapter(context))
        {
        }
    }
}
