/*
 * Wraps a Java object that holds time zone data for a picker, exposing two Java fields as
 * properties and methods for counts, lookups by position, and grouping by hour offset. Field and
 * method IDs are resolved on first use and cached in static fields shared by all instances. Each
 * Java call into managed code comes through a static n_ method that finds the managed wrapper,
 * calls the matching member, and converts any result into a JNI value. The Size and
 * DefaultTimeZoneIndex wrappers choose between a virtual and a nonvirtual Java call depending on
 * whether the object is exactly this type or a managed subclass.
 */
using System;
using Android.Runtime;

namespace BetterPickers.TimeZonePickers
{
	[global::Android.Runtime.Register ("com/zennovia/betterpickers/timezonepicker/TimeZoneData", DoNotGenerateAcw=true)]
	public partial class TimeZoneData : global::Java.Lang.Object {

		/// <summary>
		/// One field ID serves both accessors; whichever runs first resolves it.
		/// </summary>
		static IntPtr is24HourFormat_jfieldId;
		[global::Android.Runtime.Register ("is24HourFormat")]
		public static bool Is24HourFormat {
			get {
				if (is24HourFormat_jfieldId == IntPtr.Zero)
					is24HourFormat_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "is24HourFormat", "Z");
				// Reads a static boolean, so the value is the same for every instance on the Java
				// side.
				return JNIEnv.GetStaticBooleanField (class_ref, is24HourFormat_jfieldId);
			}
			set {
				if (is24HourFormat_jfieldId == IntPtr.Zero)
					is24HourFormat_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "is24HourFormat", "Z");
				try {
					// Writing the static field changes it for every instance at once.
					JNIEnv.SetStaticField (class_ref, is24HourFormat_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Resolved against the class once, then used with each instance's Handle to read or write
		/// its own value.
		/// </summary>
		static IntPtr mDefaultTimeZoneId_jfieldId;
		[global::Android.Runtime.Register ("mDefaultTimeZoneId")]
		public string MDefaultTimeZoneId {
			get {
				if (mDefaultTimeZoneId_jfieldId == IntPtr.Zero)
					mDefaultTimeZoneId_jfieldId = JNIEnv.GetFieldID (class_ref, "mDefaultTimeZoneId", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mDefaultTimeZoneId_jfieldId);
				// GetString takes over the local reference and converts the Java string to a
				// managed one.
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mDefaultTimeZoneId_jfieldId == IntPtr.Zero)
					mDefaultTimeZoneId_jfieldId = JNIEnv.GetFieldID (class_ref, "mDefaultTimeZoneId", "Ljava/lang/String;");
				// The new Java string's local reference is deleted in finally, after SetField has
				// stored it in the field, even if SetField throws.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, mDefaultTimeZoneId_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		internal   new  static IntPtr java_class_handle;
		internal   new  static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/zennovia/betterpickers/timezonepicker/TimeZoneData", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (TimeZoneData); }
		}

		/// <summary>
		/// Used when the runtime wraps an existing Java object; transfer decides whether the
		/// reference becomes owned here.
		/// </summary>
		protected TimeZoneData (IntPtr javaReference, JniHandleOwnership transfer) : 
				base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor_Landroid_content_Context_Ljava_lang_String_J;

		static Delegate cb_getDefaultTimeZoneIndex;
#pragma warning disable 0169
		static Delegate GetGetDefaultTimeZoneIndexHandler ()
		{
			if (cb_getDefaultTimeZoneIndex == null)
				cb_getDefaultTimeZoneIndex = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetDefaultTimeZoneIndex);
			return cb_getDefaultTimeZoneIndex;
		}

		/// <summary>
		/// Called by Java; returns the managed DefaultTimeZoneIndex of the object's wrapper.
		/// </summary>
		static int n_GetDefaultTimeZoneIndex (IntPtr jnienv, IntPtr native__this)
		{
			global::BetterPickers.TimeZonePickers.TimeZoneData __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZoneData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DefaultTimeZoneIndex;
		}
#pragma warning restore 0169

		static IntPtr id_getDefaultTimeZoneIndex;
		/// <summary>
		/// An object of exactly this type gets a normal virtual call; for a subclass, the Java
		/// method on ThresholdClass is called nonvirtually, so a managed override that calls base
		/// reaches the Java code instead of being dispatched back to itself.
		/// </summary>
		public virtual unsafe int DefaultTimeZoneIndex {
			[global::Android.Runtime.Register ("getDefaultTimeZoneIndex", "()I", "GetGetDefaultTimeZoneIndexHandler")]
			get {
				if (id_getDefaultTimeZoneIndex == IntPtr.Zero)
					id_getDefaultTimeZoneIndex = JNIEnv.GetMethodID (class_ref, "getDefaultTimeZoneIndex", "()I");
				try {
					// In the subclass branch the method ID for ThresholdClass is looked up on
					// every call rather than cached.
					if (GetType () == ThresholdType)
						return  JNIEnv.CallIntMethod (Handle, id_getDefaultTimeZoneIndex);
					else
						return  JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDefaultTimeZoneIndex", "()I"));
				} finally {
				}
			}
		}

		static Delegate cb_findIndexByTimeZoneIdSlow_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetFindIndexByTimeZoneIdSlow_Ljava_lang_String_Handler ()
		{
			if (cb_findIndexByTimeZoneIdSlow_Ljava_lang_String_ == null)
				cb_findIndexByTimeZoneIdSlow_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int>) n_FindIndexByTimeZoneIdSlow_Ljava_lang_String_);
			return cb_findIndexByTimeZoneIdSlow_Ljava_lang_String_;
		}

