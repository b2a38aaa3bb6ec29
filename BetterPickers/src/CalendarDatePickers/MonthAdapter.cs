/*
 * Binds the abstract Java MonthAdapter and its nested CalendarDay class, so their instances can be
 * wrapped and passed through JNI, as DayPickerView.GoTo does with CalendarDay. Each class caches
 * its own Java class handle and reports it through ThresholdClass and ThresholdType. Only the
 * constructors that wrap existing references are present.
 */
using System;
using Android.Runtime;

namespace BetterPickers.CalendarDatePickers {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.zennovia.betterpickers.calendardatepicker']/class[@name='MonthAdapter']"
	[Register ("com/zennovia/betterpickers/calendardatepicker/MonthAdapter", DoNotGenerateAcw=true)]
	public abstract partial class MonthAdapter : Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get { return JNIEnv.FindClass ("com/zennovia/betterpickers/calendardatepicker/MonthAdapter", ref java_class_handle); }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (MonthAdapter); }
		}

		protected MonthAdapter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.zennovia.betterpickers.calendardatepicker']/class[@name='MonthAdapter.CalendarDay']"
		[Register ("com/zennovia/betterpickers/calendardatepicker/MonthAdapter$CalendarDay", DoNotGenerateAcw=true)]
		public partial class CalendarDay : Java.Lang.Object {

			/// <summary>
			/// CalendarDay keeps separate handle and class_ref members marked new, so inside it
			/// class_ref resolves the nested CalendarDay class and not MonthAdapter.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get { return JNIEnv.FindClass ("com/zennovia/betterpickers/calendardatepicker/MonthAdapter$CalendarDay", ref java_class_handle); }
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (CalendarDay); }
			}

			protected CalendarDay (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}
	}
}
