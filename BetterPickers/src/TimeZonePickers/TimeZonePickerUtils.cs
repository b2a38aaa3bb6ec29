/*
 * Binds a Java utility class that formats time-zone display text. A static DST symbol is read
 * through a cached static method ID, and two color constants are mirrored as compile-time values.
 * Java calls to getGmtDisplayName land in a static callback that resolves managed arguments, runs
 * GetGmtDisplayNameFormatted and returns a Java handle. GetGmtDisplayName makes the same call for
 * C# callers and returns a string.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace BetterPickers.TimeZonePickers {
	[global::Android.Runtime.Register ("com/zennovia/betterpickers/timezonepicker/TimeZonePickerUtils", DoNotGenerateAcw=true)]
	public partial class TimeZonePickerUtils : global::Java.Lang.Object {

		/// <summary>
		/// Wraps an existing Java object under the given ownership transfer.
		/// </summary>
		protected TimeZonePickerUtils (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		internal static IntPtr java_class_handle;
		/// <summary>
		/// Resolves the Java class once; the result is cached in java_class_handle through the ref
		/// parameter.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/zennovia/betterpickers/timezonepicker/TimeZonePickerUtils", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (TimeZonePickerUtils); }
		}

		static IntPtr id_ctor_Landroid_content_Context_;

		static IntPtr id_getDstSymbol;
		/// <summary>
		/// The method ID is looked up on the first read, but every read still calls into Java
		/// rather than caching the character.
		/// </summary>
		public static char DstSymbol {
			[Register ("getDstSymbol", "()C", "GetGetDstSymbolHandler")]
			get {
				if (id_getDstSymbol == IntPtr.Zero)
					id_getDstSymbol = JNIEnv.GetStaticMethodID (class_ref, "getDstSymbol", "()C");
				try {
					return JNIEnv.CallStaticCharMethod  (class_ref, id_getDstSymbol);
				} finally {
				}
			}
		}

		const int kgmtTextColor = -7829368;
		[Register ("GMT_TEXT_COLOR")]
		public  const int GmtTextColor = kgmtTextColor;

		static IntPtr id_appendGmtOffset_Ljava_lang_StringBuilder_I;

		const int kdstSymbolColor = -4210753;
		[Register ("DST_SYMBOL_COLOR")]
		public  const int DstSymbolColor = kdstSymbolColor;

		static Delegate cb_getGmtDisplayName_Landroid_content_Context_Ljava_lang_String_JZ;
		static IntPtr id_getGmtDisplayName_Landroid_content_Context_Ljava_lang_String_JZ;
#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate that Java calls on first request and returns the cached one after
		/// that.
		/// </summary>
		static Delegate GetGetGmtDisplayName_Landroid_content_Context_Ljava_lang_String_JZHandler ()
		{
			if (cb_getGmtDisplayName_Landroid_content_Context_Ljava_lang_String_JZ == null)
				cb_getGmtDisplayName_Landroid_content_Context_Ljava_lang_String_JZ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, long, bool, IntPtr>) n_GetGmtDisplayName_Landroid_content_Context_Ljava_lang_String_JZ);
			return cb_getGmtDisplayName_Landroid_content_Context_Ljava_lang_String_JZ;
		}

		/// <summary>
		/// Context and id are converted from borrowed handles, with the string copied into a
		/// managed string. ToLocalJniHandle turns the ICharSequence result into a local reference
		/// that is returned to Java.
		/// </summary>
		static IntPtr n_GetGmtDisplayName_Landroid_content_Context_Ljava_lang_String_JZ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, IntPtr native_id, long millis, bool grayGmt)
		{
			global::BetterPickers.TimeZonePickers.TimeZonePickerUtils __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZonePickerUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			string id = JNIEnv.GetString (native_id, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = CharSequence.ToLocalJniHandle (__this.GetGmtDisplayNameFormatted (context, id, millis, grayGmt));
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Yields null when the formatted result is null, and otherwise its plain text without the
		/// formatting.
		/// </summary>
		public string GetGmtDisplayName (global::Android.Content.Context context, string id, long millis, bool grayGmt)
		{
			global::Java.Lang.ICharSequence __ret = GetGmtDisplayNameFormatted (context, id, millis, grayGmt);
			return __ret == null ? null : __ret.ToString ();
		}
	}
}
