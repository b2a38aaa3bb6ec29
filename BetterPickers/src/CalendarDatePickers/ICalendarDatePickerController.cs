/*
 * Declares the managed view of a Java interface that the parts of a calendar date picker use to
 * query and notify the object that owns the selection. Callers read the allowed year bounds, the
 * first day of the week and the selected day. They report a picked year through OnYearSelected, or
 * a selection of three ints through OnDayOfMonthSelected. They can also add or remove date-change
 * listeners and call TryVibrate. Each member's Register attribute ties it to a Java method by name
 * and JNI signature, and names a handler on the invoker type that bridges calls. All behaviour
 * comes from whichever object implements the interface.
 */
using System;
using Android.Runtime;

namespace BetterPickers.CalendarDatePickers {

	/// <summary>
	/// The third Register argument names the invoker type that wraps a Java object implementing
	/// this interface when it reaches managed code, so calls on that object are forwarded to Java.
	/// Inheriting IJavaObject and IDisposable means every implementer also carries a Java handle
	/// and can be disposed.
	/// </summary>
	[Register ("com/zennovia/betterpickers/calendardatepicker/CalendarDatePickerController", "", "BetterPickers.CalendarDatePickers.ICalendarDatePickerControllerInvoker")]
	public interface ICalendarDatePickerController : IJavaObject, IDisposable {
		/// <summary>
		/// The signature "()I" is a Java method that takes no arguments and returns int. The
		/// property is get-only because only a getter is bound; no setter exists on either side.
		/// </summary>
		int MaxYear {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.calendardatepicker']/interface[@name='CalendarDatePickerController']/method[@name='getMaxYear' and count(parameter)=0]"
			[Register ("getMaxYear", "()I", "GetGetMaxYearHandler:BetterPickers.CalendarDatePickers.ICalendarDatePickerControllerInvoker, BetterPickers")] get;
		}

		/// <summary>
		/// Has the same "()I" shape as MaxYear. The value is whatever the implementer returns, and
		/// the managed side enforces no range, including none relative to MaxYear.
		/// </summary>
		int MinYear {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.calendardatepicker']/interface[@name='CalendarDatePickerController']/method[@name='getMinYear' and count(parameter)=0]"
			[Register ("getMinYear", "()I", "GetGetMinYearHandler:BetterPickers.CalendarDatePickers.ICalendarDatePickerControllerInvoker, BetterPickers")] get;
		}

		/// <summary>
		/// The int is passed through unchanged from the Java getter, with no enum or conversion
		/// applied here. Callers must therefore read it in the same numbering the implementer uses.
		/// </summary>
		int FirstDayOfWeek {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.calendardatepicker']/interface[@name='CalendarDatePickerController']/method[@name='getFirstDayOfWeek' and count(parameter)=0]"
			[Register ("getFirstDayOfWeek", "()I", "GetGetFirstDayOfWeekHandler:BetterPickers.CalendarDatePickers.ICalendarDatePickerControllerInvoker, BetterPickers")] get;
		}

		/// <summary>
		/// The return signature names the Java class CalendarDay nested inside MonthAdapter,
		/// written with a dollar sign in JNI form. The binding exposes it as
		/// MonthAdapter.CalendarDay.
		/// </summary>
		MonthAdapter.CalendarDay SelectedDay {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.calendardatepicker']/interface[@name='CalendarDatePickerController']/method[@name='getSelectedDay' and count(parameter)=0]"
			[Register ("getSelectedDay", "()Lcom/zennovia/betterpickers/calendardatepicker/MonthAdapter$CalendarDay;", "GetGetSelectedDayHandler:BetterPickers.CalendarDatePickers.ICalendarDatePickerControllerInvoker, BetterPickers")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.calendardatepicker']/interface[@name='CalendarDatePickerController']/method[@name='onYearSelected' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onYearSelected", "(I)V", "GetOnYearSelected_IHandler:BetterPickers.CalendarDatePickers.ICalendarDatePickerControllerInvoker, BetterPickers")]
		void OnYearSelected (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.calendardatepicker']/interface[@name='CalendarDatePickerController']/method[@name='onDayOfMonthSelected' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("onDayOfMonthSelected", "(III)V", "GetOnDayOfMonthSelected_IIIHandler:BetterPickers.CalendarDatePickers.ICalendarDatePickerControllerInvoker, BetterPickers")]
		void OnDayOfMonthSelected (int p0, int p1, int p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.calendardatepicker']/interface[@name='CalendarDatePickerController']/method[@name='registerOnDateChangedListener' and count(parameter)=1 and parameter[1][@type='com.zennovia.betterpickers.calendardatepicker.CalendarDatePickerDialog.OnDateChangedListener']]"
		[Register ("registerOnDateChangedListener", "(Lcom/zennovia/betterpickers/calendardatepicker/CalendarDatePickerDialog$OnDateChangedListener;)V", "GetRegisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_Handler:BetterPickers.CalendarDatePickers.ICalendarDatePickerControllerInvoker, BetterPickers")]
		void RegisterOnDateChangedListener (CalendarDatePickerDialog.IOnDateChangedListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.calendardatepicker']/interface[@name='CalendarDatePickerController']/method[@name='unregisterOnDateChangedListener' and count(parameter)=1 and parameter[1][@type='com.zennovia.betterpickers.calendardatepicker.CalendarDatePickerDialog.OnDateChangedListener']]"
		[Register ("unregisterOnDateChangedListener", "(Lcom/zennovia/betterpickers/calendardatepicker/CalendarDatePickerDialog$OnDateChangedListener;)V", "GetUnregisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_Handler:BetterPickers.CalendarDatePickers.ICalendarDatePickerControllerInvoker, BetterPickers")]
		void UnregisterOnDateChangedListener (CalendarDatePickerDialog.IOnDateChangedListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.calendardatepicker']/interface[@name='CalendarDatePickerController']/method[@name='tryVibrate' and count(parameter)=0]"
		[Register ("tryVibrate", "()V", "GetTryVibrateHandler:BetterPickers.CalendarDatePickers.ICalendarDatePickerControllerInvoker, BetterPickers")]
		void TryVibrate ();

	}

}