		/// <summary>
		/// The incoming Java string is read without taking ownership, since the reference belongs
		/// to the caller.
		/// </summary>
		static int n_FindIndexByTimeZoneIdSlow_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_timeZoneId)
		{
			global::BetterPickers.TimeZonePickers.TimeZoneData __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZoneData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string timeZoneId = JNIEnv.GetString (native_timeZoneId, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.FindIndexByTimeZoneIdSlow (timeZoneId);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_findIndexByTimeZoneIdSlow_Ljava_lang_String_;

		static Delegate cb_get_I;
#pragma warning disable 0169
		static Delegate GetGet_IHandler ()
		{
			if (cb_get_I == null)
				cb_get_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_Get_I);
			return cb_get_I;
		}

		/// <summary>
		/// Hands the managed result back to Java as a new local reference.
		/// </summary>
		static IntPtr n_Get_I (IntPtr jnienv, IntPtr native__this, int position)
		{
			global::BetterPickers.TimeZonePickers.TimeZoneData __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZoneData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Get (position));
		}
#pragma warning restore 0169

		static IntPtr id_get_I;

		static Delegate cb_getTimeZonesByOffset_I;
#pragma warning disable 0169
		static Delegate GetGetTimeZonesByOffset_IHandler ()
		{
			if (cb_getTimeZonesByOffset_I == null)
				cb_getTimeZonesByOffset_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_GetTimeZonesByOffset_I);
			return cb_getTimeZonesByOffset_I;
		}

		/// <summary>
		/// The managed list result is converted to a Java list of Integer and returned as a local
		/// reference.
		/// </summary>
		static IntPtr n_GetTimeZonesByOffset_I (IntPtr jnienv, IntPtr native__this, int offsetHr)
		{
			global::BetterPickers.TimeZonePickers.TimeZoneData __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZoneData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::Java.Lang.Integer>.ToLocalJniHandle (__this.GetTimeZonesByOffset (offsetHr));
		}
#pragma warning restore 0169

		static IntPtr id_getTimeZonesByOffset_I;

		static Delegate cb_hasTimeZonesInHrOffset_I;
#pragma warning disable 0169
		static Delegate GetHasTimeZonesInHrOffset_IHandler ()
		{
			if (cb_hasTimeZonesInHrOffset_I == null)
				cb_hasTimeZonesInHrOffset_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_HasTimeZonesInHrOffset_I);
			return cb_hasTimeZonesInHrOffset_I;
		}

		/// <summary>
		/// offsetHr is passed through unchanged, and the managed bool goes straight back to Java.
		/// </summary>
		static bool n_HasTimeZonesInHrOffset_I (IntPtr jnienv, IntPtr native__this, int offsetHr)
		{
			global::BetterPickers.TimeZonePickers.TimeZoneData __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZoneData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HasTimeZonesInHrOffset (offsetHr);
		}
#pragma warning restore 0169

		static IntPtr id_hasTimeZonesInHrOffset_I;

		static Delegate cb_setTime_J;
#pragma warning disable 0169
		static Delegate GetSetTime_JHandler ()
		{
			if (cb_setTime_J == null)
				cb_setTime_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_SetTime_J);
			return cb_setTime_J;
		}

		/// <summary>
		/// timeMillis arrives as a Java long and is forwarded as is to the managed SetTime.
		/// </summary>
		static void n_SetTime_J (IntPtr jnienv, IntPtr native__this, long timeMillis)
		{
			global::BetterPickers.TimeZonePickers.TimeZoneData __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZoneData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetTime (timeMillis);
		}
#pragma warning restore 0169

		static IntPtr id_setTime_J;

		static Delegate cb_size;
#pragma warning disable 0169
		static Delegate GetSizeHandler ()
		{
			if (cb_size == null)
				cb_size = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_Size);
			return cb_size;
		}

		/// <summary>
		/// Forwards to the managed Size, which may be overridden in a subclass.
		/// </summary>
		static int n_Size (IntPtr jnienv, IntPtr native__this)
		{
			global::BetterPickers.TimeZonePickers.TimeZoneData __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZoneData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Size ();
		}
#pragma warning restore 0169

		static IntPtr id_size;
		[global::Android.Runtime.Register ("size", "()I", "GetSizeHandler")]
		public virtual unsafe int Size ()
		{
			if (id_size == IntPtr.Zero)
				id_size = JNIEnv.GetMethodID (class_ref, "size", "()I");
			try {
				if (GetType () == ThresholdType)
					return  JNIEnv.CallIntMethod (Handle, id_size);
				else
					return  JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "size", "()I"));
			} finally {
			}
		}
	}
}
