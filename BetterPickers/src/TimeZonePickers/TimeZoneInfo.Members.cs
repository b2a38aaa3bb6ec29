/*
 * Exposes a Java time-zone entry to managed code. It covers ordering against another entry,
 * display text for a context, an item at a position, the local hour and time for a reference
 * instant, and a rule comparison. Each call caches its method ID on first use and passes arguments
 * through a stack-allocated JValue buffer. It then makes a virtual call for the exact bound type,
 * or a nonvirtual call on ThresholdClass for managed subclasses. Object results are wrapped or
 * converted with TransferLocalRef, so the receiving wrapper owns the Java reference.
 */
using System;
using Android.Runtime;

namespace BetterPickers.TimeZonePickers {

	public partial class TimeZoneInfo {

		/// <summary>
		/// Register links this method to Java compareTo with the given signature and names the
		/// connector used when Java calls an override in a managed subclass.
		/// </summary>
		[Register ("compareTo", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;)I", "GetCompareTo_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_Handler")]
		public virtual unsafe int CompareTo (global::BetterPickers.TimeZonePickers.TimeZoneInfo other)
		{
			if (id_compareTo_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ == IntPtr.Zero)
				id_compareTo_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ = JNIEnv.GetMethodID (class_ref, "compareTo", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;)I");
			JValue* __args = stackalloc JValue [1];
			// The other entry is passed by its existing Java handle; no new local reference is
			// created here, so none is deleted afterward.
			__args [0] = new JValue (other);
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod (Handle, id_compareTo_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_, __args);
			else
				return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "compareTo", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;)I"), __args);
		}

		/// <summary>
		/// The Java method is getGmtDisplayName, but the managed name carries a Formatted suffix
		/// and returns ICharSequence rather than string.
		/// </summary>
		[Register ("getGmtDisplayName", "(Landroid/content/Context;)Ljava/lang/CharSequence;", "GetGetGmtDisplayName_Landroid_content_Context_Handler")]
		public virtual unsafe global::Java.Lang.ICharSequence GetGmtDisplayNameFormatted (global::Android.Content.Context context)
		{
			if (id_getGmtDisplayName_Landroid_content_Context_ == IntPtr.Zero)
				id_getGmtDisplayName_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "getGmtDisplayName", "(Landroid/content/Context;)Ljava/lang/CharSequence;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (context);
			// GetObject wraps the CharSequence handle as ICharSequence; with TransferLocalRef the
			// wrapper, not this method, is responsible for the local reference.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (JNIEnv.CallObjectMethod (Handle, id_getGmtDisplayName_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getGmtDisplayName", "(Landroid/content/Context;)Ljava/lang/CharSequence;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		[Register ("getItem", "(I)Ljava/lang/Object;", "GetGetItem_IHandler")]
		public virtual unsafe global::Java.Lang.Object GetItem (int position)
		{
			if (id_getItem_I == IntPtr.Zero)
				id_getItem_I = JNIEnv.GetMethodID (class_ref, "getItem", "(I)Ljava/lang/Object;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (position);
			// The result is typed as plain Java.Lang.Object, so callers must cast it to whatever
			// the Java side returns for that position.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (JNIEnv.CallObjectMethod (Handle, id_getItem_I, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getItem", "(I)Ljava/lang/Object;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// referenceTime fills the J slot of (J)I, and the int result is returned as CallIntMethod
		/// gives it.
		/// </summary>
		[Register ("getLocalHr", "(J)I", "GetGetLocalHr_JHandler")]
		public virtual unsafe int GetLocalHr (long referenceTime)
		{
			if (id_getLocalHr_J == IntPtr.Zero)
				id_getLocalHr_J = JNIEnv.GetMethodID (class_ref, "getLocalHr", "(J)I");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (referenceTime);
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod (Handle, id_getLocalHr_J, __args);
			else
				return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getLocalHr", "(J)I"), __args);
		}

		[Register ("getLocalTime", "(J)Ljava/lang/String;", "GetGetLocalTime_JHandler")]
		public virtual unsafe string GetLocalTime (long referenceTime)
		{
			if (id_getLocalTime_J == IntPtr.Zero)
				id_getLocalTime_J = JNIEnv.GetMethodID (class_ref, "getLocalTime", "(J)Ljava/lang/String;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (referenceTime);
			// JNIEnv.GetString turns the returned Java string into a managed string and, under
			// TransferLocalRef, releases the local reference.
			if (GetType () == ThresholdType)
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getLocalTime_J, __args), JniHandleOwnership.TransferLocalRef);
			else
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getLocalTime", "(J)Ljava/lang/String;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		[Register ("hasSameRules", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;)Z", "GetHasSameRules_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_Handler")]
		public virtual unsafe bool HasSameRules (global::BetterPickers.TimeZonePickers.TimeZoneInfo tzi)
		{
			if (id_hasSameRules_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ == IntPtr.Zero)
				id_hasSameRules_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ = JNIEnv.GetMethodID (class_ref, "hasSameRules", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;)Z");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (tzi);
			// The boolean comes from the Z return of the signature; the other entry travels as its
			// own handle, as in CompareTo.
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod (Handle, id_hasSameRules_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_, __args);
			else
				return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "hasSameRules", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;)Z"), __args);
		}
	}
}
