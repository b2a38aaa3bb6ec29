// Stand-in for Mono.Android's java.util bindings (Java.Util): the locale of the stand-in device (the
// machine's current culture) and the collections the binding code names.
using System;
using System.Collections;
using System.Globalization;
using Android.Runtime;

namespace Java.Util
{
    [Register("java/util/Locale", DoNotGenerateAcw = true)]
    public sealed partial class Locale : Java.Lang.Object
    {
        /// <summary>
        /// A null language becomes empty here and its case is kept, where Java throws
        /// NullPointerException on null and lowercases the language.
        /// </summary>
        public Locale(string language)
        {
            Language = language ?? string.Empty;
            Country = string.Empty;
        }

        public Locale(string language, string country)
        {
            Language = language ?? string.Empty;
            Country = country ?? string.Empty;
        }

        /// <summary>The device's locale: the machine's current culture.</summary>
        public static Locale Default
        {
            get
            {
                var culture = CultureInfo.CurrentCulture;
                var region = culture.Name.Contains("-") ? culture.Name.Substring(culture.Name.IndexOf('-') + 1) : string.Empty;
                return new Locale(culture.TwoLetterISOLanguageName, region);
            }
        }

        public static Locale English => new Locale("en");
        public static Locale Us => new Locale("en", "US");

        public string Language { get; }
        public string Country { get; }

        public override string ToString() => Country.Length == 0 ? Language : Language + "_" + Country;
    }

    [Register("java/util/Vector", DoNotGenerateAcw = true)]
    public partial class Vector : Java.Lang.Object
    {
        readonly ArrayList items = new ArrayList();

        public Vector()
        {
        }

        protected Vector(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int Size() => items.Count;
    }
}
