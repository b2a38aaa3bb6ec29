/*
 * Managed peer of the Java picker view, a LinearLayout that also acts as text watcher, click
 * listener and list-item click listener. Calls flow both ways: the property getters reach Java
 * through method IDs that are looked up once and cached, while each static n_ method is a JNI
 * entry point that Java reaches through the cached delegate from its matching Get…Handler. That
 * entry point resolves raw handles to managed objects and forwards to the managed member. The
 * getters make a virtual call when the runtime type is exactly TimeZonePickerView and a nonvirtual
 * call otherwise, so an override in a managed subclass can call the base getter without looping
 * back into itself.
 */
using System;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Object = Java.Lang.Object;
using String = System.String;

namespace BetterPickers.TimeZonePickers
{
	[global::Android.Runtime.Register ("com/zennovia/betterpickers/timezonepicker/TimeZonePickerView", DoNotGenerateAcw=true)]
	public partial class TimeZonePickerView : global::Android.Widget.LinearLayout, global::Android.Text.ITextWatcher, global::Android.Views.View.IOnClickListener, global::Android.Widget.AdapterView.IOnItemClickListener, global::Android.Text.INoCopySpan {
		/// <summary>
		/// Filled on the first read of class_ref; FindClass with a ref argument caches the lookup
		/// here, so later reads reuse it.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/zennovia/betterpickers/timezonepicker/TimeZonePickerView", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark the boundary between this bound class and any
		/// managed subclass; each property getter compares GetType() with ThresholdType to choose
		/// its call path.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (TimeZonePickerView); }
		}

		/// <summary>
		/// Each cb_ field below follows the same pattern: a delegate created on first request and
		/// then reused, returned by the Get…Handler method that a Register attribute names.
		/// </summary>
		static Delegate cb_hasResults;
		static Delegate GetHasResultsHandler ()
		{
			if (cb_hasResults == null)
				cb_hasResults = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_HasResults);
			return cb_hasResults;
		}

		/// <summary>
		/// Reached from Java's hasResults; the borrowed this handle resolves to the existing
		/// managed peer, whose HasResults value is returned as a JNI boolean.
		/// </summary>
		static bool n_HasResults (IntPtr jnienv, IntPtr native__this)
		{
			TimeZonePickerView __this = global::Java.Lang.Object.GetObject<TimeZonePickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HasResults;
		}

		static Delegate cb_getHideFilterSearchOnStart;
#pragma warning disable 0169
		static Delegate GetGetHideFilterSearchOnStartHandler ()
		{
			if (cb_getHideFilterSearchOnStart == null)
				cb_getHideFilterSearchOnStart = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_GetHideFilterSearchOnStart);
			return cb_getHideFilterSearchOnStart;
		}

		static bool n_GetHideFilterSearchOnStart (IntPtr jnienv, IntPtr native__this)
		{
			TimeZonePickerView __this = global::Java.Lang.Object.GetObject<TimeZonePickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HideFilterSearchOnStart;
		}
#pragma warning restore 0169


		static Delegate cb_getLastFilterString;
#pragma warning disable 0169
		static Delegate GetGetLastFilterStringHandler ()
		{
			if (cb_getLastFilterString == null)
				cb_getLastFilterString = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetLastFilterString);
			return cb_getLastFilterString;
		}

		/// <summary>
		/// NewString creates a new Java string from the managed value, which goes back to Java as
		/// the method's result.
		/// </summary>
		static IntPtr n_GetLastFilterString (IntPtr jnienv, IntPtr native__this)
		{
			TimeZonePickerView __this = global::Java.Lang.Object.GetObject<TimeZonePickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.LastFilterString);
		}
#pragma warning restore 0169


		static Delegate cb_getLastFilterTime;
#pragma warning disable 0169
		static Delegate GetGetLastFilterTimeHandler ()
		{
			if (cb_getLastFilterTime == null)
				cb_getLastFilterTime = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetLastFilterTime);
			return cb_getLastFilterTime;
		}

		/// <summary>
		/// The int goes back to Java as it is, without conversion.
		/// </summary>
		static int n_GetLastFilterTime (IntPtr jnienv, IntPtr native__this)
		{
			TimeZonePickerView __this = global::Java.Lang.Object.GetObject<TimeZonePickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.LastFilterTime;
		}
