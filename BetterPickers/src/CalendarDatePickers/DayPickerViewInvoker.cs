/*
 * Gives managed code a concrete wrapper for a Java day picker view handle, and implements the
 * adapter getter by calling the Java object's getAdapter through JNI.
 */
using System;
using Android.Runtime;
using Android.Views;
using Java.Lang;

namespace BetterPickers.CalendarDatePickers
{
	[Register ("com/zennovia/betterpickers/calendardatepicker/DayPickerView", DoNotGenerateAcw=true)]
	internal partial class DayPickerViewInvoker : DayPickerView
	{
		static IntPtr id_getAdapter;
		static IntPtr id_setAdapter_Ljava_lang_Object_;

		public DayPickerViewInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		protected override Type ThresholdType {
			get { return typeof (DayPickerViewInvoker); }
		}

		protected override Java.Lang.Object RawAdapter {
			[Register ("getAdapter", "()Ljava/lang/Object;", "GetGetRawAdapterHandler")]
			get {
				// The method ID is looked up on first read and cached in the static field, so
				// every instance reuses it.
				if (id_getAdapter == IntPtr.Zero)
				id_getAdapter = JNIEnv.GetMethodID (class_ref, "getAdapter", "()Ljava/lang/Object;");
				try {
				return Java.Lang.Object.GetObject<Java.Lang.Object> (JNIEnv.CallObjectMethod  (Handle, id_getAdapter), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}
	}
}
