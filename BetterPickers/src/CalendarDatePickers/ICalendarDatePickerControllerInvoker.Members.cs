/*
 * Lets managed code call a Java object that implements the calendar date picker controller. Each
 * method resolves and caches its method ID on first use, then makes a plain virtual JNI call on
 * Handle. No threshold check is needed, because an invoker wraps an existing Java implementation
 * and has no managed override to bypass. The two listener methods pass listener wrappers through
 * as Java references.
 */
using System;
using Android.Runtime;

namespace BetterPickers.CalendarDatePickers {

	internal partial class ICalendarDatePickerControllerInvoker {

		/// <summary>
		/// Passes three ints to onDayOfMonthSelected in the order given; the III signature fixes
		/// their count and type, and nothing here checks their values.
		/// </summary>
		[Register ("onDayOfMonthSelected", "(III)V", "GetOnDayOfMonthSelected_IIIHandler")]
		public unsafe void OnDayOfMonthSelected (int p0, int p1, int p2)
		{
			if (id_onDayOfMonthSelected_III == IntPtr.Zero)
				id_onDayOfMonthSelected_III = JNIEnv.GetMethodID (class_ref, "onDayOfMonthSelected", "(III)V");
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod (Handle, id_onDayOfMonthSelected_III, __args);
		}

		/// <summary>
		/// Forwards one int to onYearSelected unchanged.
		/// </summary>
		[Register ("onYearSelected", "(I)V", "GetOnYearSelected_IHandler")]
		public unsafe void OnYearSelected (int p0)
		{
			if (id_onYearSelected_I == IntPtr.Zero)
				id_onYearSelected_I = JNIEnv.GetMethodID (class_ref, "onYearSelected", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_onYearSelected_I, __args);
		}

		/// <summary>
		/// Passes the listener's Java reference to registerOnDateChangedListener; what Java keeps
		/// for it is up to the Java implementation.
		/// </summary>
		[Register ("registerOnDateChangedListener", "(Lcom/zennovia/betterpickers/calendardatepicker/CalendarDatePickerDialog$OnDateChangedListener;)V", "GetRegisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_Handler")]
		public unsafe void RegisterOnDateChangedListener (global::BetterPickers.CalendarDatePickers.CalendarDatePickerDialog.IOnDateChangedListener p0)
		{
			if (id_registerOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_ == IntPtr.Zero)
				id_registerOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_ = JNIEnv.GetMethodID (class_ref, "registerOnDateChangedListener", "(Lcom/zennovia/betterpickers/calendardatepicker/CalendarDatePickerDialog$OnDateChangedListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_registerOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_, __args);
		}

		/// <summary>
		/// Mirrors RegisterOnDateChangedListener with the same argument shape but calls
		/// unregisterOnDateChangedListener.
		/// </summary>
		[Register ("unregisterOnDateChangedListener", "(Lcom/zennovia/betterpickers/calendardatepicker/CalendarDatePickerDialog$OnDateChangedListener;)V", "GetUnregisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_Handler")]
		public unsafe void UnregisterOnDateChangedListener (global::BetterPickers.CalendarDatePickers.CalendarDatePickerDialog.IOnDateChangedListener p0)
		{
			if (id_unregisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_ == IntPtr.Zero)
				id_unregisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_ = JNIEnv.GetMethodID (class_ref, "unregisterOnDateChangedListener", "(Lcom/zennovia/betterpickers/calendardatepicker/CalendarDatePickerDialog$OnDateChangedListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_unregisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_, __args);
		}
	}
}