#pragma warning restore 0169


		static Delegate cb_getLastFilterType;
#pragma warning disable 0169
		static Delegate GetGetLastFilterTypeHandler ()
		{
			if (cb_getLastFilterType == null)
				cb_getLastFilterType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetLastFilterType);
			return cb_getLastFilterType;
		}

		static int n_GetLastFilterType (IntPtr jnienv, IntPtr native__this)
		{
			TimeZonePickerView __this = global::Java.Lang.Object.GetObject<TimeZonePickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.LastFilterType;
		}
#pragma warning restore 0169

		static Delegate cb_afterTextChanged_Landroid_text_Editable_;
		static IntPtr id_afterTextChanged_Landroid_text_Editable_;
#pragma warning disable 0169
		static Delegate GetAfterTextChanged_Landroid_text_Editable_Handler ()
		{
			if (cb_afterTextChanged_Landroid_text_Editable_ == null)
				cb_afterTextChanged_Landroid_text_Editable_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_AfterTextChanged_Landroid_text_Editable_);
			return cb_afterTextChanged_Landroid_text_Editable_;
		}

		/// <summary>
		/// The Editable handle is borrowed, so the managed wrapper does not take over Java's
		/// reference.
		/// </summary>
		static void n_AfterTextChanged_Landroid_text_Editable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_sValue)
		{
			TimeZonePickerView __this = global::Java.Lang.Object.GetObject<TimeZonePickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Text.IEditable sValue = global::Java.Lang.Object.GetObject<global::Android.Text.IEditable> (native_sValue, JniHandleOwnership.DoNotTransfer);
			__this.AfterTextChanged (sValue);
		}
#pragma warning restore 0169

		static Delegate cb_beforeTextChanged_Ljava_lang_CharSequence_III;
		static IntPtr id_beforeTextChanged_Ljava_lang_CharSequence_III;
#pragma warning disable 0169
		static Delegate GetBeforeTextChanged_Ljava_lang_CharSequence_IIIHandler ()
		{
			if (cb_beforeTextChanged_Ljava_lang_CharSequence_III == null)
				cb_beforeTextChanged_Ljava_lang_CharSequence_III = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, int, int>) n_BeforeTextChanged_Ljava_lang_CharSequence_III);
			return cb_beforeTextChanged_Ljava_lang_CharSequence_III;
		}

		/// <summary>
		/// start, count and after pass through unchanged; under Android's TextWatcher contract,
		/// count characters at start are about to be replaced by after new ones. Typing one
		/// character at the end of "ab" gives start 2, count 0, after 1.
		/// </summary>
		static void n_BeforeTextChanged_Ljava_lang_CharSequence_III (IntPtr jnienv, IntPtr native__this, IntPtr native_sValue, int start, int count, int after)
		{
			TimeZonePickerView __this = global::Java.Lang.Object.GetObject<TimeZonePickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.ICharSequence sValue = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (native_sValue, JniHandleOwnership.DoNotTransfer);
			__this.BeforeTextChanged (sValue, start, count, after);
		}
#pragma warning restore 0169

		/// <summary>
		/// A null string stays null; otherwise a temporary Java String is made for the call and
		/// disposed straight after it, so its JNI reference is released at once instead of waiting
		/// for finalization.
		/// </summary>
		public void BeforeTextChanged (string sValue, int start, int count, int after)
		{
			global::Java.Lang.String native_sValue = sValue == null ? null : new global::Java.Lang.String (sValue);
			BeforeTextChanged ((global::Java.Lang.ICharSequence) native_sValue, start, count, after);
			if (native_sValue != null)
				native_sValue.Dispose ();
		}

		static Delegate cb_onClick_Landroid_view_View_;
		static IntPtr id_onClick_Landroid_view_View_;
