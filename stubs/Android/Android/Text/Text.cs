// Stand-in for Mono.Android's Android.Text: text watchers, editable and spannable strings (plain text,
// spans are kept as a count only) and input types.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Text
{
    [Register("android/text/NoCopySpan", "", "Android.Text.INoCopySpanInvoker")]
    public partial interface INoCopySpan : IJavaObject
    {
    }

    [Register("android/text/Spanned", "", "Android.Text.ISpannedInvoker")]
    public partial interface ISpanned : Java.Lang.ICharSequence
    {
    }

    [Register("android/text/Spannable", "", "Android.Text.ISpannableInvoker")]
    public partial interface ISpannable : ISpanned
    {
    }

    [Register("android/text/Editable", "", "Android.Text.IEditableInvoker")]
    public partial interface IEditable : Java.Lang.ICharSequence
    {
        IEditable Append(Java.Lang.ICharSequence text);

        void Clear();
    }

    [Register("android/text/TextWatcher", "", "Android.Text.ITextWatcherInvoker")]
    public partial interface ITextWatcher : INoCopySpan
    {
        void AfterTextChanged(IEditable s);

        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);

        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    /// <summary>The text as it stands after the change (its ToString is the whole text).</summary>
    public partial class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            Text = text;
            Start = start;
            BeforeCount = beforeCount;
            AfterCount = afterCount;
        }

        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public partial class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable)
        {
            Editable = editable;
        }

        public IEditable Editable { get; }
    }

    [Register("android/text/SpannableString", DoNotGenerateAcw = true)]
    public partial class SpannableString : Java.Lang.Object, ISpannable
    {
        readonly string text;

        public SpannableString(string source)
        {
            text = source ?? string.Empty;
        }

        public SpannableString(Java.Lang.ICharSequence source) : this(source?.ToString())
        {
        }

        internal int SpanCount { get; set; }

        public int Length() => text.Length;
        public char CharAt(int index) => text[index];
        public override string ToString() => text;

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            // Only counts the call. The span object, range and flags are dropped, and a range
            // outside the text is not rejected, whereas a device's SetSpan throws
            // IndexOutOfBoundsException.
            SpanCount++;
        }
    }

    [Register("android/text/SpannableStringBuilder", DoNotGenerateAcw = true)]
    public partial class SpannableStringBuilder : Java.Lang.Object, IEditable, ISpannable
    {
        readonly System.Text.StringBuilder text;

        public SpannableStringBuilder()
        {
            text = new System.Text.StringBuilder();
        }

        public SpannableStringBuilder(string text)
        {
            this.text = new System.Text.StringBuilder(text ?? string.Empty);
        }

        public int Length() => text.Length;
        public char CharAt(int index) => text[index];
        public override string ToString() => text.ToString();

        public IEditable Append(Java.Lang.ICharSequence value)
        {
            text.Append(value?.ToString());
            return this;
        }

        public SpannableStringBuilder Append(string value)
        {
            text.Append(value);
            return this;
        }

        public void Clear()
        {
            text.Clear();
        }

        /// <summary>
        /// Drops the span without a trace, keeping neither the count SpannableString keeps nor the
        /// device's range check.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
        }
    }

    [Flags]
    public enum SpanTypes
    {
        InclusiveExclusive = 17,
        InclusiveInclusive = 18,
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34,
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        ClassDatetime = 4,
        NumberFlagSigned = 4096,
        NumberFlagDecimal = 8192,
        TextFlagCapSentences = 16384,
        TextFlagMultiLine = 131072,
        TextFlagNoSuggestions = 524288,
        TextVariationEmailAddress = 32,
        TextVariationPassword = 128,
        TextVariationVisiblePassword = 144,
        NumberVariationPassword = 16,
    }

    [Register("android/text/Html", DoNotGenerateAcw = true)]
    public partial class Html : Java.Lang.Object
    {
    }
}

