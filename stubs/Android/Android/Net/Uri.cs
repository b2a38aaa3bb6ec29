// Stand-in for Mono.Android's Android.Net.Uri: a parsed URI string.
using System;
using Android.Runtime;

namespace Android.Net
{
    [Register("android/net/Uri", DoNotGenerateAcw = true)]
    public abstract partial class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        public static Uri Parse(string uriString)
        {
            return new StringUri(uriString);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            return new StringUri("file://" + file.AbsolutePath);
        }

        public abstract string Scheme { get; }
        public abstract string Path { get; }

        sealed class StringUri : Uri
        {
            readonly string text;

            public StringUri(string text)
            {
                this.text = text;
            }

            public override string Scheme
            {
                get
                {
                    var colon = text.IndexOf(':');
                    return colon < 0 ? null : text.Substring(0, colon);
                }
            }

            public override string Path
            {
                get
                {
                    System.Uri uri;
                    // AbsolutePath keeps escapes such as %20 here, while Android's getPath returns
                    // the decoded path.
                    return System.Uri.TryCreate(text, UriKind.Absolute, out uri) ? uri.AbsolutePath : text;
                }
            }

            public override string ToString() => text;
        }
    }
}
