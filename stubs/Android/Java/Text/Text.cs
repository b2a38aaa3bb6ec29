// Stand-in for Mono.Android's java.text bindings (Java.Text): the formatter base.
using System;
using Android.Runtime;

namespace Java.Text
{
    [Register("java/text/Format", DoNotGenerateAcw = true)]
    public abstract partial class Format : Java.Lang.Object
    {
        protected Format()
        {
        }

        protected Format(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
