/*
 * Wraps a Java object that implements the calendar date picker controller interface so that
 * managed code can call it, and also lets Java call into a managed implementation. The constructor
 * checks the handle against the cached Java interface class, then keeps the object's own class as
 * a global reference. Each outgoing call resolves its method ID from that class on first use and
 * reuses it afterwards. Each n_ function is the reverse path: Java passes a borrowed handle, which
 * is mapped to the managed interface, and the call is forwarded. The matching Get...Handler method
 * creates that function's delegate once and caches it, and Dispose releases the class reference.
 */
using System;
using Android.Runtime;
using Android.Views;

namespace BetterPickers.CalendarDatePickers
{
	[Register ("com/zennovia/betterpickers/calendardatepicker/CalendarDatePickerController", DoNotGenerateAcw=true)]
	internal partial class ICalendarDatePickerControllerInvoker : Java.Lang.Object, ICalendarDatePickerController
	{
		/// <summary>
		/// Global reference to the wrapped object's runtime class, owned by this instance, so
		/// method IDs are resolved against the object's actual class. It is zero after Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Validate runs before the base constructor stores the handle, so an object of the wrong
		/// type throws before any wrapper exists.
		/// </summary>
		public ICalendarDatePickerControllerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that stays valid only until the current
			// native frame returns. It is promoted to a global reference so later calls can keep
			// using it, and then the local reference is deleted so local references don't pile up.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (ICalendarDatePickerControllerInvoker); }
		}

