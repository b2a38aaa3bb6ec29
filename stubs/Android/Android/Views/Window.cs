// Stand-in for Mono.Android's Android.Views.Window: the decor view holding a screen's content, its
// features and flags (kept, not drawn).
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Widget;

namespace Android.Views
{
    public enum WindowFeatures
    {
        OptionsPanel = 0,
        NoTitle = 1,
        Progress = 2,
        LeftIcon = 3,
        RightIcon = 4,
        IndeterminateProgress = 5,
        ContextMenu = 6,
        CustomTitle = 7,
        ActionBar = 8,
        ActionBarOverlay = 9,
        ActionModeOverlay = 10,
        ContentTransitions = 12,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 2,
        NotFocusable = 8,
        NotTouchable = 16,
        KeepScreenOn = 128,
        Fullscreen = 1024,
        ForceNotFullscreen = 2048,
        Secure = 8192,
        TranslucentStatus = 67108864,
        DrawsSystemBarBackgrounds = int.MinValue,
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        AdjustResize = 16,
        AdjustPan = 32,
    }

    [Register("android/view/Window", DoNotGenerateAcw = true)]
    public partial class Window : Java.Lang.Object
    {
        public Window(Context context)
        {
            Context = context;
            DecorView = new FrameLayout(context);
            ContentFrame = new FrameLayout(context) { Id = Android.Resource.Id.Content };
            ((FrameLayout)DecorView).AddView(ContentFrame);
        }

        public Context Context { get; }
        public View DecorView { get; }
        internal FrameLayout ContentFrame { get; }
        public WindowFeatures Features { get; private set; }
        public WindowManagerFlags Flags { get; private set; }
        public SoftInput SoftInputMode { get; private set; }
        public Color StatusBarColor { get; private set; }
        public Drawable BackgroundDrawable { get; private set; }
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();

        /// <summary>
        /// Always grants the feature and never throws, while Android's window can refuse a feature
        /// and throws AndroidRuntimeException once content has been added.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId)
        {
            Features |= featureId;
            return true;
        }

        public void AddFlags(WindowManagerFlags flags)
        {
            Flags |= flags;
        }

        public void ClearFlags(WindowManagerFlags flags)
        {
            Flags &= ~flags;
        }

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
            Flags = (Flags & ~mask) | (flags & mask);
        }

        public void SetSoftInputMode(SoftInput mode)
        {
            SoftInputMode = mode;
        }

        public void SetStatusBarColor(Color color)
        {
            StatusBarColor = color;
        }

        public void SetBackgroundDrawable(Drawable drawable)
        {
            BackgroundDrawable = drawable;
        }

        public void SetLayout(int width, int height)
        {
            Attributes.Width = width;
            Attributes.Height = height;
        }

        /// <summary>Replaces the content with the layout's views (made on demand, see LayoutInflater).</summary>
        public void SetContentView(int layoutResID)
        {
            ContentFrame.RemoveAllViews();
            LayoutInflater.From(Context).Inflate(layoutResID, ContentFrame, true);
        }

        public void SetContentView(View view)
        {
            ContentFrame.RemoveAllViews();
            // A view that already has a parent is taken from that parent here, while Android
            // throws IllegalStateException for it; Android also gives the view MATCH_PARENT layout
            // params, which this stub does not set.
            if (view.Parent is ViewGroup parent)
            {
                parent.RemoveView(view);
            }
            ContentFrame.AddView(view);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return DecorView.FindViewById<T>(id);
        }
    }

    [Register("android/view/WindowManager$LayoutParams", DoNotGenerateAcw = true)]
    public partial class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent)
        {
        }

        public GravityFlags Gravity { get; set; }
        public float DimAmount { get; set; }
        public WindowManagerFlags Flags { get; set; }
    }
}
