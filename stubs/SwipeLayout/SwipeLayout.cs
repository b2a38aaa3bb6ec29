// Stand-in for the AndroidSwipeLayout binding (AndroidSwipeLayout.SwipeLayout): a row whose surface
// swipes aside to show the buttons beneath. Opening is the swipe (by the host or code); it is refused
// while swiping is disabled. Opened is raised when it has opened, Closing when it starts to close.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace AndroidSwipeLayout
{
    [Register("com/daimajia/swipe/SwipeLayout", DoNotGenerateAcw = true)]
    public partial class SwipeLayout : FrameLayout
    {
        bool open;

        public SwipeLayout(Context context) : base(context)
        {
        }

        public SwipeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected SwipeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<OpenedEventArgs> Opened;

        public event EventHandler<ClosingEventArgs> Closing;

        public bool SwipeEnabled { get; set; } = true;

        /// <summary>The swipe that opens the row.</summary>
        public void Open()
        {
            if (open || !SwipeEnabled)
            {
                return;
            }
            open = true;
            Opened?.Invoke(this, new OpenedEventArgs(this));
        }

        public void Close()
        {
            if (!open)
            {
                return;
            }
            Closing?.Invoke(this, new ClosingEventArgs(this));
            open = false;
        }

        public partial class OpenedEventArgs : EventArgs
        {
            public OpenedEventArgs(SwipeLayout layout)
            {
                Layout = layout;
            }

            public SwipeLayout Layout { get; }
        }

        public partial class ClosingEventArgs : EventArgs
        {
            public ClosingEventArgs(SwipeLayout layout)
            {
                Layout = layout;
            }

            public SwipeLayout Layout { get; }
        }
    }
}
