// Stand-in for AndroidX's DrawerLayout (AndroidX.DrawerLayout.Widget): a side drawer that opens and
// closes when asked (the host's swipe), telling its listeners.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.DrawerLayout.Widget
{
    [Register("androidx/drawerlayout/widget/DrawerLayout", DoNotGenerateAcw = true)]
    public partial class DrawerLayout : ViewGroup
    {
        public const int StateIdle = 0;
        public const int StateDragging = 1;
        public const int StateSettling = 2;

        bool open;

        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected DrawerLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;
        public event EventHandler<DrawerStateChangedEventArgs> DrawerStateChanged;

        /// <summary>
        /// One flag serves every drawer, so the gravity or view is ignored; AndroidX checks the
        /// drawer that matches it.
        /// </summary>
        public bool IsDrawerOpen(int gravity) => open;

        public bool IsDrawerOpen(View drawerView) => open;

        public void OpenDrawer(int gravity) => SetOpen(true, null);

        public void OpenDrawer(View drawerView) => SetOpen(true, drawerView);

        public void CloseDrawer(int gravity) => SetOpen(false, null);

        public void CloseDrawer(View drawerView) => SetOpen(false, drawerView);

        public void CloseDrawers() => SetOpen(false, null);

        /// <summary>
        /// Switches at once and reports only StateIdle; AndroidX animates, passing through
        /// StateSettling, and reports opened or closed when the slide ends.
        /// </summary>
        void SetOpen(bool value, View drawerView)
        {
            if (open == value)
            {
                return;
            }
            open = value;
            if (value)
            {
                DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(drawerView));
            }
            else
            {
                DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(drawerView));
            }
            DrawerStateChanged?.Invoke(this, new DrawerStateChangedEventArgs(StateIdle));
        }

        public partial class DrawerOpenedEventArgs : EventArgs
        {
            public DrawerOpenedEventArgs(View drawerView)
            {
                DrawerView = drawerView;
            }

            public View DrawerView { get; }
        }

        public partial class DrawerClosedEventArgs : EventArgs
        {
            public DrawerClosedEventArgs(View drawerView)
            {
                DrawerView = drawerView;
            }

            public View DrawerView { get; }
        }

        public partial class DrawerStateChangedEventArgs : EventArgs
        {
            public DrawerStateChangedEventArgs(int newState)
            {
                NewState = newState;
            }

            public int NewState { get; }
        }
    }
}
