/*
 * Forwards two timer-view calls to the Java peer over JNI. Each method caches its method ID on
 * first use and packs its arguments into a stack buffer. It then calls virtually, or nonvirtually
 * on ThresholdClass when this is a managed subclass.
 */
using System;
using Android.Runtime;

namespace BetterPickers.TimePickers {

	public partial class TimerView {

		[Register ("setTheme", "(I)V", "GetSetTheme_IHandler")]
		public virtual unsafe void SetTheme (int themeResId)
		{
			if (id_setTheme_I == IntPtr.Zero)
				id_setTheme_I = JNIEnv.GetMethodID (class_ref, "setTheme", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (themeResId);
			// For a managed subclass, a virtual call could land in that subclass's override; the
			// nonvirtual call runs the Java implementation, so a base call from an override cannot
			// loop back into itself.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setTheme_I, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTheme", "(I)V"), __args);
		}

		[Register ("setTime", "(IIII)V", "GetSetTime_IIIIHandler")]
		public virtual unsafe void SetTime (int hoursTensDigit, int hoursOnesDigit, int minutesTensDigit, int minutesOnesDigit)
		{
			if (id_setTime_IIII == IntPtr.Zero)
				id_setTime_IIII = JNIEnv.GetMethodID (class_ref, "setTime", "(IIII)V");
			JValue* __args = stackalloc JValue [4];
			__args [0] = new JValue (hoursTensDigit);
			__args [1] = new JValue (hoursOnesDigit);
			__args [2] = new JValue (minutesTensDigit);
			__args [3] = new JValue (minutesOnesDigit);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setTime_IIII, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTime", "(IIII)V"), __args);
		}
	}
}