#pragma warning disable 0169
		static Delegate GetOnClick_Landroid_view_View_Handler ()
		{
			if (cb_onClick_Landroid_view_View_ == null)
				cb_onClick_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnClick_Landroid_view_View_);
			return cb_onClick_Landroid_view_View_;
		}

		static void n_OnClick_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_vValue)
		{
			TimeZonePickerView __this = global::Java.Lang.Object.GetObject<TimeZonePickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The clicked view arrives as a borrowed handle and is wrapped without taking
			// ownership.
			global::Android.Views.View vValue = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_vValue, JniHandleOwnership.DoNotTransfer);
			__this.OnClick (vValue);
		}
#pragma warning restore 0169

		static Delegate cb_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ;
		static IntPtr id_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ;
#pragma warning disable 0169
		static Delegate GetOnItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJHandler ()
		{
			if (cb_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ == null)
				cb_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, int, long>) n_OnItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ);
			return cb_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ;
		}

		/// <summary>
		/// The JNI signature ends in IJ, so position arrives as a Java int and id as a Java long;
		/// both pass through unchanged, while parent and view are borrowed handles.
		/// </summary>
		static void n_OnItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ (IntPtr jnienv, IntPtr native__this, IntPtr native_parent, IntPtr native_view, int position, long id)
		{
			TimeZonePickerView __this = global::Java.Lang.Object.GetObject<TimeZonePickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Widget.AdapterView parent = global::Java.Lang.Object.GetObject<global::Android.Widget.AdapterView> (native_parent, JniHandleOwnership.DoNotTransfer);
			global::Android.Views.View view = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_view, JniHandleOwnership.DoNotTransfer);
			__this.OnItemClick (parent, view, position, id);
		}
#pragma warning restore 0169

		static Delegate cb_onTextChanged_Ljava_lang_CharSequence_III;
		static IntPtr id_onTextChanged_Ljava_lang_CharSequence_III;
#pragma warning disable 0169
		static Delegate GetOnTextChanged_Ljava_lang_CharSequence_IIIHandler ()
		{
			if (cb_onTextChanged_Ljava_lang_CharSequence_III == null)
				cb_onTextChanged_Ljava_lang_CharSequence_III = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, int, int>) n_OnTextChanged_Ljava_lang_CharSequence_III);
			return cb_onTextChanged_Ljava_lang_CharSequence_III;
		}

		/// <summary>
		/// Parameter order differs from BeforeTextChanged: before characters at start were replaced
		/// by count new ones. Deleting the last character of "abc" gives start 2, before 1, count
		/// 0.
		/// </summary>
		static void n_OnTextChanged_Ljava_lang_CharSequence_III (IntPtr jnienv, IntPtr native__this, IntPtr native_sValue, int start, int before, int count)
		{
			TimeZonePickerView __this = global::Java.Lang.Object.GetObject<TimeZonePickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.ICharSequence sValue = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (native_sValue, JniHandleOwnership.DoNotTransfer);
			__this.OnTextChanged (sValue, start, before, count);
		}
#pragma warning restore 0169

		/// <summary>
		/// Same wrapping as the string overload of BeforeTextChanged; the temporary Java String is
		/// disposed as soon as the call returns.
		/// </summary>
		public void OnTextChanged (string sValue, int start, int before, int count)
		{
			global::Java.Lang.String native_sValue = sValue == null ? null : new global::Java.Lang.String (sValue);
			OnTextChanged ((global::Java.Lang.ICharSequence) native_sValue, start, before, count);
			if (native_sValue != null)
				native_sValue.Dispose ();
		}

		static Delegate cb_showFilterResults_ILjava_lang_String_I;
		static IntPtr id_showFilterResults_ILjava_lang_String_I;
