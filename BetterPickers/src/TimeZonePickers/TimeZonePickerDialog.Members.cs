/*
 * Lets managed code drive a Java time-zone picker dialog: report a chosen zone and register the
 * listener that receives it. The dialog methods use the same cached-ID, threshold-checked JNI
 * calls as the other wrappers. The nested invoker forwards onTimeZoneSet to a listener implemented
 * on the Java side.
 */
using System;
using Android.Runtime;

namespace BetterPickers.TimeZonePickers {

	public partial class TimeZonePickerDialog {

		[Register ("onTimeZoneSet", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;)V", "GetOnTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_Handler")]
		public virtual unsafe void OnTimeZoneSet (global::BetterPickers.TimeZonePickers.TimeZoneInfo p0)
		{
			// Zero means the ID has not been looked up yet; after the first call it is reused, so
			// the lookup cost is paid once.
			if (id_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ == IntPtr.Zero)
				id_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ = JNIEnv.GetMethodID (class_ref, "onTimeZoneSet", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Subclasses take the nonvirtual branch, which resolves the method ID on
			// ThresholdClass on every call instead of using the cached field.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onTimeZoneSet", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;)V"), __args);
		}

		[Register ("setOnTimeZoneSetListener", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZonePickerDialog$OnTimeZoneSetListener;)V", "GetSetOnTimeZoneSetListener_Lcom_zennovia_betterpickers_timezonepicker_TimeZonePickerDialog_OnTimeZoneSetListener_Handler")]
		public virtual unsafe void SetOnTimeZoneSetListener (global::BetterPickers.TimeZonePickers.TimeZonePickerDialog.IOnTimeZoneSetListener lValue)
		{
			// The listener reaches Java through its JNI handle, packed by JValue like any other
			// wrapped object.
			if (id_setOnTimeZoneSetListener_Lcom_zennovia_betterpickers_timezonepicker_TimeZonePickerDialog_OnTimeZoneSetListener_ == IntPtr.Zero)
				id_setOnTimeZoneSetListener_Lcom_zennovia_betterpickers_timezonepicker_TimeZonePickerDialog_OnTimeZoneSetListener_ = JNIEnv.GetMethodID (class_ref, "setOnTimeZoneSetListener", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZonePickerDialog$OnTimeZoneSetListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (lValue);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setOnTimeZoneSetListener_Lcom_zennovia_betterpickers_timezonepicker_TimeZonePickerDialog_OnTimeZoneSetListener_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setOnTimeZoneSetListener", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZonePickerDialog$OnTimeZoneSetListener;)V"), __args);
		}

		internal partial class IOnTimeZoneSetListenerInvoker {

			/// <summary>
			/// The invoker wraps an object implemented in Java, so there is no managed override to
			/// bypass, and this method calls virtually through the cached ID with no threshold
			/// check.
			/// </summary>
			[Register ("onTimeZoneSet", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;)V", "GetOnTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_Handler")]
			public unsafe void OnTimeZoneSet (global::BetterPickers.TimeZonePickers.TimeZoneInfo p0)
			{
				if (id_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ == IntPtr.Zero)
					id_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ = JNIEnv.GetMethodID (class_ref, "onTimeZoneSet", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The method ID here comes from the invoker's own class_ref and is resolved on
				// first use, like the dialog's.
				JNIEnv.CallVoidMethod (Handle, id_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_, __args);
			}
		}
	}
}
