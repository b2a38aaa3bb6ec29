// Stand-in for Mono.Android's remaining widgets (Android.Widget): images, buttons that can be checked,
// progress and seek bars, scroll views, grids; they keep their state and raise their change events when
// the host (or code) changes them.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    [Register("android/widget/ImageView", DoNotGenerateAcw = true)]
    public partial class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Drawable Drawable { get; private set; }
        public int ImageResource { get; private set; }
        public Bitmap ImageBitmap { get; private set; }

        public virtual void SetImageResource(int resId)
        {
            ImageResource = resId;
            // The drawable is a blank ColorDrawable here, not the resource's image as on Android,
            // and ImageBitmap keeps its old value.
            Drawable = new ColorDrawable();
        }

        public virtual void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
        }

        public Color? ColorFilter { get; private set; }

        public void SetColorFilter(Color color)
        {
            ColorFilter = color;
        }

        public void SetColorFilter(int color)
        {
            ColorFilter = new Color(color);
        }

        public virtual void SetImageBitmap(Bitmap bm)
        {
            ImageBitmap = bm;
            Drawable = bm == null ? null : new BitmapDrawable(bm);
        }
    }

    [Register("android/widget/ImageButton", DoNotGenerateAcw = true)]
    public partial class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    [Register("android/widget/CompoundButton", DoNotGenerateAcw = true)]
    public abstract partial class CompoundButton : Button
    {
        bool isChecked;

        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                (Parent as RadioGroup)?.OnChildChecked(this, value);
            }
        }

        public virtual void Toggle()
        {
            Checked = !Checked;
        }

        /// <summary>A tap toggles the button, as on a device.</summary>
        public override bool PerformClick()
        {
            // Only an enabled button toggles in this stub. Android's performClick toggles a
            // compound button whether or not it is enabled.
            if (Enabled)
            {
                Toggle();
            }
            return base.PerformClick();
        }

        public partial class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    [Register("android/widget/CheckBox", DoNotGenerateAcw = true)]
    public partial class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    [Register("android/widget/Switch", DoNotGenerateAcw = true)]
    public partial class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected Switch(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    [Register("android/widget/RadioButton", DoNotGenerateAcw = true)]
    public partial class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>A checked radio button stays checked when tapped again.</summary>
        public override void Toggle()
        {
            if (!Checked)
            {
                Checked = true;
            }
        }
    }

    [Register("android/widget/RadioGroup", DoNotGenerateAcw = true)]
    public partial class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected RadioGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public int CheckedRadioButtonId { get; private set; } = NoId;

        /// <summary>Checks the radio button with the id, a child or deeper (as a layout may nest it).</summary>
        public void Check(int id)
        {
            if (id == NoId)
            {
                ClearCheck();
                return;
            }
            if (id == CheckedRadioButtonId)
            {
                return;
            }
            var button = FindViewById<RadioButton>(id);
            button.Checked = true;
            if (CheckedRadioButtonId != id)
            {
                OnChildChecked(button, true);
            }
        }

        public void ClearCheck()
        {
            for (int i = 0; i < ChildCount; i++)
            {
                if (GetChildAt(i) is RadioButton radio)
                {
                    radio.Checked = false;
                }
            }
            // No CheckedChange is raised here. Android's clearCheck reports the change to the
            // group's listener with NoId.
            CheckedRadioButtonId = NoId;
        }

        internal void OnChildChecked(CompoundButton button, bool isChecked)
        {
            if (!isChecked)
            {
                return;
            }
            for (int i = 0; i < ChildCount; i++)
            {
                if (GetChildAt(i) is RadioButton other && other != button)
                {
                    other.Checked = false;
                }
            }
            if (CheckedRadioButtonId != NoId && CheckedRadioButtonId != button.Id && FindExisting(CheckedRadioButtonId) is CompoundButton previous)
            {
                previous.Checked = false;
            }
            CheckedRadioButtonId = button.Id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(button.Id));
        }

        public partial class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            public int CheckedId { get; }
        }
    }

    [Register("android/widget/CheckedTextView", DoNotGenerateAcw = true)]
    public partial class CheckedTextView : TextView
    {
        public CheckedTextView(Context context) : base(context) { }
        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CheckedTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool Checked { get; set; }
    }

    [Register("android/widget/ProgressBar", DoNotGenerateAcw = true)]
    public partial class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Progress is stored as given in this stub. Android clamps it to the bar's range; only
        /// SeekBar here clamps it, to 0..Max.
        /// </summary>
        public virtual int Progress { get; set; }
        public Drawable ProgressDrawable { get; set; } = new ColorDrawable();

        public virtual void SetProgress(int progress, bool animate)
        {
            Progress = progress;
        }
        /// <summary>
        /// Lowering Max leaves Progress as it is in this stub. Android pulls the progress down to
        /// the new maximum.
        /// </summary>
        public virtual int Max { get; set; } = 100;
        public bool Indeterminate { get; set; }
    }

    [Register("android/widget/AbsSeekBar", DoNotGenerateAcw = true)]
    public abstract partial class AbsSeekBar : ProgressBar
    {
        protected AbsSeekBar(Context context) : base(context) { }
        protected AbsSeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsSeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    [Register("android/widget/SeekBar", DoNotGenerateAcw = true)]
    public partial class SeekBar : AbsSeekBar
    {
        int progress;

        public SeekBar(Context context) : base(context) { }
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public override int Progress
        {
            get { return progress; }
            set
            {
                var clamped = Math.Max(0, Math.Min(Max, value));
                if (clamped == progress)
                {
                    return;
                }
                progress = clamped;
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, clamped, false));
            }
        }

        public Drawable Thumb { get; private set; }

        public void SetThumb(Drawable thumb)
        {
            Thumb = thumb;
        }

        public partial class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
            {
                SeekBar = seekBar;
                Progress = progress;
                FromUser = fromUser;
            }

            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }
    }

    [Register("android/widget/HorizontalScrollView", DoNotGenerateAcw = true)]
    public partial class HorizontalScrollView : FrameLayout
    {
        /// <summary>
        /// The view jumps straight to the new offset in this stub. Android animates the scroll.
        /// </summary>
        public void SmoothScrollBy(int dx, int dy) => ScrollBy(dx, dy);

        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    [Register("android/widget/GridView", DoNotGenerateAcw = true)]
    public partial class GridView : AbsListView
    {
        IListAdapter adapter;

        public GridView(Context context) : base(context) { }
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected GridView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override Java.Lang.Object RawAdapter
        {
            get { return adapter as Java.Lang.Object; }
            set { adapter = value as IListAdapter; }
        }

        public override IListAdapter Adapter
        {
            get { return adapter; }
            set { adapter = value; }
        }

        public int NumColumns { get; set; }
    }
}