		/// <summary>
		/// Converts a raw handle through the runtime's object mapping. The transfer argument says
		/// whether the caller's reference is taken over or left to the caller.
		/// </summary>
		public static ICalendarDatePickerController GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<ICalendarDatePickerController> (handle, transfer);
		}

		/// <summary>
		/// Returns the handle unchanged when the Java object implements the controller interface.
		/// Otherwise it throws InvalidCastException, and the message names the object's real Java
		/// class as reported by JNI.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
			throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
			JNIEnv.GetClassNameFromInstance (handle), "com.zennovia.betterpickers.calendardatepicker.CalendarDatePickerController"));
			return handle;
		}

		/// <summary>
		/// The class reference is deleted before base disposal. Zeroing it afterwards makes a
		/// second Dispose skip the delete instead of releasing the same global reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
			JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Method IDs are per instance because they come from this instance's class_ref. Zero means
		/// the ID has not been resolved yet.
		/// </summary>
		IntPtr id_getFirstDayOfWeek;

		/// <summary>
		/// Static so the delegate is created only once and stays referenced while Java may still
		/// call through it.
		/// </summary>
		static Delegate cb_getFirstDayOfWeek;

		/// <summary>
		/// Creates the delegate for n_GetFirstDayOfWeek on the first call and returns the cached
		/// one afterwards. Every handler below follows the same pattern.
		/// </summary>
		static Delegate GetGetFirstDayOfWeekHandler ()
		{
			if (cb_getFirstDayOfWeek == null)
			cb_getFirstDayOfWeek = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetFirstDayOfWeek);
			return cb_getFirstDayOfWeek;
		}

		/// <summary>
		/// Called from Java with the caller's environment and object handle. DoNotTransfer leaves
		/// the borrowed reference owned by Java, which frees it when the call returns.
		/// </summary>
		static int n_GetFirstDayOfWeek (IntPtr jnienv, IntPtr native__this)
		{
			BetterPickers.CalendarDatePickers.ICalendarDatePickerController __this = global::Java.Lang.Object.GetObject<BetterPickers.CalendarDatePickers.ICalendarDatePickerController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.FirstDayOfWeek;
		}

		public unsafe int FirstDayOfWeek {
			get {
				if (id_getFirstDayOfWeek == IntPtr.Zero)
				id_getFirstDayOfWeek = JNIEnv.GetMethodID (class_ref, "getFirstDayOfWeek", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getFirstDayOfWeek);
			}
		}

		IntPtr id_getMaxYear;

		static Delegate cb_getMaxYear;

		static Delegate GetGetMaxYearHandler ()
		{
			if (cb_getMaxYear == null)
			cb_getMaxYear = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMaxYear);
			return cb_getMaxYear;
		}

		/// <summary>
		/// Same forwarding as n_GetFirstDayOfWeek: the borrowed handle is mapped and the managed
		/// property value is returned to Java as an int.
		/// </summary>
		static int n_GetMaxYear (IntPtr jnienv, IntPtr native__this)
		{
			BetterPickers.CalendarDatePickers.ICalendarDatePickerController __this = global::Java.Lang.Object.GetObject<BetterPickers.CalendarDatePickers.ICalendarDatePickerController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MaxYear;
		}

		/// <summary>
		/// Resolved lazily, like FirstDayOfWeek.
		/// </summary>
		public unsafe int MaxYear {
			get {
				if (id_getMaxYear == IntPtr.Zero)
				id_getMaxYear = JNIEnv.GetMethodID (class_ref, "getMaxYear", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getMaxYear);
			}
		}

		IntPtr id_getMinYear;

		static Delegate cb_getMinYear;

		static Delegate GetGetMinYearHandler ()
		{
			if (cb_getMinYear == null)
			cb_getMinYear = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMinYear);
			return cb_getMinYear;
		}

		static int n_GetMinYear (IntPtr jnienv, IntPtr native__this)
		{
			BetterPickers.CalendarDatePickers.ICalendarDatePickerController __this = global::Java.Lang.Object.GetObject<BetterPickers.CalendarDatePickers.ICalendarDatePickerController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MinYear;
		}

		/// <summary>
		/// Resolved lazily, like FirstDayOfWeek.
		/// </summary>
		public unsafe int MinYear {
			get {
				if (id_getMinYear == IntPtr.Zero)
				id_getMinYear = JNIEnv.GetMethodID (class_ref, "getMinYear", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getMinYear);
			}
		}

		IntPtr id_getSelectedDay;

		static Delegate cb_getSelectedDay;

		static Delegate GetGetSelectedDayHandler ()
		{
			if (cb_getSelectedDay == null)
			cb_getSelectedDay = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSelectedDay);
			return cb_getSelectedDay;
		}

		/// <summary>
		/// Java expects a JNI handle, so the managed result is converted to a new local reference
		/// to its Java peer, which Java releases when this native call returns.
		/// </summary>
		static IntPtr n_GetSelectedDay (IntPtr jnienv, IntPtr native__this)
		{
			BetterPickers.CalendarDatePickers.ICalendarDatePickerController __this = global::Java.Lang.Object.GetObject<BetterPickers.CalendarDatePickers.ICalendarDatePickerController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.SelectedDay);
		}

		public unsafe MonthAdapter.CalendarDay SelectedDay {
			get {
				if (id_getSelectedDay == IntPtr.Zero)
				id_getSelectedDay = JNIEnv.GetMethodID (class_ref, "getSelectedDay", "()Lcom/zennovia/betterpickers/calendardatepicker/MonthAdapter$CalendarDay;");
				// The '$' in the signature marks a nested Java class. TransferLocalRef lets the
				// returned wrapper take over and release the local reference that CallObjectMethod
				// produced.
				return Java.Lang.Object.GetObject<BetterPickers.CalendarDatePickers.MonthAdapter.CalendarDay> (JNIEnv.CallObjectMethod (Handle, id_getSelectedDay), JniHandleOwnership.TransferLocalRef);
			}
		}

		IntPtr id_onDayOfMonthSelected_III;

		static Delegate cb_onDayOfMonthSelected_III;

		static Delegate GetOnDayOfMonthSelected_IIIHandler ()
		{
			if (cb_onDayOfMonthSelected_III == null)
			cb_onDayOfMonthSelected_III = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int, int>) n_OnDayOfMonthSelected_III);
			return cb_onDayOfMonthSelected_III;
		}

		/// <summary>
		/// The three ints are forwarded in the order Java passed them. The managed interface's
		/// parameter order decides what each one means.
		/// </summary>
		static void n_OnDayOfMonthSelected_III (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2)
		{
			BetterPickers.CalendarDatePickers.ICalendarDatePickerController __this = global::Java.Lang.Object.GetObject<BetterPickers.CalendarDatePickers.ICalendarDatePickerController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnDayOfMonthSelected (p0, p1, p2);
		}

		IntPtr id_onYearSelected_I;

		static Delegate cb_onYearSelected_I;

		static Delegate GetOnYearSelected_IHandler ()
		{
			if (cb_onYearSelected_I == null)
			cb_onYearSelected_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_OnYearSelected_I);
			return cb_onYearSelected_I;
		}

		/// <summary>
		/// Forwards the single int from Java unchanged to the managed OnYearSelected.
		/// </summary>
		static void n_OnYearSelected_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			BetterPickers.CalendarDatePickers.ICalendarDatePickerController __this = global::Java.Lang.Object.GetObject<BetterPickers.CalendarDatePickers.ICalendarDatePickerController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnYearSelected (p0);
		}

		IntPtr id_registerOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_;

		static Delegate cb_registerOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_;

		static Delegate GetRegisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_Handler ()
		{
			if (cb_registerOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_ == null)
			cb_registerOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_);
			return cb_registerOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_;
		}

		static void n_RegisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			BetterPickers.CalendarDatePickers.ICalendarDatePickerController __this = global::Java.Lang.Object.GetObject<BetterPickers.CalendarDatePickers.ICalendarDatePickerController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The listener handle is borrowed from the Java caller too, so it is wrapped without
			// taking ownership.
			BetterPickers.CalendarDatePickers.CalendarDatePickerDialog.IOnDateChangedListener p0 = Java.Lang.Object.GetObject<BetterPickers.CalendarDatePickers.CalendarDatePickerDialog.IOnDateChangedListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RegisterOnDateChangedListener (p0);
		}

		IntPtr id_tryVibrate;

		static Delegate cb_tryVibrate;

		static Delegate GetTryVibrateHandler ()
		{
			if (cb_tryVibrate == null)
			cb_tryVibrate = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_TryVibrate);
			return cb_tryVibrate;
		}

		static void n_TryVibrate (IntPtr jnienv, IntPtr native__this)
		{
			BetterPickers.CalendarDatePickers.ICalendarDatePickerController __this = global::Java.Lang.Object.GetObject<BetterPickers.CalendarDatePickers.ICalendarDatePickerController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.TryVibrate ();
		}

		/// <summary>
		/// The signature "()V" means no arguments and no result. The ID is looked up once from
		/// class_ref and then reused.
		/// </summary>
		public unsafe void TryVibrate ()
		{
			if (id_tryVibrate == IntPtr.Zero)
			id_tryVibrate = JNIEnv.GetMethodID (class_ref, "tryVibrate", "()V");
			JNIEnv.CallVoidMethod (Handle, id_tryVibrate);
		}

		IntPtr id_unregisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_;

		static Delegate cb_unregisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_;

		static Delegate GetUnregisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_Handler ()
		{
			if (cb_unregisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_ == null)
			cb_unregisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UnregisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_);
			return cb_unregisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_;
		}

		/// <summary>
		/// Mirrors the register callback: both the controller handle and the listener handle are
		/// borrowed and passed to the managed method.
		/// </summary>
		static void n_UnregisterOnDateChangedListener_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateChangedListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			BetterPickers.CalendarDatePickers.ICalendarDatePickerController __this = global::Java.Lang.Object.GetObject<BetterPickers.CalendarDatePickers.ICalendarDatePickerController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			BetterPickers.CalendarDatePickers.CalendarDatePickerDialog.IOnDateChangedListener p0 = Java.Lang.Object.GetObject<BetterPickers.CalendarDatePickers.CalendarDatePickerDialog.IOnDateChangedListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.UnregisterOnDateChangedListener (p0);
		}

		/// <summary>
		/// Looked up when the type is initialised and shared by all instances. Validate checks
		/// every incoming handle against this interface class.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/zennovia/betterpickers/calendardatepicker/CalendarDatePickerController");
	}
}
