/*
 * Wraps two Java setters on the bound HMS view: one takes a theme resource ID, the other a time
 * given as five separate digits. Both cache the method ID, pack the arguments, then choose virtual
 * or non-virtual dispatch by runtime type.
 */
using System;
using Android.Runtime;

namespace BetterPickers.HmsPickers {

	public partial class HmsView {

		[Register ("setTheme", "(I)V", "GetSetTheme_IHandler")]
		public virtual unsafe void SetTheme (int themeResId)
		{
			if (id_setTheme_I == IntPtr.Zero)
				id_setTheme_I = JNIEnv.GetMethodID (class_ref, "setTheme", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (themeResId);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setTheme_I, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTheme", "(I)V"), __args);
		}

		[Register ("setTime", "(IIIII)V", "GetSetTime_IIIIIHandler")]
		public virtual unsafe void SetTime (int hoursOnesDigit, int minutesTensDigit, int minutesOnesDigit, int secondsTensDigit, int secondsOnesDigit)
		{
			if (id_setTime_IIIII == IntPtr.Zero)
				id_setTime_IIIII = JNIEnv.GetMethodID (class_ref, "setTime", "(IIIII)V");
			JValue* __args = stackalloc JValue [5];
			// Arguments are positional and follow (IIIII)V, so for 1:23:45 the slots hold 1, 2, 3,
			// 4 and 5 in that order.
			__args [0] = new JValue (hoursOnesDigit);
			__args [1] = new JValue (minutesTensDigit);
			__args [2] = new JValue (minutesOnesDigit);
			__args [3] = new JValue (secondsTensDigit);
			__args [4] = new JValue (secondsOnesDigit);
			// This non-virtual branch looks the method ID up again on every call instead of
			// caching it.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setTime_IIIII, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTime", "(IIIII)V"), __args);
		}
	}
}
