// Stand-in for Mono.Android's text widgets (Android.Widget.TextView, EditText, Button): they hold their
// text and raise the text-change events when it is set, as typing would.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    [Register("android/widget/TextView", DoNotGenerateAcw = true)]
    public partial class TextView : View
    {
        readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
        Java.Lang.ICharSequence text = new Java.Lang.String(string.Empty);

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public string Text
        {
            get { return text?.ToString() ?? string.Empty; }
            set { TextFormatted = new Java.Lang.String(value ?? string.Empty); }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get { return text; }
            set { SetText(value, BufferType.Normal); }
        }

        public string Hint { get; set; }
        public Java.Lang.ICharSequence HintFormatted { get; set; }
        public float TextSize { get; set; } = 14f;
        public Color CurrentTextColor { get; private set; } = Color.Black;
        public Color CurrentHintTextColor { get; private set; } = Color.Gray;
        public GravityFlags Gravity { get; set; }
        public IMovementMethod MovementMethod { get; set; }
        public Typeface Typeface { get; private set; }
        public PaintFlags PaintFlags { get; set; }
        public int MaxLines { get; set; } = int.MaxValue;
        public InputTypes InputType { get; set; }
        public int Length() => Text.Length;
        public int MaxWidth { get; private set; } = int.MaxValue;
        public Android.Text.TextPaint Paint { get; } = new Android.Text.TextPaint();
        Drawable[] compoundDrawables = new Drawable[4];

        public void SetMaxWidth(int maxPixels)
        {
            MaxWidth = maxPixels;
        }

        public Drawable[] GetCompoundDrawables() => (Drawable[])compoundDrawables.Clone();

        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
            compoundDrawables = new[] { left, top, right, bottom };
        }

        public void SetFilters(Android.Text.IInputFilter[] filters)
        {
            Filters = filters;
        }

        public Android.Text.IInputFilter[] Filters { get; private set; } = new Android.Text.IInputFilter[0];

        public virtual void SetText(Java.Lang.ICharSequence value, BufferType type)
        {
            var before = Text;
            var after = value?.ToString() ?? string.Empty;
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(before, 0, before.Length, after.Length));
            foreach (var watcher in watchers.ToArray())
            {
                watcher.BeforeTextChanged(new Java.Lang.String(before), 0, before.Length, after.Length);
            }
            text = value ?? new Java.Lang.String(string.Empty);
            TextChanged?.Invoke(this, new TextChangedEventArgs(after, 0, before.Length, after.Length));
            // Watchers get a fresh copy of the text in this stub, so edits they make in
            // AfterTextChanged do not reach the view; Android hands them the view's own editable
            // buffer. Here each watcher also gets OnTextChanged and AfterTextChanged back to back,
            // whereas Android calls OnTextChanged on all watchers before any AfterTextChanged.
            var editable = new SpannableStringBuilder(after);
            foreach (var watcher in watchers.ToArray())
            {
                watcher.OnTextChanged(text, 0, before.Length, after.Length);
                watcher.AfterTextChanged(editable);
            }
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
        }

        public void SetText(string value, BufferType type)
        {
            SetText(new Java.Lang.String(value ?? string.Empty), type);
        }

        public void SetText(int resid)
        {
            Text = Resources.GetString(resid);
        }

        public void AddTextChangedListener(ITextWatcher watcher)
        {
            watchers.Add(watcher);
        }

        public void RemoveTextChangedListener(ITextWatcher watcher)
        {
            watchers.Remove(watcher);
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            // Pixel sizes are turned into scaled pixels, and every other unit is stored as given.
            // Android instead turns every unit into pixels, and its TextSize reports pixels.
            TextSize = unit == ComplexUnitType.Px ? size / Resources.DisplayMetrics.ScaledDensity : size;
        }

        public void SetTextColor(Color color)
        {
            CurrentTextColor = color;
        }

        public void SetHintTextColor(Color color)
        {
            CurrentHintTextColor = color;
        }

        public void SetTypeface(Typeface tf, TypefaceStyle style)
        {
            Typeface = Typeface.Create(tf, style);
        }

        public void SetTypeface(Typeface tf)
        {
            Typeface = tf;
        }

        public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }

        public event EventHandler<EditorActionEventArgs> EditorAction;

        IOnEditorActionListener editorActionListener;

        public void SetOnEditorActionListener(IOnEditorActionListener l)
        {
            editorActionListener = l;
        }

        /// <summary>The keyboard's action key (the host pressing enter/search/done in this field).</summary>
        public virtual void OnEditorAction(Android.Views.InputMethods.ImeAction actionCode)
        {
            var args = new EditorActionEventArgs(false, actionCode, null);
            EditorAction?.Invoke(this, args);
            if (!args.Handled)
            {
                editorActionListener?.OnEditorAction(this, actionCode, null);
            }
        }

        [Register("android/widget/TextView$OnEditorActionListener", "", "Android.Widget.TextView/IOnEditorActionListenerInvoker")]
        public partial interface IOnEditorActionListener : IJavaObject
        {
            bool OnEditorAction(TextView v, Android.Views.InputMethods.ImeAction actionId, KeyEvent e);
        }

        public partial class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }
    }

    [Register("android/widget/EditText", DoNotGenerateAcw = true)]
    public partial class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public void SetSelection(int index)
        {
            // Indexes are stored with no range check in this stub. Android throws
            // IndexOutOfBoundsException for an index outside the text.
            SelectionStart = index;
            SelectionEnd = index;
        }

        public void SetSelection(int start, int stop)
        {
            SelectionStart = start;
            SelectionEnd = stop;
        }

        public void SelectAll()
        {
            SetSelection(0, Length());
        }

        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
    }

    [Register("android/widget/Button", DoNotGenerateAcw = true)]
    public partial class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