#pragma warning disable 0169
		static Delegate GetShowFilterResults_ILjava_lang_String_IHandler ()
		{
			if (cb_showFilterResults_ILjava_lang_String_I == null)
				cb_showFilterResults_ILjava_lang_String_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr, int>) n_ShowFilterResults_ILjava_lang_String_I);
			return cb_showFilterResults_ILjava_lang_String_I;
		}

		/// <summary>
		/// The Java string is copied into a .NET string with DoNotTransfer, which leaves the local
		/// reference to the JNI frame; theType and time are forwarded unchanged.
		/// </summary>
		static void n_ShowFilterResults_ILjava_lang_String_I (IntPtr jnienv, IntPtr native__this, int theType, IntPtr native_stringValue, int time)
		{
			TimeZonePickerView __this = global::Java.Lang.Object.GetObject<TimeZonePickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string stringValue = JNIEnv.GetString (native_stringValue, JniHandleOwnership.DoNotTransfer);
			__this.ShowFilterResults (theType, stringValue, time);
		}
#pragma warning restore 0169

		static IntPtr id_hasResults;
		public virtual bool HasResults {
			[global::Android.Runtime.Register ("hasResults", "()Z", "GetHasResultsHandler")]
			get {
				// The method ID is looked up on first use and cached statically; it stays valid as
				// long as the class stays loaded.
				if (id_hasResults == IntPtr.Zero)
					id_hasResults = JNIEnv.GetMethodID (class_ref, "hasResults", "()Z");
				try {

					// An exact TimeZonePickerView uses normal virtual dispatch. For a subclass,
					// the nonvirtual call on ThresholdClass runs the Java implementation itself,
					// so an override calling base.HasResults does not loop back through Java into
					// the override.
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_hasResults);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "hasResults", "()Z"));
				} finally {
				}
			}
		}

		static IntPtr id_getHideFilterSearchOnStart;
		public virtual bool HideFilterSearchOnStart {
			[global::Android.Runtime.Register ("getHideFilterSearchOnStart", "()Z", "GetGetHideFilterSearchOnStartHandler")]
			get {
				// Same caching and dispatch choice as HasResults, for the boolean that
				// getHideFilterSearchOnStart returns.
				if (id_getHideFilterSearchOnStart == IntPtr.Zero)
					id_getHideFilterSearchOnStart = JNIEnv.GetMethodID (class_ref, "getHideFilterSearchOnStart", "()Z");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_getHideFilterSearchOnStart);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getHideFilterSearchOnStart", "()Z"));
				} finally {
				}
			}
		}

		static IntPtr id_getLastFilterString;
		public virtual string LastFilterString {
			[global::Android.Runtime.Register ("getLastFilterString", "()Ljava/lang/String;", "GetGetLastFilterStringHandler")]
			get {
				// The method ID is cached the same way; only the return conversion differs from
				// the boolean getters.
				if (id_getLastFilterString == IntPtr.Zero)
					id_getLastFilterString = JNIEnv.GetMethodID (class_ref, "getLastFilterString", "()Ljava/lang/String;");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getLastFilterString), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getLastFilterString", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getLastFilterTime;
		public virtual int LastFilterTime {
			[global::Android.Runtime.Register ("getLastFilterTime", "()I", "GetGetLastFilterTimeHandler")]
			get {
				// Same caching and dispatch choice as HasResults; the Java int is returned as it
				// is.
				if (id_getLastFilterTime == IntPtr.Zero)
					id_getLastFilterTime = JNIEnv.GetMethodID (class_ref, "getLastFilterTime", "()I");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getLastFilterTime);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getLastFilterTime", "()I"));
				} finally {
				}
			}
		}

		static IntPtr id_getLastFilterType;
		public virtual int LastFilterType {
			[global::Android.Runtime.Register ("getLastFilterType", "()I", "GetGetLastFilterTypeHandler")]
			get {
				// Same pattern as LastFilterTime, for the int that getLastFilterType returns.
				if (id_getLastFilterType == IntPtr.Zero)
					id_getLastFilterType = JNIEnv.GetMethodID (class_ref, "getLastFilterType", "()I");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getLastFilterType);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getLastFilterType", "()I"));
				} finally {
				}
			}
		}

		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_Ljava_lang_String_JLcom_zennovia_betterpickers_timezonepicker_TimeZonePickerView_OnTimeZoneSetListener_Z;
		/// <summary>
		/// Lets the runtime wrap an already existing Java instance; transfer says whether the new
		/// peer takes ownership of javaReference, and no Java constructor runs.
		/// </summary>
		protected TimeZonePickerView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
