/*
 * Forwards handler setup for the date picker dialog fragment and invokes the handler callback on
 * Java implementations. SetDatePickerDialogHandlers chooses virtual or nonvirtual dispatch by
 * runtime type, while the invoker always calls virtually on the Java object it wraps.
 */
using System;
using Android.Runtime;

namespace BetterPickers.DatePickers {

	public partial class DatePickerDialogFragment {

		/// <summary>
		/// Passes a whole Java Vector of handlers as one reference; the managed side builds no
		/// per-handler arguments.
		/// </summary>
		[Register ("setDatePickerDialogHandlers", "(Ljava/util/Vector;)V", "GetSetDatePickerDialogHandlers_Ljava_util_Vector_Handler")]
		public virtual unsafe void SetDatePickerDialogHandlers (global::Java.Util.Vector handlers)
		{
			if (id_setDatePickerDialogHandlers_Ljava_util_Vector_ == IntPtr.Zero)
				id_setDatePickerDialogHandlers_Ljava_util_Vector_ = JNIEnv.GetMethodID (class_ref, "setDatePickerDialogHandlers", "(Ljava/util/Vector;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (handlers);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setDatePickerDialogHandlers_Ljava_util_Vector_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setDatePickerDialogHandlers", "(Ljava/util/Vector;)V"), __args);
		}

		internal partial class IDatePickerDialogHandlerInvoker {

			/// <summary>
			/// Forwards four ints to onDialogDateSet in the order given, with no checks on their
			/// values.
			/// </summary>
			[Register ("onDialogDateSet", "(IIII)V", "GetOnDialogDateSet_IIIIHandler")]
			public unsafe void OnDialogDateSet (int p0, int p1, int p2, int p3)
			{
				if (id_onDialogDateSet_IIII == IntPtr.Zero)
					id_onDialogDateSet_IIII = JNIEnv.GetMethodID (class_ref, "onDialogDateSet", "(IIII)V");
				JValue* __args = stackalloc JValue [4];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				__args [3] = new JValue (p3);
				JNIEnv.CallVoidMethod (Handle, id_onDialogDateSet_IIII, __args);
			}
		}
	}
}
