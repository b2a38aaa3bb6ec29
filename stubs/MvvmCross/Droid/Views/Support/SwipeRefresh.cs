// Stand-in for MvvmCross 5's bindable swipe-to-refresh layout (MvvmCross.Droid.Support.V4): its pull runs
// the bound refresh command.
using System;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace MvvmCross.Droid.Support.V4
{
    public class MvxSwipeRefreshLayout : AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout
    {
        public MvxSwipeRefreshLayout(Context context) : this(context, null)
        {
        }

        public MvxSwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Refresh += (sender, e) =>
            {
                var command = RefreshCommand;
                if (command != null && command.CanExecute(null))
                {
                    command.Execute(null);
                }
            };
        }

        protected MvxSwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ICommand RefreshCommand { get; set; }
    }
}
