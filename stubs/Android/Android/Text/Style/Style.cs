// Stand-in for Mono.Android's text spans (Android.Text.Style): a span keeps its style.
using System;
using Android.Graphics;
using Android.Runtime;

namespace Android.Text.Style
{
    [Register("android/text/style/CharacterStyle", DoNotGenerateAcw = true)]
    public abstract partial class CharacterStyle : Java.Lang.Object
    {
    }

    [Register("android/text/style/StyleSpan", DoNotGenerateAcw = true)]
    public partial class StyleSpan : CharacterStyle
    {
        public StyleSpan(TypefaceStyle style)
        {
            Style = style;
        }

        public TypefaceStyle Style { get; }
    }

    [Register("android/text/style/ForegroundColorSpan", DoNotGenerateAcw = true)]
    public partial class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(int color)
        {
            ForegroundColor = color;
        }

        public int ForegroundColor { get; }
    }

    [Register("android/text/style/UnderlineSpan", DoNotGenerateAcw = true)]
    public partial class UnderlineSpan : CharacterStyle
    {
    }
}
