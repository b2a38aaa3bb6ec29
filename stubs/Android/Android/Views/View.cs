// Stand-in for Mono.Android's Android.Views.View: a view with no rendering. It keeps its id, state and
// children; its click and other events are raised when the host (or code) performs them; FindViewById
// hands back the view that has the id (inflated from a layout), or else one view of the asked type per
// id, creating it the first time.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Register("android/view/ViewParent", "", "Android.Views.IViewParentInvoker")]
    public partial interface IViewParent : IJavaObject
    {
        IViewParent Parent { get; }
    }

    [Register("android/view/View", DoNotGenerateAcw = true)]
    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;

        IOnClickListener onClickListener;
        bool enabled = true;

        public View(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The attributes are dropped here, as in the constructors below; Android's View reads id,
        /// padding, visibility and more from attributes and styles.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context)
        {
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; internal set; }
        public virtual int Id { get; set; } = NoId;
        public virtual ViewStates Visibility { get; set; }
        public virtual bool Enabled { get => enabled; set => enabled = value; }
        public bool Clickable { get; set; }
        public bool Focusable { get; set; }
        public bool Selected { get; set; }
        public bool Activated { get; set; }
        public bool IsFocused { get; private set; }
        public Java.Lang.Object Tag { get; set; }
        public IViewParent Parent { get; internal set; }
        public Resources Resources => Context?.Resources ?? Resources.System;
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Drawable Background { get; set; }
        public string ContentDescription { get; set; }
        public bool WillNotDraw { get; private set; }
        public float Alpha { get; set; } = 1f;
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float Rotation { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// The measured size is just the current Width and Height, which SetMeasuredDimension
        /// writes; on Android, measuring and layout keep separate sizes.
        /// </summary>
        public int MeasuredWidth => Width;
        public int MeasuredHeight => Height;
        public View RootView => Parent is View parent ? parent.RootView : this;
        /// <summary>
        /// This is always null, so no window token is ever available; on Android an attached view
        /// has one.
        /// </summary>
        public Android.OS.IBinder WindowToken => null;

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<TouchEventArgs> Touch;

        public void SetOnClickListener(IOnClickListener l)
        {
            onClickListener = l;
            Clickable = true;
        }

        /// <summary>Raises the click (the host's tap on this view). Disabled views take no click.</summary>
        public virtual bool PerformClick()
        {
            // Android's performClick calls the listener even when the view is disabled; this stub
            // refuses and returns false.
            if (!Enabled)
            {
                return false;
            }
            var handled = Click != null || onClickListener != null;
            Click?.Invoke(this, EventArgs.Empty);
            onClickListener?.OnClick(this);
            return handled;
        }

        /// <summary>Hands the view a touch (the host's finger on it): its touch handlers get the event.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            // Only the Touch handlers see the event; Android passes an unhandled touch on to
            // OnTouchEvent.
            var handler = Touch;
            if (handler == null || !Enabled)
            {
                return false;
            }
            var args = new TouchEventArgs(true, e);
            handler(this, args);
            return args.Handled;
        }

        public virtual bool PerformLongClick()
        {
            var handler = LongClick;
            if (handler == null || !Enabled)
            {
                return false;
            }
            var args = new LongClickEventArgs(true);
            handler(this, args);
            return args.Handled;
        }

        public bool RequestFocus()
        {
            return RequestFocus(FocusSearchDirection.Down, null);
        }

        public virtual bool RequestFocus(FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            // Focus is taken even when Focusable is false, and no other view loses it; Android
            // refuses unfocusable views and keeps one focused view per window.
            SetFocused(true, direction, previouslyFocusedRect);
            return true;
        }

        public void ClearFocus()
        {
            SetFocused(false, FocusSearchDirection.Down, null);
        }

        void SetFocused(bool focused, FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            if (IsFocused != focused)
            {
                IsFocused = focused;
                OnFocusChanged(focused, direction, previouslyFocusedRect);
                FocusChange?.Invoke(this, new FocusChangeEventArgs(focused));
            }
        }

        protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
        }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            return false;
        }

        public virtual bool OnKeyPreIme(Keycode keyCode, KeyEvent e)
        {
            return false;
        }

        public virtual void Draw(Canvas canvas)
        {
            // Only OnDraw runs; Android's Draw also paints the background and the children.
            OnDraw(canvas);
        }

        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        /// <summary>Gives the view its place (the host's layout pass); listeners hear of it.</summary>
        public void Layout(int l, int t, int r, int b)
        {
            var oldWidth = Width;
            var oldHeight = Height;
            // OnLayout always gets changed as true and OnSizeChanged is never called. The
            // listener's old left and top are 0, and its old right and bottom are the old width
            // and height, so a view that was 100 wide at x 50 reports an old right of 100, not the
            // 150 Android would give.
            Width = r - l;
            Height = b - t;
            OnLayout(true, l, t, r, b);
            LayoutChange?.Invoke(this, new LayoutChangeEventArgs(l, t, r, b, 0, 0, oldWidth, oldHeight));
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public virtual void SetBackgroundColor(Color color)
        {
            Background = new ColorDrawable(color);
        }

        public void SetBackgroundDrawable(Drawable background)
        {
            Background = background;
        }

        public void SetWillNotDraw(bool willNotDraw)
        {
            WillNotDraw = willNotDraw;
        }

        public virtual void SetBackgroundResource(int resid)
        {
            // The id is always read as a color; Android also accepts drawable resources here.
            Background = new ColorDrawable(new Color(Resources.GetColor(resid)));
        }

        public void Invalidate()
        {
        }

        public void RequestLayout()
        {
        }

        public bool Post(Action action)
        {
            App.AndroidSystem.RunOnUiThread(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            return new Android.OS.Handler().PostDelayed(action, delayMillis);
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            Width = measuredWidth;
            Height = measuredHeight;
        }

        /// <summary>This view if it has the id, else a descendant with it; null when none has it.</summary>
        internal virtual View FindExisting(int id)
        {
            return Id == id ? this : null;
        }

        /// <summary>
        /// One view of type T per id: the view that has the id, or a new T made here the first time
        /// (when no layout file held it). A view first made here as a plainer type is replaced by a T
        /// that keeps its id, state and handlers; a view from a layout that isn't a T fails the cast.
        /// </summary>
        public T FindViewById<T>(int id) where T : View
        {
            var found = FindExisting(id);
            if (found is T typed)
            {
                return typed;
            }
            if (found != null && found.Inflated)
            {
                throw new InvalidCastException(found.GetType().FullName + " (id " + id + ", from a layout) cannot be cast to " + typeof(T).FullName);
            }
            return ViewFactory.Provide<T>(this, found, id);
        }

        public View FindViewById(int id)
        {
            return FindViewById<View>(id);
        }

        internal void CopyStateFrom(View other)
        {
            Id = other.Id;
            Visibility = other.Visibility;
            enabled = other.enabled;
            Tag = other.Tag;
            LayoutParameters = other.LayoutParameters;
            Background = other.Background;
            Click = other.Click;
            LongClick = other.LongClick;
            FocusChange = other.FocusChange;
            Touch = other.Touch;
            onClickListener = other.onClickListener;
        }

        [Register("android/view/View$OnClickListener", "", "Android.Views.View/IOnClickListenerInvoker")]
        public partial interface IOnClickListener : IJavaObject
        {
            void OnClick(View v);
        }

        [Register("android/view/View$OnTouchListener", "", "Android.Views.View/IOnTouchListenerInvoker")]
        public partial interface IOnTouchListener : IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public partial class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public partial class LayoutChangeEventArgs : EventArgs
        {
            public LayoutChangeEventArgs(int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
                OldLeft = oldLeft;
                OldTop = oldTop;
                OldRight = oldRight;
                OldBottom = oldBottom;
            }

            public int Left { get; }
            public int Top { get; }
            public int Right { get; }
            public int Bottom { get; }
            public int OldLeft { get; }
            public int OldTop { get; }
            public int OldRight { get; }
            public int OldBottom { get; }
        }

        public partial class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }

        public partial class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
    }

    [Register("android/view/MotionEvent", DoNotGenerateAcw = true)]
    public sealed partial class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; set; }
        public float GetX() => X;
        public float GetY() => Y;
        public float X { get; set; }
        public float Y { get; set; }
        public float RawX { get; set; }
        public float RawY { get; set; }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
    }
}
