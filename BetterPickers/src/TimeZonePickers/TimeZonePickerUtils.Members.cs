/*
 * Asks a Java utility object for a GMT display name built from a context, a zone ID, a time in
 * milliseconds and a flag, and returns it as a Java CharSequence.
 */
using System;
using Android.Runtime;

namespace BetterPickers.TimeZonePickers {

	public partial class TimeZonePickerUtils {

		[Register ("getGmtDisplayName", "(Landroid/content/Context;Ljava/lang/String;JZ)Ljava/lang/CharSequence;", "GetGetGmtDisplayName_Landroid_content_Context_Ljava_lang_String_JZHandler")]
		public virtual unsafe global::Java.Lang.ICharSequence GetGmtDisplayNameFormatted (global::Android.Content.Context context, string id, long millis, bool grayGmt)
		{
			if (id_getGmtDisplayName_Landroid_content_Context_Ljava_lang_String_JZ == IntPtr.Zero)
				id_getGmtDisplayName_Landroid_content_Context_Ljava_lang_String_JZ = JNIEnv.GetMethodID (class_ref, "getGmtDisplayName", "(Landroid/content/Context;Ljava/lang/String;JZ)Ljava/lang/CharSequence;");
			// The zone ID becomes a Java string local reference that is deleted in the finally
			// block, whether the call returns or throws.
			IntPtr native_id = JNIEnv.NewString (id);
			try {
				// Four slots follow the (Context, String, long, boolean) signature: the context by
				// handle, the new string, millis as J and grayGmt as Z.
				JValue* __args = stackalloc JValue [4];
				__args [0] = new JValue (context);
				__args [1] = new JValue (native_id);
				__args [2] = new JValue (millis);
				__args [3] = new JValue (grayGmt);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (JNIEnv.CallObjectMethod (Handle, id_getGmtDisplayName_Landroid_content_Context_Ljava_lang_String_JZ, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getGmtDisplayName", "(Landroid/content/Context;Ljava/lang/String;JZ)Ljava/lang/CharSequence;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_id);
			}
		}
	}
}
