/*
 * Forwards DateView's child lookup, date display, click listener, theme and page indicator calls
 * to the Java view. Each member caches its method ID, fills a stack JValue array, and dispatches
 * virtually for the exact bound type or nonvirtually on ThresholdClass for managed subclasses.
 * SetDate is the only member here that creates a JNI string, and it releases that string in a
 * finally block.
 */
using System;
using Android.Runtime;

namespace BetterPickers.DatePickers {

	public partial class DateView {

		/// <summary>
		/// Returns the child view at index as a managed View. The local reference from Java is
		/// handed to the wrapper through TransferLocalRef, and a zero handle yields null.
		/// </summary>
		[Register ("getViewAt", "(I)Landroid/view/View;", "GetGetViewAt_IHandler")]
		public virtual unsafe global::Android.Views.View GetViewAt (int index)
		{
			if (id_getViewAt_I == IntPtr.Zero)
				id_getViewAt_I = JNIEnv.GetMethodID (class_ref, "getViewAt", "(I)Landroid/view/View;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (index);
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Android.Views.View> (JNIEnv.CallObjectMethod (Handle, id_getViewAt_I, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::Android.Views.View> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getViewAt", "(I)Landroid/view/View;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		[Register ("setDate", "(Ljava/lang/String;II)V", "GetSetDate_Ljava_lang_String_IIHandler")]
		public virtual unsafe void SetDate (string month, int dayOfMonth, int year)
		{
			if (id_setDate_Ljava_lang_String_II == IntPtr.Zero)
				id_setDate_Ljava_lang_String_II = JNIEnv.GetMethodID (class_ref, "setDate", "(Ljava/lang/String;II)V");
			// NewString creates a Java string local reference from month. It must stay alive
			// through the call, and the finally block deletes it on both dispatch paths, even if
			// the call throws.
			IntPtr native_month = JNIEnv.NewString (month);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_month);
				// dayOfMonth and then year follow the month string, matching the (String;II)
				// signature order.
				__args [1] = new JValue (dayOfMonth);
				__args [2] = new JValue (year);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setDate_Ljava_lang_String_II, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setDate", "(Ljava/lang/String;II)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_month);
			}
		}

		/// <summary>
		/// Passes the click listener as a Java reference, so a managed listener crosses as its Java
		/// peer.
		/// </summary>
		[Register ("setOnClick", "(Landroid/view/View$OnClickListener;)V", "GetSetOnClick_Landroid_view_View_OnClickListener_Handler")]
		public virtual unsafe void SetOnClick (global::Android.Views.View.IOnClickListener mOnClickListener)
		{
			if (id_setOnClick_Landroid_view_View_OnClickListener_ == IntPtr.Zero)
				id_setOnClick_Landroid_view_View_OnClickListener_ = JNIEnv.GetMethodID (class_ref, "setOnClick", "(Landroid/view/View$OnClickListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (mOnClickListener);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setOnClick_Landroid_view_View_OnClickListener_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setOnClick", "(Landroid/view/View$OnClickListener;)V"), __args);
		}

		/// <summary>
		/// themeResId crosses unchanged as a raw int resource ID.
		/// </summary>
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

		/// <summary>
		/// Passes the indicator wrapper's Java reference to setUnderlinePage.
		/// </summary>
		[Register ("setUnderlinePage", "(Lcom/zennovia/betterpickers/widget/UnderlinePageIndicatorPicker;)V", "GetSetUnderlinePage_Lcom_zennovia_betterpickers_widget_UnderlinePageIndicatorPicker_Handler")]
		public virtual unsafe void SetUnderlinePage (global::BetterPickers.Widgets.UnderlinePageIndicatorPicker indicator)
		{
			if (id_setUnderlinePage_Lcom_zennovia_betterpickers_widget_UnderlinePageIndicatorPicker_ == IntPtr.Zero)
				id_setUnderlinePage_Lcom_zennovia_betterpickers_widget_UnderlinePageIndicatorPicker_ = JNIEnv.GetMethodID (class_ref, "setUnderlinePage", "(Lcom/zennovia/betterpickers/widget/UnderlinePageIndicatorPicker;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (indicator);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setUnderlinePage_Lcom_zennovia_betterpickers_widget_UnderlinePageIndicatorPicker_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setUnderlinePage", "(Lcom/zennovia/betterpickers/widget/UnderlinePageIndicatorPicker;)V"), __args);
		}
	}
}
