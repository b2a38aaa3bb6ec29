/*
 * Binds a Java LinearLayout subclass that displays a time. Calls that Java makes to setTheme and
 * setTime land in the static n_ methods, which find the managed wrapper for the Java object and
 * invoke SetTheme or SetTime on it. Callback delegates are built once and cached, and method and
 * constructor IDs have static slots for reuse.
 */
using System;
using Android.Runtime;

namespace BetterPickers.TimePickers
{
	[global::Android.Runtime.Register ("com/zennovia/betterpickers/timepicker/TimerView", DoNotGenerateAcw=true)]
	public partial class TimerView : global::Android.Widget.LinearLayout {

		/// <summary>
		/// Stays zero until class_ref first resolves the class through JNIEnv.FindClass, then is
		/// reused.
		/// </summary>
		internal   new  static IntPtr java_class_handle;
		internal   new  static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/zennovia/betterpickers/timepicker/TimerView", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (TimerView); }
		}

		/// <summary>
		/// Used when the runtime wraps an existing Java view; transfer decides who owns the
		/// reference.
		/// </summary>
		protected TimerView (IntPtr javaReference, JniHandleOwnership transfer) : 
				base (javaReference, transfer)
		{
		}

		static Delegate cb_setTheme_I;
#pragma warning disable 0169
		static Delegate GetSetTheme_IHandler ()
		{
			if (cb_setTheme_I == null)
				cb_setTheme_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetTheme_I);
			return cb_setTheme_I;
		}

		/// <summary>
		/// themeResId is forwarded unchanged to the managed SetTheme of the wrapper looked up
		/// without taking ownership.
		/// </summary>
		static void n_SetTheme_I (IntPtr jnienv, IntPtr native__this, int themeResId)
		{
			global::BetterPickers.TimePickers.TimerView __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TimePickers.TimerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetTheme (themeResId);
		}
#pragma warning restore 0169

		static IntPtr id_setTheme_I;

		static Delegate cb_setTime_IIII;
#pragma warning disable 0169
		static Delegate GetSetTime_IIIIHandler ()
		{
			if (cb_setTime_IIII == null)
				cb_setTime_IIII = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int, int, int>) n_SetTime_IIII);
			return cb_setTime_IIII;
		}

		/// <summary>
		/// The time arrives as four separate digits, hours tens and ones then minutes tens and
		/// ones, for example 1, 4, 3, 0 for 14:30, and is passed to SetTime in that order.
		/// </summary>
		static void n_SetTime_IIII (IntPtr jnienv, IntPtr native__this, int hoursTensDigit, int hoursOnesDigit, int minutesTensDigit, int minutesOnesDigit)
		{
			global::BetterPickers.TimePickers.TimerView __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TimePickers.TimerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetTime (hoursTensDigit, hoursOnesDigit, minutesTensDigit, minutesOnesDigit);
		}
#pragma warning restore 0169

		static IntPtr id_setTime_IIII;

		static IntPtr id_ctor_Landroid_content_Context_;
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_;
	}
}
