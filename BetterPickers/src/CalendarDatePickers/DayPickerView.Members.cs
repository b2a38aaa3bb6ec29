/*
 * Forwards DayPickerView's scrolling, selection, month display and accessibility calls, plus
 * ScrollStateRunnable's state-change call, to the Java view. Every method caches its JNI method ID
 * on first use and packs its arguments into a stack JValue array. It then calls virtually when the
 * object is exactly the bound type, and otherwise nonvirtually on ThresholdClass so the Java
 * implementation runs. GoTo and PerformAccessibilityAction return the Java boolean unchanged, and
 * the rest return nothing.
 */
using System;
using Android.Runtime;

namespace BetterPickers.CalendarDatePickers {

	public abstract partial class DayPickerView {

		/// <summary>
		/// The three flags animate, setSelected and forceScroll must stay in this order to match
		/// the ZZZ tail of the signature; because all three are booleans, swapping two of them
		/// would still compile and run while passing each value to the wrong parameter.
		/// </summary>
		[Register ("goTo", "(Lcom/zennovia/betterpickers/calendardatepicker/MonthAdapter$CalendarDay;ZZZ)Z", "GetGoTo_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ZZZHandler")]
		public virtual unsafe bool GoTo (global::BetterPickers.CalendarDatePickers.MonthAdapter.CalendarDay day, bool animate, bool setSelected, bool forceScroll)
		{
			if (id_goTo_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ZZZ == IntPtr.Zero)
				id_goTo_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ZZZ = JNIEnv.GetMethodID (class_ref, "goTo", "(Lcom/zennovia/betterpickers/calendardatepicker/MonthAdapter$CalendarDay;ZZZ)Z");
			JValue* __args = stackalloc JValue [4];
			__args [0] = new JValue (day);
			__args [1] = new JValue (animate);
			__args [2] = new JValue (setSelected);
			__args [3] = new JValue (forceScroll);
			// The nonvirtual branch reaches the Java goTo body for managed subclasses without
			// re-entering their override, and it looks up its method ID on each call instead of
			// using the cached one.
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod (Handle, id_goTo_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ZZZ, __args);
			else
				return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "goTo", "(Lcom/zennovia/betterpickers/calendardatepicker/MonthAdapter$CalendarDay;ZZZ)Z"), __args);
		}

		/// <summary>
		/// Runs the Java init with a Context; a managed subclass reaches the Java body through the
		/// nonvirtual branch.
		/// </summary>
		[Register ("init", "(Landroid/content/Context;)V", "GetInit_Landroid_content_Context_Handler")]
		public virtual unsafe void Init (global::Android.Content.Context context)
		{
			if (id_init_Landroid_content_Context_ == IntPtr.Zero)
				id_init_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "init", "(Landroid/content/Context;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (context);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_init_Landroid_content_Context_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "init", "(Landroid/content/Context;)V"), __args);
		}

		/// <summary>
		/// The three ints keep the order firstVisibleItem, visibleItemCount, totalItemCount that
		/// the III signature expects.
		/// </summary>
		[Register ("onScroll", "(Landroid/widget/AbsListView;III)V", "GetOnScroll_Landroid_widget_AbsListView_IIIHandler")]
		public virtual unsafe void OnScroll (global::Android.Widget.AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
		{
			if (id_onScroll_Landroid_widget_AbsListView_III == IntPtr.Zero)
				id_onScroll_Landroid_widget_AbsListView_III = JNIEnv.GetMethodID (class_ref, "onScroll", "(Landroid/widget/AbsListView;III)V");
			JValue* __args = stackalloc JValue [4];
			__args [0] = new JValue (view);
			__args [1] = new JValue (firstVisibleItem);
			__args [2] = new JValue (visibleItemCount);
			__args [3] = new JValue (totalItemCount);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_onScroll_Landroid_widget_AbsListView_III, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onScroll", "(Landroid/widget/AbsListView;III)V"), __args);
		}

		[Register ("onScrollStateChanged", "(Landroid/widget/AbsListView;I)V", "GetOnScrollStateChanged_Landroid_widget_AbsListView_IHandler")]
		public virtual unsafe void OnScrollStateChanged (global::Android.Widget.AbsListView view, global::Android.Widget.ScrollState scrollState)
		{
			if (id_onScrollStateChanged_Landroid_widget_AbsListView_I == IntPtr.Zero)
				id_onScrollStateChanged_Landroid_widget_AbsListView_I = JNIEnv.GetMethodID (class_ref, "onScrollStateChanged", "(Landroid/widget/AbsListView;I)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (view);
			// The Java parameter is an int, so the managed ScrollState enum is cast to its numeric
			// value, and that value is what Java receives.
			__args [1] = new JValue ((int) scrollState);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_onScrollStateChanged_Landroid_widget_AbsListView_I, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onScrollStateChanged", "(Landroid/widget/AbsListView;I)V"), __args);
		}

		/// <summary>
		/// Passes the action int and the Bundle through and returns the Java boolean as is.
		/// </summary>
		[Register ("performAccessibilityAction", "(ILandroid/os/Bundle;)Z", "GetPerformAccessibilityAction_ILandroid_os_Bundle_Handler")]
		public virtual unsafe bool PerformAccessibilityAction (int action, global::Android.OS.Bundle arguments)
		{
			if (id_performAccessibilityAction_ILandroid_os_Bundle_ == IntPtr.Zero)
				id_performAccessibilityAction_ILandroid_os_Bundle_ = JNIEnv.GetMethodID (class_ref, "performAccessibilityAction", "(ILandroid/os/Bundle;)Z");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (action);
			__args [1] = new JValue (arguments);
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod (Handle, id_performAccessibilityAction_ILandroid_os_Bundle_, __args);
			else
				return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "performAccessibilityAction", "(ILandroid/os/Bundle;)Z"), __args);
		}

		/// <summary>
		/// The position is forwarded as a raw int, and no range check is made here.
		/// </summary>
		[Register ("postSetSelection", "(I)V", "GetPostSetSelection_IHandler")]
		public virtual unsafe void PostSetSelection (int position)
		{
			if (id_postSetSelection_I == IntPtr.Zero)
				id_postSetSelection_I = JNIEnv.GetMethodID (class_ref, "postSetSelection", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (position);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_postSetSelection_I, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "postSetSelection", "(I)V"), __args);
		}

		/// <summary>
		/// Protected, so it is reachable only from subclasses; the date crosses as its Java
		/// reference.
		/// </summary>
		[Register ("setMonthDisplayed", "(Lcom/zennovia/betterpickers/calendardatepicker/MonthAdapter$CalendarDay;)V", "GetSetMonthDisplayed_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_Handler")]
		protected virtual unsafe void SetMonthDisplayed (global::BetterPickers.CalendarDatePickers.MonthAdapter.CalendarDay date)
		{
			if (id_setMonthDisplayed_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ == IntPtr.Zero)
				id_setMonthDisplayed_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ = JNIEnv.GetMethodID (class_ref, "setMonthDisplayed", "(Lcom/zennovia/betterpickers/calendardatepicker/MonthAdapter$CalendarDay;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (date);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setMonthDisplayed_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setMonthDisplayed", "(Lcom/zennovia/betterpickers/calendardatepicker/MonthAdapter$CalendarDay;)V"), __args);
		}

		protected internal partial class ScrollStateRunnable {

			/// <summary>
			/// Uses the same dispatch split. Here scrollState is already a raw int, unlike
			/// OnScrollStateChanged, so no enum cast is needed.
			/// </summary>
			[Register ("doScrollStateChange", "(Landroid/widget/AbsListView;I)V", "GetDoScrollStateChange_Landroid_widget_AbsListView_IHandler")]
			public virtual unsafe void DoScrollStateChange (global::Android.Widget.AbsListView view, int scrollState)
			{
				if (id_doScrollStateChange_Landroid_widget_AbsListView_I == IntPtr.Zero)
					id_doScrollStateChange_Landroid_widget_AbsListView_I = JNIEnv.GetMethodID (class_ref, "doScrollStateChange", "(Landroid/widget/AbsListView;I)V");
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (view);
				__args [1] = new JValue (scrollState);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_doScrollStateChange_Landroid_widget_AbsListView_I, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "doScrollStateChange", "(Landroid/widget/AbsListView;I)V"), __args);
			}
		}
	}
}