namespace Android.Text.Method
{
    [Register("android/text/method/MovementMethod", "", "Android.Text.Method.IMovementMethodInvoker")]
    public partial interface IMovementMethod : IJavaObject
    {
    }

    [Register("android/text/method/LinkMovementMethod", DoNotGenerateAcw = true)]
    public partial class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions
    {
        WebUrls = 1,
        EmailAddresses = 2,
        PhoneNumbers = 4,
        MapAddresses = 8,
        All = 15,
    }

    /// <summary>Finds links in text (web addresses, e-mail addresses) and marks each with a span.</summary>
    [Register("android/text/util/Linkify", DoNotGenerateAcw = true)]
    public partial class Linkify : Java.Lang.Object
    {
        static readonly System.Text.RegularExpressions.Regex webUrl =
            new System.Text.RegularExpressions.Regex(@"\b(?:https?://|www\.)\S+", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        static readonly System.Text.RegularExpressions.Regex email =
            new System.Text.RegularExpressions.Regex(@"\b[\w.+-]+@[\w-]+(?:\.[\w-]+)+\b");

        public static bool AddLinks(ISpannable text, MatchOptions mask)
        {
            var value = text.ToString();
            var count = 0;
            if ((mask & MatchOptions.WebUrls) != 0)
            {
                count += webUrl.Matches(value).Count;
            }
            if ((mask & MatchOptions.EmailAddresses) != 0)
            {
                count += email.Matches(value).Count;
            }
            if (text is SpannableString spannable)
            {
                spannable.SpanCount += count;
            }
            return count > 0;
        }
    }
}

namespace Android.Text
{
    [Register("android/text/InputFilter", "", "Android.Text.IInputFilterInvoker")]
    public partial interface IInputFilter : IJavaObject
    {
    }

    /// <summary>Keeps typed text within a length (a text field's filter).</summary>
    [Register("android/text/InputFilter$LengthFilter", DoNotGenerateAcw = true)]
    public partial class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max)
        {
            Max = max;
        }

        public int Max { get; }
    }

    [Register("android/text/TextPaint", DoNotGenerateAcw = true)]
    public partial class TextPaint : Android.Graphics.Paint
    {
        /// <summary>The text's box at an average glyph width of half the text size (no fonts are measured here).</summary>
        public void GetTextBounds(string text, int start, int end, Android.Graphics.Rect bounds)
        {
            // A size of zero or less is measured as 14. With TextSize 20 and five characters, the
            // box is left 0, top -20, right 50, bottom 0.
            var size = TextSize <= 0 ? 14f : TextSize;
            bounds.Set(0, (int)-size, (int)Math.Ceiling((end - start) * size / 2f), 0);
        }
    }
}

namespace Android.Text
{
    /// <summary>A text view's laid-out text: as wide as its text measures (see TextPaint).</summary>
    [Register("android/text/Layout", DoNotGenerateAcw = true)]
    public abstract partial class Layout : Java.Lang.Object
    {
        public abstract int Width { get; }
    }
}

namespace Android.Widget
{
    public partial class TextView
    {
        /// <summary>The text as laid out; null until the view has been given a width.</summary>
        public Android.Text.Layout Layout => Width > 0 ? new TextLayout(this) : null;

        sealed class TextLayout : Android.Text.Layout
        {
            readonly int width;

            /// <summary>
            /// Each read of Layout builds a new layout and first overwrites the view's
            /// Paint.TextSize, whereas a device's TextView keeps one layout object between reads.
            /// </summary>
            public TextLayout(TextView view)
            {
                var bounds = new Android.Graphics.Rect();
                view.Paint.TextSize = view.TextSize * view.Resources.DisplayMetrics.ScaledDensity;
                view.Paint.GetTextBounds(view.Text, 0, view.Text.Length, bounds);
                width = System.Math.Min(bounds.Width(), System.Math.Min(view.Width, view.MaxWidth));
            }

            public override int Width => width;
        }
    }
}
