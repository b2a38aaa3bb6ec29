// Stand-in for Mono.Android's Android.Text.Format.Time peer (named by the BetterPickers binding).
using System;
using Android.Runtime;

namespace Android.Text.Format
{
    [Register("android/text/format/Time", DoNotGenerateAcw = true)]
    public partial class Time : Java.Lang.Object
    {
        public Time()
        {
        }

        protected Time(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
