/*
 * Adds two calls on the bound Java HMS picker dialog fragment: one passes a java.util.Vector of
 * handlers, the other passes hours, minutes and seconds. Each packs its arguments into a stack
 * array of JValue and invokes the Java method through JNI.
 */
using System;
using Android.Runtime;

namespace BetterPickers.HmsPickers {

	public partial class HmsPickerDialogFragment {

		[Register ("setHmsPickerDialogHandlers", "(Ljava/util/Vector;)V", "GetSetHmsPickerDialogHandlers_Ljava_util_Vector_Handler")]
		public virtual unsafe void SetHmsPickerDialogHandlers (global::Java.Util.Vector handlers)
		{
			// The method ID is resolved against class_ref only on first use, then cached.
			if (id_setHmsPickerDialogHandlers_Ljava_util_Vector_ == IntPtr.Zero)
				id_setHmsPickerDialogHandlers_Ljava_util_Vector_ = JNIEnv.GetMethodID (class_ref, "setHmsPickerDialogHandlers", "(Ljava/util/Vector;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (handlers);
			// An instance of exactly this bound type dispatches virtually; a managed subclass
			// calls the Java implementation non-virtually so the call does not loop back into its
			// own override.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setHmsPickerDialogHandlers_Ljava_util_Vector_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setHmsPickerDialogHandlers", "(Ljava/util/Vector;)V"), __args);
		}

		[Register ("setTime", "(III)V", "GetSetTime_IIIHandler")]
		public virtual unsafe void SetTime (int hours, int minutes, int seconds)
		{
			if (id_setTime_III == IntPtr.Zero)
				id_setTime_III = JNIEnv.GetMethodID (class_ref, "setTime", "(III)V");
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (hours);
			__args [1] = new JValue (minutes);
			__args [2] = new JValue (seconds);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setTime_III, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTime", "(III)V"), __args);
		}
	}
}
