/*
 * Shows a bound string in a TextView, rendering the parts wrapped in the OpenTextTag and
 * CloseTextTag markers bold and in the audit_switch_accept_title colour. Strings without the
 * opening marker are set as plain text.
 */
using System;
using Android.Text;
using MvvmCross.Binding.Droid.Target;
using Android.Widget;
using Android.Text.Style;
using Android.Graphics;

namespace QuaneTo.Droid
{
    public class HtmlTextBindings : MvxAndroidTargetBinding
    {
        /// <summary>
        /// The markers are matched as plain substrings and are not parsed as HTML.
        /// </summary>
        static string OpenTextTag = "<b><r>";
        static string CloseTextTag = "</r></b>";
        public HtmlTextBindings(TextView textView) : base(textView)
        {
        }

        public override Type TargetType => typeof(string);

        protected override void SetValueImpl(object target, object value)
        {
            string newValue = (string)value;
            var textView = target as TextView;
            // Null or empty values return early, so the view keeps whatever text it showed before.
            if (textView == null || string.IsNullOrEmpty(newValue))
            {
                return;
            }
            if (newValue.Contains(OpenTextTag))
            {
                // Splitting on both markers yields plain and marked segments in alternation. For
                // "Hi <b><r>Bob</r></b> there" the pieces are "Hi ", "Bob" and " there".
                var strings = newValue.Split(new string[] { OpenTextTag, CloseTextTag }, StringSplitOptions.RemoveEmptyEntries);
                var textTagPosition = newValue.IndexOf(OpenTextTag);
                var spannableStringBuilder = new SpannableStringBuilder();
                // Marked segments sit at even indices when the string starts with the marker and
                // at odd ones otherwise; in the example above the marker is at index 3, so
                // firstIndex is 1 and only "Bob" is styled.
                var firstIndex = textTagPosition == 0 ? 0 : 1;
                for (int i = 0; i < strings.Length; i++)
                {
                    var text = strings[i];
                    if (i % 2 == firstIndex)
                    {
                        var stringSpan = new SpannableStringBuilder(text);
                        int start = 0;
                        int end = text.Length;
                        // ExclusiveExclusive spans do not grow over text inserted at their edges,
                        // so the next appended segment stays unstyled.
                        stringSpan.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, Android.Text.SpanTypes.ExclusiveExclusive);
                        stringSpan.SetSpan(new ForegroundColorSpan(textView.Context.Resources.GetColor(Resource.Color.audit_switch_accept_title)), start, end, Android.Text.SpanTypes.ExclusiveExclusive);
                        spannableStringBuilder.Append(stringSpan);
                    }
                    else
                    {
                        var stringSpan = new SpannableStringBuilder(text);
                        spannableStringBuilder.Append(stringSpan);
                    }
                }
                textView.TextFormatted = spannableStringBuilder;
            }
            else 
            {
                textView.Text = newValue;
            }
        }
    }
}
