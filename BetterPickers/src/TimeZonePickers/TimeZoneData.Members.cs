/*
 * Wraps a Java time-zone data object so managed code can look up zones by index, by ID and by hour
 * offset, and can pass it a reference time. Every method follows the same JNI path: resolve and
 * cache the method ID, build a JValue argument buffer, then call virtually or nonvirtually
 * depending on whether this is a managed subclass. The returned handle is then turned into a
 * managed value. Methods that create a Java string free it in a finally block.
 */
using System;
using Android.Runtime;

namespace BetterPickers.TimeZonePickers {

	public partial class TimeZoneData {

		[Register ("findIndexByTimeZoneIdSlow", "(Ljava/lang/String;)I", "GetFindIndexByTimeZoneIdSlow_Ljava_lang_String_Handler")]
		public virtual unsafe int FindIndexByTimeZoneIdSlow (string timeZoneId)
		{
			if (id_findIndexByTimeZoneIdSlow_Ljava_lang_String_ == IntPtr.Zero)
				id_findIndexByTimeZoneIdSlow_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "findIndexByTimeZoneIdSlow", "(Ljava/lang/String;)I");
			// NewString creates a JNI local reference that nothing else owns; the finally block
			// below deletes it even if the Java call throws, so repeated calls do not fill the
			// local reference table.
			IntPtr native_timeZoneId = JNIEnv.NewString (timeZoneId);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_timeZoneId);
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_findIndexByTimeZoneIdSlow_Ljava_lang_String_, __args);
				else
					return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "findIndexByTimeZoneIdSlow", "(Ljava/lang/String;)I"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_timeZoneId);
			}
		}

		[Register ("get", "(I)Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;", "GetGet_IHandler")]
		public virtual unsafe global::BetterPickers.TimeZonePickers.TimeZoneInfo Get (int position)
		{
			if (id_get_I == IntPtr.Zero)
				id_get_I = JNIEnv.GetMethodID (class_ref, "get", "(I)Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (position);
			// TransferLocalRef hands the returned local reference to GetObject, which takes
			// ownership of it, so this method does not delete it.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZoneInfo> (JNIEnv.CallObjectMethod (Handle, id_get_I, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZoneInfo> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "get", "(I)Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		[Register ("getTimeZonesByOffset", "(I)Ljava/util/ArrayList;", "GetGetTimeZonesByOffset_IHandler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::Java.Lang.Integer> GetTimeZonesByOffset (int offsetHr)
		{
			if (id_getTimeZonesByOffset_I == IntPtr.Zero)
				id_getTimeZonesByOffset_I = JNIEnv.GetMethodID (class_ref, "getTimeZonesByOffset", "(I)Ljava/util/ArrayList;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (offsetHr);
			// The Java ArrayList comes back as a local reference and is exposed as
			// IList<Java.Lang.Integer>, so its elements are Java Integer objects, not C# ints.
			if (GetType () == ThresholdType)
				return global::Android.Runtime.JavaList<global::Java.Lang.Integer>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getTimeZonesByOffset_I, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Android.Runtime.JavaList<global::Java.Lang.Integer>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getTimeZonesByOffset", "(I)Ljava/util/ArrayList;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		[Register ("hasTimeZonesInHrOffset", "(I)Z", "GetHasTimeZonesInHrOffset_IHandler")]
		public virtual unsafe bool HasTimeZonesInHrOffset (int offsetHr)
		{
			if (id_hasTimeZonesInHrOffset_I == IntPtr.Zero)
				id_hasTimeZonesInHrOffset_I = JNIEnv.GetMethodID (class_ref, "hasTimeZonesInHrOffset", "(I)Z");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (offsetHr);
			// The (I)Z signature returns a JNI boolean, which CallBooleanMethod hands back as
			// bool.
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod (Handle, id_hasTimeZonesInHrOffset_I, __args);
			else
				return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "hasTimeZonesInHrOffset", "(I)Z"), __args);
		}

		[Register ("setTime", "(J)V", "GetSetTime_JHandler")]
		public virtual unsafe void SetTime (long timeMillis)
		{
			if (id_setTime_J == IntPtr.Zero)
				id_setTime_J = JNIEnv.GetMethodID (class_ref, "setTime", "(J)V");
			JValue* __args = stackalloc JValue [1];
			// The long fills the J slot of (J)V as a 64-bit value; an int argument would be
			// widened by C# before it reaches JValue.
			__args [0] = new JValue (timeMillis);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setTime_J, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTime", "(J)V"), __args);
		}
	}
}
