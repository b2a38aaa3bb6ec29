/*
 * Routes a time-zone picker view's text-watcher, click, item-click and filter-result callbacks
 * from managed code to the Java view. Each method looks up and caches its method ID and builds a
 * JValue buffer. It calls virtually for the exact bound type, or nonvirtually on ThresholdClass
 * for a managed subclass, so an override calling its base reaches Java rather than itself. Text
 * arguments become local references that are released in finally blocks. A nested invoker forwards
 * onTimeZoneSet to a listener implemented in Java.
 */
using System;
using Android.Runtime;

namespace BetterPickers.TimeZonePickers {

	public partial class TimeZonePickerView {

		[Register ("afterTextChanged", "(Landroid/text/Editable;)V", "GetAfterTextChanged_Landroid_text_Editable_Handler")]
		public virtual unsafe void AfterTextChanged (global::Android.Text.IEditable sValue)
		{
			if (id_afterTextChanged_Landroid_text_Editable_ == IntPtr.Zero)
				id_afterTextChanged_Landroid_text_Editable_ = JNIEnv.GetMethodID (class_ref, "afterTextChanged", "(Landroid/text/Editable;)V");
			JValue* __args = stackalloc JValue [1];
			// The editable is passed as its existing handle, so unlike the CharSequence methods
			// below no reference needs freeing.
			__args [0] = new JValue (sValue);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_afterTextChanged_Landroid_text_Editable_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "afterTextChanged", "(Landroid/text/Editable;)V"), __args);
		}

		[Register ("beforeTextChanged", "(Ljava/lang/CharSequence;III)V", "GetBeforeTextChanged_Ljava_lang_CharSequence_IIIHandler")]
		public virtual unsafe void BeforeTextChanged (global::Java.Lang.ICharSequence sValue, int start, int count, int after)
		{
			if (id_beforeTextChanged_Ljava_lang_CharSequence_III == IntPtr.Zero)
				id_beforeTextChanged_Ljava_lang_CharSequence_III = JNIEnv.GetMethodID (class_ref, "beforeTextChanged", "(Ljava/lang/CharSequence;III)V");
			// ToLocalJniHandle makes a new local reference for the CharSequence, which the finally
			// block must delete; skipping that would leak one reference per text change.
			IntPtr native_sValue = CharSequence.ToLocalJniHandle (sValue);
			try {
				// start, count and after keep the order of the (CharSequence, int, int, int)
				// signature; since all three are ints, swapping them would change what Java
				// receives without any type error.
				JValue* __args = stackalloc JValue [4];
				__args [0] = new JValue (native_sValue);
				__args [1] = new JValue (start);
				__args [2] = new JValue (count);
				__args [3] = new JValue (after);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_beforeTextChanged_Ljava_lang_CharSequence_III, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "beforeTextChanged", "(Ljava/lang/CharSequence;III)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_sValue);
			}
		}

		[Register ("onClick", "(Landroid/view/View;)V", "GetOnClick_Landroid_view_View_Handler")]
		public virtual unsafe void OnClick (global::Android.Views.View vValue)
		{
			if (id_onClick_Landroid_view_View_ == IntPtr.Zero)
				id_onClick_Landroid_view_View_ = JNIEnv.GetMethodID (class_ref, "onClick", "(Landroid/view/View;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (vValue);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_onClick_Landroid_view_View_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onClick", "(Landroid/view/View;)V"), __args);
		}

		[Register ("onItemClick", "(Landroid/widget/AdapterView;Landroid/view/View;IJ)V", "GetOnItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJHandler")]
		public virtual unsafe void OnItemClick (global::Android.Widget.AdapterView parent, global::Android.Views.View view, int position, long id)
		{
			if (id_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ == IntPtr.Zero)
				id_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ = JNIEnv.GetMethodID (class_ref, "onItemClick", "(Landroid/widget/AdapterView;Landroid/view/View;IJ)V");
			JValue* __args = stackalloc JValue [4];
			__args [0] = new JValue (parent);
			__args [1] = new JValue (view);
			__args [2] = new JValue (position);
			__args [3] = new JValue (id);
			// The nonvirtual branch looks the method ID up on ThresholdClass every time it runs;
			// only the virtual branch uses the cached field.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onItemClick", "(Landroid/widget/AdapterView;Landroid/view/View;IJ)V"), __args);
		}

		[Register ("onTextChanged", "(Ljava/lang/CharSequence;III)V", "GetOnTextChanged_Ljava_lang_CharSequence_IIIHandler")]
		public virtual unsafe void OnTextChanged (global::Java.Lang.ICharSequence sValue, int start, int before, int count)
		{
			if (id_onTextChanged_Ljava_lang_CharSequence_III == IntPtr.Zero)
				id_onTextChanged_Ljava_lang_CharSequence_III = JNIEnv.GetMethodID (class_ref, "onTextChanged", "(Ljava/lang/CharSequence;III)V");
			// Same ownership rule as BeforeTextChanged: the local reference made here is deleted
			// in finally, even if the Java callback throws.
			IntPtr native_sValue = CharSequence.ToLocalJniHandle (sValue);
			try {
				JValue* __args = stackalloc JValue [4];
				// Unlike BeforeTextChanged, the last two ints are before and then count, in that
				// order.
				__args [0] = new JValue (native_sValue);
				__args [1] = new JValue (start);
				__args [2] = new JValue (before);
				__args [3] = new JValue (count);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_onTextChanged_Ljava_lang_CharSequence_III, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onTextChanged", "(Ljava/lang/CharSequence;III)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_sValue);
			}
		}

		[Register ("showFilterResults", "(ILjava/lang/String;I)V", "GetShowFilterResults_ILjava_lang_String_IHandler")]
		public virtual unsafe void ShowFilterResults (int theType, string stringValue, int time)
		{
			if (id_showFilterResults_ILjava_lang_String_I == IntPtr.Zero)
				id_showFilterResults_ILjava_lang_String_I = JNIEnv.GetMethodID (class_ref, "showFilterResults", "(ILjava/lang/String;I)V");
			// The managed string becomes a Java string local reference for the String slot, and it
			// is deleted in finally.
			IntPtr native_stringValue = JNIEnv.NewString (stringValue);
			try {
				// Three slots match (I, String, I): theType, the new string handle and time.
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (theType);
				__args [1] = new JValue (native_stringValue);
				__args [2] = new JValue (time);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_showFilterResults_ILjava_lang_String_I, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "showFilterResults", "(ILjava/lang/String;I)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_stringValue);
			}
		}

		internal partial class IOnTimeZoneSetListenerInvoker {

			/// <summary>
			/// Same invoker shape as the dialog's listener: it makes only a virtual call, because
			/// the target object is implemented in Java and has no managed override to bypass.
			/// </summary>
			[Register ("onTimeZoneSet", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;)V", "GetOnTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_Handler")]
			public unsafe void OnTimeZoneSet (global::BetterPickers.TimeZonePickers.TimeZoneInfo p0)
			{
				// Resolved against this invoker's own class_ref on first use and reused afterward.
				if (id_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ == IntPtr.Zero)
					id_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ = JNIEnv.GetMethodID (class_ref, "onTimeZoneSet", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				JNIEnv.CallVoidMethod (Handle, id_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_, __args);
			}
		}
	}
}
