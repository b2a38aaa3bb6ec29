/*
 * Lets C# code work with a Java time zone entry object through JNI: it reads and writes the
 * object's fields, calls its methods, and lets Java call back into managed overrides. Field
 * accessors and NowOffsetMillis look up a JNI ID the first time they are used, keep it in a static
 * IntPtr and reuse it after that. All of these lookups go through class_ref, the shared Java class
 * handle. Instance members act on the object behind Handle, while static members act on fields of
 * the Java class that all instances share. Each n_ method is a callback that Java invokes; its
 * Get...Handler builds and caches a delegate for it, and the callback turns the Java references
 * into managed objects before forwarding to the matching managed member.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;

namespace BetterPickers.TimeZonePickers {
	[Register ("com/zennovia/betterpickers/timezonepicker/TimeZoneInfo", DoNotGenerateAcw=true)]
	public partial class TimeZoneInfo : Java.Lang.Object, Java.Lang.IComparable {

		/// <summary>
		/// Cached static field ID; IntPtr.Zero means it has not been resolved yet, so whichever of
		/// get or set runs first performs the lookup.
		/// </summary>
		static IntPtr NUM_OF_TRANSITIONS_jfieldId;

		/// <summary>
		/// Backed by a static Java int, so a value set here is visible through every instance, not
		/// just one object.
		/// </summary>
		[Register ("NUM_OF_TRANSITIONS")]
		public static int NumOfTransitions {
			get {
				if (NUM_OF_TRANSITIONS_jfieldId == IntPtr.Zero)
					NUM_OF_TRANSITIONS_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NUM_OF_TRANSITIONS", "I");
				// Reads through class_ref rather than Handle because the field belongs to the
				// class, not to an object.
				return JNIEnv.GetStaticIntField (class_ref, NUM_OF_TRANSITIONS_jfieldId);
			} 
			set {
				if (NUM_OF_TRANSITIONS_jfieldId == IntPtr.Zero)
					NUM_OF_TRANSITIONS_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NUM_OF_TRANSITIONS", "I");
				try {
					JNIEnv.SetStaticField (class_ref, NUM_OF_TRANSITIONS_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// A field ID is per class, so one cached ID serves every object, while the value itself is
		/// read from each object's Handle.
		/// </summary>
		static IntPtr groupId_jfieldId;

		[Register ("groupId")]
		public int GroupId {
			get {
				// The "I" descriptor must match the Java field's declared type for the lookup to
				// succeed.
				if (groupId_jfieldId == IntPtr.Zero)
					groupId_jfieldId = JNIEnv.GetFieldID (class_ref, "groupId", "I");
				return JNIEnv.GetIntField (Handle, groupId_jfieldId);
			} 
			set {
				if (groupId_jfieldId == IntPtr.Zero)
					groupId_jfieldId = JNIEnv.GetFieldID (class_ref, "groupId", "I");
				try {
					JNIEnv.SetField (Handle, groupId_jfieldId, value);
				} finally {
				}
			}
		}

		static IntPtr is24HourFormat_jfieldId;

		/// <summary>
		/// Static Java boolean, descriptor "Z"; like NumOfTransitions it is shared by the whole
		/// class.
		/// </summary>
		[Register ("is24HourFormat")]
		public static bool Is24HourFormat {
			get {
				if (is24HourFormat_jfieldId == IntPtr.Zero)
					is24HourFormat_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "is24HourFormat", "Z");
				return JNIEnv.GetStaticBooleanField (class_ref, is24HourFormat_jfieldId);
			} 
			set {
				if (is24HourFormat_jfieldId == IntPtr.Zero)
					is24HourFormat_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "is24HourFormat", "Z");
				try {
					JNIEnv.SetStaticField (class_ref, is24HourFormat_jfieldId, value);
				} finally {
				}
			}
		}

		static IntPtr mCountry_jfieldId;

		[Register ("mCountry")]
		public string MCountry {
			get {
				if (mCountry_jfieldId == IntPtr.Zero)
					mCountry_jfieldId = JNIEnv.GetFieldID (class_ref, "mCountry", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mCountry_jfieldId);
				// TransferLocalRef lets GetString release the local reference after building the
				// .NET string, so repeated reads do not pile up local references.
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			} 
			set {
				if (mCountry_jfieldId == IntPtr.Zero)
					mCountry_jfieldId = JNIEnv.GetFieldID (class_ref, "mCountry", "Ljava/lang/String;");
				// NewString creates a local Java string reference; the finally deletes that
				// reference after SetField stores the string, whether or not SetField throws.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, mCountry_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		static IntPtr mDisplayName_jfieldId;

		[Register ("mDisplayName")]
		public string MDisplayName {
			get {
				if (mDisplayName_jfieldId == IntPtr.Zero)
					mDisplayName_jfieldId = JNIEnv.GetFieldID (class_ref, "mDisplayName", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mDisplayName_jfieldId);
				// Same string conversion and local-reference release as MCountry.
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			} 
			set {
				if (mDisplayName_jfieldId == IntPtr.Zero)
					mDisplayName_jfieldId = JNIEnv.GetFieldID (class_ref, "mDisplayName", "Ljava/lang/String;");
				// Same local-reference handling as the MCountry setter.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, mDisplayName_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		static IntPtr mTransitions_jfieldId;

		/// <summary>
		/// The "[I" descriptor is a Java int array; the getter exposes the array the field refers
		/// to as a JavaArray&lt;int&gt; list.
		/// </summary>
		[Register ("mTransitions")]
		public System.Collections.Generic.IList<int> MTransitions {
			get {
				if (mTransitions_jfieldId == IntPtr.Zero)
					mTransitions_jfieldId = JNIEnv.GetFieldID (class_ref, "mTransitions", "[I");
				// TransferLocalRef hands the local reference returned by GetObjectField to the
				// JavaArray wrapper, which then owns it.
				return JavaArray<int>.FromJniHandle (JNIEnv.GetObjectField (Handle, mTransitions_jfieldId), JniHandleOwnership.TransferLocalRef);
			} 
			set {
				if (mTransitions_jfieldId == IntPtr.Zero)
					mTransitions_jfieldId = JNIEnv.GetFieldID (class_ref, "mTransitions", "[I");
				// ToLocalJniHandle builds a Java int array from the list as a local reference,
				// which the finally frees once the field holds the array.
				IntPtr native_value = JavaArray<int>.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mTransitions_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		static IntPtr mTzId_jfieldId;

		[Register ("mTzId")]
		public string MTzId {
			get {
				if (mTzId_jfieldId == IntPtr.Zero)
					mTzId_jfieldId = JNIEnv.GetFieldID (class_ref, "mTzId", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mTzId_jfieldId);
				// Same conversion and release pattern as the other string fields.
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			} 
			set {
				if (mTzId_jfieldId == IntPtr.Zero)
					mTzId_jfieldId = JNIEnv.GetFieldID (class_ref, "mTzId", "Ljava/lang/String;");
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, mTzId_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		static IntPtr time_jfieldId;

		/// <summary>
		/// Static Java long, descriptor "J", shared by every instance.
		/// </summary>
		[Register ("time")]
		public static long Time {
			get {
				if (time_jfieldId == IntPtr.Zero)
					time_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "time", "J");
				return JNIEnv.GetStaticLongField (class_ref, time_jfieldId);
			} 
			set {
				if (time_jfieldId == IntPtr.Zero)
					time_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "time", "J");
				try {
					JNIEnv.SetStaticField (class_ref, time_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// FindClass resolves the Java class and stores it in java_class_handle through the ref
		/// parameter, so later calls return that stored handle.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/zennovia/betterpickers/timezonepicker/TimeZoneInfo", ref java_class_handle);
			}
		}

		/// <summary>
		/// NowOffsetMillis uses this with ThresholdType to choose between a virtual and a
		/// non-virtual Java call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (TimeZoneInfo); }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer says whether this wrapper takes over the given
		/// reference or leaves it with the caller.
		/// </summary>
		protected TimeZoneInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Zero until class_ref first runs FindClass.
		/// </summary>
		internal static IntPtr java_class_handle;

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.zennovia.betterpickers.timezonepicker']/class[@name='TimeZoneInfo']/constructor[@name='TimeZoneInfo' and count(parameter)=2 and parameter[1][@type='java.util.TimeZone'] and parameter[2][@type='java.lang.String']]"
		static IntPtr id_ctor_Ljava_util_TimeZone_Ljava_lang_String_;

		/// <summary>
		/// Routes Java comparisons to the typed CompareTo; the cast throws InvalidCastException
		/// when obj is another Java type, and a null obj passes through as null.
		/// </summary>
		int Java.Lang.IComparable.CompareTo (Java.Lang.Object obj) {
			return CompareTo ((TimeZoneInfo) obj);
		}

		/// <summary>
		/// cb_ holds the callback delegate once built; id_ holds the Java method ID once looked up.
		/// </summary>
		static Delegate cb_getNowOffsetMillis;
		static IntPtr id_getNowOffsetMillis;

		/// <summary>
		/// Java calls this when getNowOffsetMillis runs on an object whose managed type overrides
		/// NowOffsetMillis; DoNotTransfer leaves the reference with the Java caller.
		/// </summary>
		static int n_GetNowOffsetMillis (IntPtr jnienv, IntPtr native__this)
		{
			var __this = GetObject<TimeZoneInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NowOffsetMillis;
		}

		/// <summary>
		/// Builds the delegate once and reuses it; CreateDelegate wraps the callback so a managed
		/// exception is passed back to Java instead of escaping across JNI.
		/// </summary>
		static Delegate GetGetNowOffsetMillisHandler ()
		{
			if (cb_getNowOffsetMillis == null)
				cb_getNowOffsetMillis = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, Int32>) n_GetNowOffsetMillis);
			return cb_getNowOffsetMillis;
		}

		/// <summary>
		/// The Register attribute ties the getter to the Java method signature and names the
		/// handler getter used to connect Java overrides.
		/// </summary>
		public virtual int NowOffsetMillis {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.timezonepicker']/class[@name='TimeZoneInfo']/method[@name='getNowOffsetMillis' and count(parameter)=0]"
			[Register ("getNowOffsetMillis", "()I", "GetGetNowOffsetMillisHandler")]
			get {
				if (id_getNowOffsetMillis == IntPtr.Zero)
					id_getNowOffsetMillis = JNIEnv.GetMethodID (class_ref, "getNowOffsetMillis", "()I");
				try {

					// An exact TimeZoneInfo uses a normal virtual call. For a managed subclass, a
					// virtual Java call would dispatch back to the managed override, which could
					// call this getter again. The non-virtual call runs the Java implementation
					// directly, and its method ID is looked up on every such call rather than
					// cached.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getNowOffsetMillis);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getNowOffsetMillis", "()I"));
				} finally {
				}
			}
		}

		static Delegate cb_compareTo_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_;
		static IntPtr id_compareTo_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_;

		/// <summary>
		/// Forwards Java's compareTo(TimeZoneInfo) to CompareTo; both references stay owned by the
		/// Java caller, and the int result is returned unchanged.
		/// </summary>
		static int n_CompareTo_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ (IntPtr jnienv, IntPtr native__this, IntPtr native_other)
		{
			var __this = GetObject<TimeZoneInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var other = GetObject<global::BetterPickers.TimeZonePickers.TimeZoneInfo> (native_other, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.CompareTo (other);
			return __ret;
		}

		static Delegate GetCompareTo_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_Handler ()
		{
			if (cb_compareTo_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ == null)
				cb_compareTo_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, Int32>) n_CompareTo_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_);
			return cb_compareTo_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_;
		}

		static Delegate cb_getGmtDisplayName_Landroid_content_Context_;
		static IntPtr id_getGmtDisplayName_Landroid_content_Context_;

		static IntPtr n_GetGmtDisplayName_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context)
		{
			var __this = GetObject<TimeZoneInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var context = GetObject<Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			// Turns the formatted result into a local Java CharSequence reference that Java
			// receives as the method's return value.
			IntPtr __ret = CharSequence.ToLocalJniHandle (__this.GetGmtDisplayNameFormatted (context));
			return __ret;
		}

		/// <summary>
		/// String form of GetGmtDisplayNameFormatted: null when the formatted value is null,
		/// otherwise its ToString text.
		/// </summary>
		public string GetGmtDisplayName (Android.Content.Context context)
		{
			Java.Lang.ICharSequence formatted = GetGmtDisplayNameFormatted (context);
			return formatted == null ? null : formatted.ToString ();
		}

		static Delegate GetGetGmtDisplayName_Landroid_content_Context_Handler ()
		{
			if (cb_getGmtDisplayName_Landroid_content_Context_ == null)
				cb_getGmtDisplayName_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetGmtDisplayName_Landroid_content_Context_);
			return cb_getGmtDisplayName_Landroid_content_Context_;
		}

		static Delegate cb_getLocalHr_J;
		static IntPtr id_getLocalHr_J;

		/// <summary>
		/// The Java long crosses JNI as a C# long without conversion, and GetLocalHr's int result
		/// goes straight back.
		/// </summary>
		static int n_GetLocalHr_J (IntPtr jnienv, IntPtr native__this, long referenceTime)
		{
			var __this = GetObject<TimeZoneInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.GetLocalHr (referenceTime);
		}

		static Delegate GetGetLocalHr_JHandler ()
		{
			if (cb_getLocalHr_J == null)
				cb_getLocalHr_J = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long, Int32>) n_GetLocalHr_J);
			return cb_getLocalHr_J;
		}

		static Delegate cb_getLocalTime_J;
		static IntPtr id_getLocalTime_J;

		static IntPtr n_GetLocalTime_J (IntPtr jnienv, IntPtr native__this, long referenceTime)
		{
			var __this = GetObject<TimeZoneInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString creates a new local Java string, and Java takes it as the method's result.
			return JNIEnv.NewString (__this.GetLocalTime (referenceTime));
		}

		static Delegate GetGetLocalTime_JHandler ()
		{
			if (cb_getLocalTime_J == null)
				cb_getLocalTime_J = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long, IntPtr>) n_GetLocalTime_J);
			return cb_getLocalTime_J;
		}

		static Delegate cb_hasSameRules_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_;
		static IntPtr id_hasSameRules_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_;

		/// <summary>
		/// Forwards to HasSameRules with the other wrapped instance; the C# bool is returned as the
		/// Java boolean result.
		/// </summary>
		static bool n_HasSameRules_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ (IntPtr jnienv, IntPtr native__this, IntPtr native_tzi)
		{
			var __this = GetObject<TimeZoneInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var tzi = GetObject<global::BetterPickers.TimeZonePickers.TimeZoneInfo> (native_tzi, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.HasSameRules (tzi);
			return __ret;
		}

		static Delegate GetHasSameRules_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_Handler ()
		{
			if (cb_hasSameRules_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ == null)
				cb_hasSameRules_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_HasSameRules_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_);
			return cb_hasSameRules_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_;
		}

		static Delegate cb_getItem_I;
		static IntPtr id_getItem_I;

		/// <summary>
		/// Passes position through to GetItem and converts the returned managed object into a local
		/// JNI handle for Java.
		/// </summary>
		static IntPtr n_GetItem_I (IntPtr jnienv, IntPtr native__this, int position)
		{
			var __this = GetObject<TimeZoneInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GetItem (position));
		}

		/// <summary>
		/// Same build-once delegate caching as the other handler getters.
		/// </summary>
		static Delegate GetGetItem_IHandler ()
		{
			if (cb_getItem_I == null)
				cb_getItem_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, Int32, IntPtr>) n_GetItem_I);
			return cb_getItem_I;
		}

	}
}
