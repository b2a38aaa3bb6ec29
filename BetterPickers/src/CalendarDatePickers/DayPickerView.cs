/*
 * Exposes a Java ListView subclass from a calendar date picker to C#, mapping its constants,
 * protected Java fields and overridable Java methods onto managed members over JNI. Each field
 * property looks up its JNI field ID on first use, caches it in a static, and then reads or writes
 * the field directly on the Java object behind Handle, so no managed copy of any field is kept.
 * Each overridable Java method comes as a pair: a managed virtual member that calls into Java, and
 * a static n_ callback that Java calls to reach a managed override. Java finds that callback
 * through a cached delegate whose getter is named in the member's Register attribute. The nested
 * ScrollStateRunnable applies the same pattern to a Java Runnable.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Runtime;

namespace BetterPickers.CalendarDatePickers
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.zennovia.betterpickers.calendardatepicker']/class[@name='DayPickerView']"
	[global::Android.Runtime.Register("com/zennovia/betterpickers/calendardatepicker/DayPickerView", DoNotGenerateAcw=true)]
	public abstract partial class DayPickerView : global::Android.Widget.ListView, global::Android.Widget.AbsListView.IOnScrollListener, global::BetterPickers.CalendarDatePickers.CalendarDatePickerDialog.IOnDateChangedListener
	{
		/// <summary>
		/// Mirrors the Java constant named in Register. A C# const is copied into each caller when
		/// it is built, so editing the value here changes only managed code and never the Java
		/// side.
		/// </summary>
		[Register ("DAYS_PER_WEEK")]
		public const int DaysPerWeek = 7;

		/// <summary>
		/// Protected mirror of the Java constant named in Register, so only subclasses see it. The
		/// same build-time copying rule as DaysPerWeek applies.
		/// </summary>
		[Register ("GOTO_SCROLL_DURATION")]
		protected const int GotoScrollDuration = 250;

		/// <summary>
		/// Public mirror of the Java constant named in Register. Its value is fixed here and is
		/// never read back from Java.
		/// </summary>
		[Register ("LIST_TOP_OFFSET")]
		public const int ListTopOffset = -1;

		/// <summary>
		/// Protected mirror of the Java constant named in Register. Editing it here leaves the Java
		/// value unchanged.
		/// </summary>
		[Register ("SCROLL_CHANGE_DELAY")]
		protected const int ScrollChangeDelay = 40;

		/// <summary>
		/// Protected mirror of the Java constant named in Register. Like the others, it is copied
		/// into callers when they are built.
		/// </summary>
		[Register ("SCROLL_HYST_WEEKS")]
		protected const int ScrollHystWeeks = 2;

		/// <summary>
		/// Cached JNI field IDs, one for each Java field wrapped below. IntPtr.Zero means the ID
		/// has not been looked up yet, and each property fills in its own ID on first access and
		/// reuses it afterwards.
		/// </summary>
		static IntPtr mAdapter_jfieldId;
		static IntPtr mContext_jfieldId;
		static IntPtr mCurrentMonthDisplayed_jfieldId;
		static IntPtr mCurrentScrollState_jfieldId;
		static IntPtr mDaysPerWeek_jfieldId;
		static IntPtr mFirstDayOfWeek_jfieldId;
		static IntPtr mFriction_jfieldId;
		static IntPtr mHandler_jfieldId;
		static IntPtr mNumWeeks_jfieldId;
		static IntPtr mPrevMonthName_jfieldId;
		static IntPtr mPreviousScrollPosition_jfieldId;
		static IntPtr mPreviousScrollState_jfieldId;
		static IntPtr mScrollStateChangedRunnable_jfieldId;
		static IntPtr mSelectedDay_jfieldId;
		static IntPtr mShowWeekNumber_jfieldId;
		static IntPtr mTempDay_jfieldId;

		/// <summary>
		/// Holds the Java class reference that class_ref obtains from JNIEnv.FindClass. Once it is
		/// set, later lookups reuse it.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Method IDs for the two Java constructors, keyed by their JNI signatures.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_;
		static IntPtr id_ctor_Landroid_content_Context_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerController_;
		/// <summary>
		/// Each Java method has two cached fields. The cb_ field holds the delegate Java calls to
		/// reach managed code, and the id_ field holds the JNI method ID used when managed code
		/// calls into Java. Both start empty and are filled on first use.
		/// </summary>
		static Delegate cb_getMostVisiblePosition;
		static IntPtr id_getMostVisiblePosition;
		static Delegate cb_goTo_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ZZZ;
		static IntPtr id_goTo_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ZZZ;
		static Delegate cb_init_Landroid_content_Context_;
		static IntPtr id_init_Landroid_content_Context_;
		static Delegate cb_onChange;
		static IntPtr id_onChange;
		static Delegate cb_onDateChanged;
		static IntPtr id_onDateChanged;
		static Delegate cb_onScroll_Landroid_widget_AbsListView_III;
		static IntPtr id_onScroll_Landroid_widget_AbsListView_III;
		static Delegate cb_onScrollStateChanged_Landroid_widget_AbsListView_I;
		static IntPtr id_onScrollStateChanged_Landroid_widget_AbsListView_I;
		static Delegate cb_performAccessibilityAction_ILandroid_os_Bundle_;
		static IntPtr id_performAccessibilityAction_ILandroid_os_Bundle_;
		static Delegate cb_postSetSelection_I;
		static IntPtr id_postSetSelection_I;
		static Delegate cb_refreshAdapter;
		static IntPtr id_refreshAdapter;
		static Delegate cb_setMonthDisplayed_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_;
		static IntPtr id_setMonthDisplayed_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_;
		static Delegate cb_setUpListView;
		static IntPtr id_setUpListView;

		/// <summary>
		/// Used when the runtime needs a managed peer for an object that already exists in Java.
		/// transfer tells the base class whether this wrapper takes over the given reference or
		/// only borrows it.
		/// </summary>
		protected DayPickerView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Each read fetches the Java field mAdapter afresh and each write stores into it, so the
		/// value always reflects the Java object's current state.
		/// </summary>
		[Register ("mAdapter")]
		protected MonthAdapter MAdapter {
			get {
				// JNI looks fields up by name plus type signature. An L...; signature names an
				// object type and must match the Java declaration exactly, or the lookup fails.
				if (mAdapter_jfieldId == IntPtr.Zero)
					mAdapter_jfieldId = JNIEnv.GetFieldID (class_ref, "mAdapter", "Lcom/zennovia/betterpickers/calendardatepicker/MonthAdapter;");
				// GetObjectField returns a JNI local reference. TransferLocalRef hands that
				// reference to GetObject, so it is released by the wrapper machinery instead of
				// piling up in the current JNI frame.
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mAdapter_jfieldId);
				return global::Java.Lang.Object.GetObject<MonthAdapter> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mAdapter_jfieldId == IntPtr.Zero)
					mAdapter_jfieldId = JNIEnv.GetFieldID (class_ref, "mAdapter", "Lcom/zennovia/betterpickers/calendardatepicker/MonthAdapter;");
				// ToLocalJniHandle makes a temporary local reference for the value. The finally
				// block deletes it after SetField, even when SetField throws. The Java field holds
				// its own reference to the object, so deleting the local one does not clear the
				// field.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mAdapter_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Same read and write pattern as MAdapter, applied to the Java mContext field.
		/// </summary>
		[Register ("mContext")]
		protected Context MContext {
			get {
				if (mContext_jfieldId == IntPtr.Zero)
					mContext_jfieldId = JNIEnv.GetFieldID (class_ref, "mContext", "Landroid/content/Context;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mContext_jfieldId);
				return global::Java.Lang.Object.GetObject<Context> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mContext_jfieldId == IntPtr.Zero)
					mContext_jfieldId = JNIEnv.GetFieldID (class_ref, "mContext", "Landroid/content/Context;");
				// The local reference is deleted in finally for the same reason as in the MAdapter
				// setter.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mContext_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		[Register ("mCurrentMonthDisplayed")]
		protected int MCurrentMonthDisplayed {
			get {
				if (mCurrentMonthDisplayed_jfieldId == IntPtr.Zero)
					mCurrentMonthDisplayed_jfieldId = JNIEnv.GetFieldID (class_ref, "mCurrentMonthDisplayed", "I");
				return JNIEnv.GetIntField (Handle, mCurrentMonthDisplayed_jfieldId);
			}
			set {
				if (mCurrentMonthDisplayed_jfieldId == IntPtr.Zero)
					mCurrentMonthDisplayed_jfieldId = JNIEnv.GetFieldID (class_ref, "mCurrentMonthDisplayed", "I");
				try {
					JNIEnv.SetField (Handle, mCurrentMonthDisplayed_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Int field read and written on the Java object. The runtime gives the int no meaning of
		/// its own.
		/// </summary>
		[Register ("mCurrentScrollState")]
		protected int MCurrentScrollState {
			get {
				if (mCurrentScrollState_jfieldId == IntPtr.Zero)
					mCurrentScrollState_jfieldId = JNIEnv.GetFieldID (class_ref, "mCurrentScrollState", "I");
				return JNIEnv.GetIntField (Handle, mCurrentScrollState_jfieldId);
			}
			set {
				if (mCurrentScrollState_jfieldId == IntPtr.Zero)
					mCurrentScrollState_jfieldId = JNIEnv.GetFieldID (class_ref, "mCurrentScrollState", "I");
				try {
					JNIEnv.SetField (Handle, mCurrentScrollState_jfieldId, value);
				} finally {
				}
			}
		}

		[Register ("mDaysPerWeek")]
		protected int MDaysPerWeek {
			get {
				if (mDaysPerWeek_jfieldId == IntPtr.Zero)
					mDaysPerWeek_jfieldId = JNIEnv.GetFieldID (class_ref, "mDaysPerWeek", "I");
				return JNIEnv.GetIntField (Handle, mDaysPerWeek_jfieldId);
			}
			set {
				if (mDaysPerWeek_jfieldId == IntPtr.Zero)
					mDaysPerWeek_jfieldId = JNIEnv.GetFieldID (class_ref, "mDaysPerWeek", "I");
				try {
					JNIEnv.SetField (Handle, mDaysPerWeek_jfieldId, value);
				} finally {
				}
			}
		}

		[Register ("mFirstDayOfWeek")]
		protected int MFirstDayOfWeek {
			get {
				if (mFirstDayOfWeek_jfieldId == IntPtr.Zero)
					mFirstDayOfWeek_jfieldId = JNIEnv.GetFieldID (class_ref, "mFirstDayOfWeek", "I");
				return JNIEnv.GetIntField (Handle, mFirstDayOfWeek_jfieldId);
			}
			set {
				if (mFirstDayOfWeek_jfieldId == IntPtr.Zero)
					mFirstDayOfWeek_jfieldId = JNIEnv.GetFieldID (class_ref, "mFirstDayOfWeek", "I");
				try {
					JNIEnv.SetField (Handle, mFirstDayOfWeek_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// F is the JNI signature for a Java float, which matches the C# float here.
		/// </summary>
		[Register ("mFriction")]
		protected float MFriction {
			get {
				if (mFriction_jfieldId == IntPtr.Zero)
					mFriction_jfieldId = JNIEnv.GetFieldID (class_ref, "mFriction", "F");
				return JNIEnv.GetFloatField (Handle, mFriction_jfieldId);
			}
			set {
				if (mFriction_jfieldId == IntPtr.Zero)
					mFriction_jfieldId = JNIEnv.GetFieldID (class_ref, "mFriction", "F");
				try {
					JNIEnv.SetField (Handle, mFriction_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Object field holding an Android Handler. It is read and written through local references
		/// just like MAdapter.
		/// </summary>
		[Register ("mHandler")]
		protected global::Android.OS.Handler MHandler {
			get {
				if (mHandler_jfieldId == IntPtr.Zero)
					mHandler_jfieldId = JNIEnv.GetFieldID (class_ref, "mHandler", "Landroid/os/Handler;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mHandler_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Android.OS.Handler> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mHandler_jfieldId == IntPtr.Zero)
					mHandler_jfieldId = JNIEnv.GetFieldID (class_ref, "mHandler", "Landroid/os/Handler;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mHandler_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		[Register ("mNumWeeks")]
		protected int MNumWeeks {
			get {
				if (mNumWeeks_jfieldId == IntPtr.Zero)
					mNumWeeks_jfieldId = JNIEnv.GetFieldID (class_ref, "mNumWeeks", "I");
				return JNIEnv.GetIntField (Handle, mNumWeeks_jfieldId);
			}
			set {
				if (mNumWeeks_jfieldId == IntPtr.Zero)
					mNumWeeks_jfieldId = JNIEnv.GetFieldID (class_ref, "mNumWeeks", "I");
				try {
					JNIEnv.SetField (Handle, mNumWeeks_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// The value is an interface type, so CharSequence.ToLocalJniHandle produces the local
		/// reference. That reference is deleted in finally like in the other object setters.
		/// </summary>
		[Register ("mPrevMonthName")]
		protected global::Java.Lang.ICharSequence MPrevMonthName {
			get {
				if (mPrevMonthName_jfieldId == IntPtr.Zero)
					mPrevMonthName_jfieldId = JNIEnv.GetFieldID (class_ref, "mPrevMonthName", "Ljava/lang/CharSequence;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mPrevMonthName_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mPrevMonthName_jfieldId == IntPtr.Zero)
					mPrevMonthName_jfieldId = JNIEnv.GetFieldID (class_ref, "mPrevMonthName", "Ljava/lang/CharSequence;");
				IntPtr native_value = CharSequence.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mPrevMonthName_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// J is the JNI signature for a Java long, which matches the 64-bit C# long, so no
		/// narrowing happens on read or write.
		/// </summary>
		[Register ("mPreviousScrollPosition")]
		protected long MPreviousScrollPosition {
			get {
				if (mPreviousScrollPosition_jfieldId == IntPtr.Zero)
					mPreviousScrollPosition_jfieldId = JNIEnv.GetFieldID (class_ref, "mPreviousScrollPosition", "J");
				return JNIEnv.GetLongField (Handle, mPreviousScrollPosition_jfieldId);
			}
			set {
				if (mPreviousScrollPosition_jfieldId == IntPtr.Zero)
					mPreviousScrollPosition_jfieldId = JNIEnv.GetFieldID (class_ref, "mPreviousScrollPosition", "J");
				try {
					JNIEnv.SetField (Handle, mPreviousScrollPosition_jfieldId, value);
				} finally {
				}
			}
		}

		[Register ("mPreviousScrollState")]
		protected int MPreviousScrollState {
			get {
				if (mPreviousScrollState_jfieldId == IntPtr.Zero)
					mPreviousScrollState_jfieldId = JNIEnv.GetFieldID (class_ref, "mPreviousScrollState", "I");
				return JNIEnv.GetIntField (Handle, mPreviousScrollState_jfieldId);
			}
			set {
				if (mPreviousScrollState_jfieldId == IntPtr.Zero)
					mPreviousScrollState_jfieldId = JNIEnv.GetFieldID (class_ref, "mPreviousScrollState", "I");
				try {
					JNIEnv.SetField (Handle, mPreviousScrollState_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// The $ in the signature marks ScrollStateRunnable as a nested Java class of
		/// DayPickerView. The signature must use this binary name, not a dotted name.
		/// </summary>
		[Register ("mScrollStateChangedRunnable")]
		protected ScrollStateRunnable MScrollStateChangedRunnable {
			get {
				if (mScrollStateChangedRunnable_jfieldId == IntPtr.Zero)
					mScrollStateChangedRunnable_jfieldId = JNIEnv.GetFieldID (class_ref, "mScrollStateChangedRunnable", "Lcom/zennovia/betterpickers/calendardatepicker/DayPickerView$ScrollStateRunnable;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mScrollStateChangedRunnable_jfieldId);
				return global::Java.Lang.Object.GetObject<ScrollStateRunnable> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mScrollStateChangedRunnable_jfieldId == IntPtr.Zero)
					mScrollStateChangedRunnable_jfieldId = JNIEnv.GetFieldID (class_ref, "mScrollStateChangedRunnable", "Lcom/zennovia/betterpickers/calendardatepicker/DayPickerView$ScrollStateRunnable;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mScrollStateChangedRunnable_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// CalendarDay is nested inside MonthAdapter, hence the $ in its type signature. MTempDay
		/// uses the same signature.
		/// </summary>
		[Register ("mSelectedDay")]
		protected MonthAdapter.CalendarDay MSelectedDay {
			get {
				if (mSelectedDay_jfieldId == IntPtr.Zero)
					mSelectedDay_jfieldId = JNIEnv.GetFieldID (class_ref, "mSelectedDay", "Lcom/zennovia/betterpickers/calendardatepicker/MonthAdapter$CalendarDay;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mSelectedDay_jfieldId);
				return global::Java.Lang.Object.GetObject<MonthAdapter.CalendarDay> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mSelectedDay_jfieldId == IntPtr.Zero)
					mSelectedDay_jfieldId = JNIEnv.GetFieldID (class_ref, "mSelectedDay", "Lcom/zennovia/betterpickers/calendardatepicker/MonthAdapter$CalendarDay;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mSelectedDay_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Z is the JNI signature for a Java boolean. GetBooleanField returns it already converted
		/// to a C# bool.
		/// </summary>
		[Register ("mShowWeekNumber")]
		protected bool MShowWeekNumber {
			get {
				if (mShowWeekNumber_jfieldId == IntPtr.Zero)
					mShowWeekNumber_jfieldId = JNIEnv.GetFieldID (class_ref, "mShowWeekNumber", "Z");
				return JNIEnv.GetBooleanField (Handle, mShowWeekNumber_jfieldId);
			}
			set {
				if (mShowWeekNumber_jfieldId == IntPtr.Zero)
					mShowWeekNumber_jfieldId = JNIEnv.GetFieldID (class_ref, "mShowWeekNumber", "Z");
				try {
					JNIEnv.SetField (Handle, mShowWeekNumber_jfieldId, value);
				} finally {
				}
			}
		}

		[Register ("mTempDay")]
		protected MonthAdapter.CalendarDay MTempDay {
			get {
				if (mTempDay_jfieldId == IntPtr.Zero)
					mTempDay_jfieldId = JNIEnv.GetFieldID (class_ref, "mTempDay", "Lcom/zennovia/betterpickers/calendardatepicker/MonthAdapter$CalendarDay;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mTempDay_jfieldId);
				return global::Java.Lang.Object.GetObject<MonthAdapter.CalendarDay> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mTempDay_jfieldId == IntPtr.Zero)
					mTempDay_jfieldId = JNIEnv.GetFieldID (class_ref, "mTempDay", "Lcom/zennovia/betterpickers/calendardatepicker/MonthAdapter$CalendarDay;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mTempDay_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// FindClass resolves the slash-separated Java class name and stores the result in
		/// java_class_handle. Later reads return that cached handle.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/zennovia/betterpickers/calendardatepicker/DayPickerView", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the method wrappers which Java class and managed
		/// type this binding stands for. The wrappers compare ThresholdType with GetType() to
		/// choose between virtual and non-virtual calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (DayPickerView); }
		}

		/// <summary>
		/// Creates the native callback delegate only once and caches it. The Register attribute on
		/// MostVisiblePosition names this method so the runtime can find the callback when a
		/// managed subclass overrides the property. JNINativeWrapper wraps the callback so a
		/// managed exception is reported to Java instead of crossing the native boundary.
		/// </summary>
		static Delegate GetGetMostVisiblePositionHandler ()
		{
			if (cb_getMostVisiblePosition == null)
				cb_getMostVisiblePosition = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMostVisiblePosition);
			return cb_getMostVisiblePosition;
		}

		/// <summary>
		/// Java calls this to reach a managed override. It resolves native__this to the existing
		/// managed peer with DoNotTransfer, because that reference belongs to the Java caller, and
		/// returns the property value as a JNI int.
		/// </summary>
		static int n_GetMostVisiblePosition (IntPtr jnienv, IntPtr native__this)
		{
			DayPickerView __this = global::Java.Lang.Object.GetObject<DayPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MostVisiblePosition;
		}

		/// <summary>
		/// Reads the Java getMostVisiblePosition result. The method ID is cached after the first
		/// call.
		/// </summary>
		public virtual int MostVisiblePosition {
			[Register ("getMostVisiblePosition", "()I", "GetGetMostVisiblePositionHandler")]
			get {
				if (id_getMostVisiblePosition == IntPtr.Zero)
					id_getMostVisiblePosition = JNIEnv.GetMethodID (class_ref, "getMostVisiblePosition", "()I");
				try {
					// When the object is exactly this type, a normal virtual call is made. For a
					// managed subclass, a virtual call would route back into the managed override,
					// so the wrapper calls this class's Java implementation non-virtually instead.
					// This is what lets an override call base without recursing forever.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_getMostVisiblePosition);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMostVisiblePosition", "()I"));
				} finally {
				}
			}
		}

		/// <summary>
		/// Caches the delegate for goTo. The ZZZ suffix is the JNI code for its three boolean
		/// parameters.
		/// </summary>
		static Delegate GetGoTo_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ZZZHandler ()
		{
			if (cb_goTo_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ZZZ == null)
				cb_goTo_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ZZZ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool, bool, bool, bool>) n_GoTo_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ZZZ);
			return cb_goTo_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ZZZ;
		}

		/// <summary>
		/// Wraps the day handle as a CalendarDay and passes animate, setSelected and forceScroll
		/// through in the order of the Java signature. The boolean result goes back to Java
		/// unchanged.
		/// </summary>
		static bool n_GoTo_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ZZZ (IntPtr jnienv, IntPtr native__this, IntPtr native_day, bool animate, bool setSelected, bool forceScroll)
		{
			DayPickerView __this = global::Java.Lang.Object.GetObject<DayPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			MonthAdapter.CalendarDay day = global::Java.Lang.Object.GetObject<MonthAdapter.CalendarDay> (native_day, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.GoTo (day, animate, setSelected, forceScroll);
			return __ret;
		}

		/// <summary>
		/// Caches the delegate Java uses for init(Context).
		/// </summary>
		static Delegate GetInit_Landroid_content_Context_Handler ()
		{
			if (cb_init_Landroid_content_Context_ == null)
				cb_init_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Init_Landroid_content_Context_);
			return cb_init_Landroid_content_Context_;
		}

		/// <summary>
		/// Used when Java calls init on an instance whose managed type provides Init. The Context
		/// handle is borrowed, not owned.
		/// </summary>
		static void n_Init_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context)
		{
			DayPickerView __this = global::Java.Lang.Object.GetObject<DayPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Context context = global::Java.Lang.Object.GetObject<Context> (native_context, JniHandleOwnership.DoNotTransfer);
			__this.Init (context);
		}

		/// <summary>
		/// Caches the delegate Java uses for onChange.
		/// </summary>
		static Delegate GetOnChangeHandler ()
		{
			if (cb_onChange == null)
				cb_onChange = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnChange);
			return cb_onChange;
		}

		/// <summary>
		/// Resolves the managed peer and runs its OnChange. The method takes no arguments and
		/// returns nothing.
		/// </summary>
		static void n_OnChange (IntPtr jnienv, IntPtr native__this)
		{
			DayPickerView __this = global::Java.Lang.Object.GetObject<DayPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnChange ();
		}

		/// <summary>
		/// Follows the same dispatch rule as MostVisiblePosition: a virtual call for this exact
		/// type, otherwise a non-virtual call to this class's Java onChange.
		/// </summary>
		[Register ("onChange", "()V", "GetOnChangeHandler")]
		public virtual void OnChange ()
		{
			if (id_onChange == IntPtr.Zero)
				id_onChange = JNIEnv.GetMethodID (class_ref, "onChange", "()V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onChange);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onChange", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Caches the delegate Java uses for onDateChanged.
		/// </summary>
		static Delegate GetOnDateChangedHandler ()
		{
			if (cb_onDateChanged == null)
				cb_onDateChanged = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnDateChanged);
			return cb_onDateChanged;
		}

		static void n_OnDateChanged (IntPtr jnienv, IntPtr native__this)
		{
			DayPickerView __this = global::Java.Lang.Object.GetObject<DayPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnDateChanged ();
		}

		/// <summary>
		/// Forwards to the Java onDateChanged with the same virtual or non-virtual choice as the
		/// other wrappers. The method ID is cached after the first call.
		/// </summary>
		[Register ("onDateChanged", "()V", "GetOnDateChangedHandler")]
		public virtual void OnDateChanged ()
		{
			if (id_onDateChanged == IntPtr.Zero)
				id_onDateChanged = JNIEnv.GetMethodID (class_ref, "onDateChanged", "()V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onDateChanged);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onDateChanged", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Caches the delegate Java uses for the scroll-listener onScroll callback.
		/// </summary>
		static Delegate GetOnScroll_Landroid_widget_AbsListView_IIIHandler ()
		{
			if (cb_onScroll_Landroid_widget_AbsListView_III == null)
				cb_onScroll_Landroid_widget_AbsListView_III = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, int, int>) n_OnScroll_Landroid_widget_AbsListView_III);
			return cb_onScroll_Landroid_widget_AbsListView_III;
		}

		/// <summary>
		/// Passes the three ints straight through with the meanings AbsListView.IOnScrollListener
		/// gives them. For example, if rows 10 to 14 of a 100-row list are on screen, Java passes
		/// 10, 5 and 100.
		/// </summary>
		static void n_OnScroll_Landroid_widget_AbsListView_III (IntPtr jnienv, IntPtr native__this, IntPtr native_view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
		{
			DayPickerView __this = global::Java.Lang.Object.GetObject<DayPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			AbsListView view = global::Java.Lang.Object.GetObject<AbsListView> (native_view, JniHandleOwnership.DoNotTransfer);
			__this.OnScroll (view, firstVisibleItem, visibleItemCount, totalItemCount);
		}

		/// <summary>
		/// Caches the delegate Java uses for onScrollStateChanged.
		/// </summary>
		static Delegate GetOnScrollStateChanged_Landroid_widget_AbsListView_IHandler ()
		{
			if (cb_onScrollStateChanged_Landroid_widget_AbsListView_I == null)
				cb_onScrollStateChanged_Landroid_widget_AbsListView_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_OnScrollStateChanged_Landroid_widget_AbsListView_I);
			return cb_onScrollStateChanged_Landroid_widget_AbsListView_I;
		}

		/// <summary>
		/// The raw int from Java is cast to the ScrollState enum. A C# enum cast does not check the
		/// value, so any int Java sends reaches OnScrollStateChanged unchanged.
		/// </summary>
		static void n_OnScrollStateChanged_Landroid_widget_AbsListView_I (IntPtr jnienv, IntPtr native__this, IntPtr native_view, int native_scrollState)
		{
			DayPickerView __this = global::Java.Lang.Object.GetObject<DayPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			AbsListView view = global::Java.Lang.Object.GetObject<AbsListView> (native_view, JniHandleOwnership.DoNotTransfer);
			ScrollState scrollState = (ScrollState) native_scrollState;
			__this.OnScrollStateChanged (view, scrollState);
		}

		/// <summary>
		/// Caches the delegate Java uses for performAccessibilityAction.
		/// </summary>
		static Delegate GetPerformAccessibilityAction_ILandroid_os_Bundle_Handler ()
		{
			if (cb_performAccessibilityAction_ILandroid_os_Bundle_ == null)
				cb_performAccessibilityAction_ILandroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr, bool>) n_PerformAccessibilityAction_ILandroid_os_Bundle_);
			return cb_performAccessibilityAction_ILandroid_os_Bundle_;
		}

		/// <summary>
		/// action is the accessibility action ID from Java, and Java may pass a null Bundle for
		/// arguments, which arrives here as null. The managed result tells Java whether the action
		/// was handled.
		/// </summary>
		static bool n_PerformAccessibilityAction_ILandroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, int action, IntPtr native_arguments)
		{
			DayPickerView __this = global::Java.Lang.Object.GetObject<DayPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Bundle arguments = global::Java.Lang.Object.GetObject<Bundle> (native_arguments, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.PerformAccessibilityAction (action, arguments);
			return __ret;
		}

		/// <summary>
		/// Caches the delegate Java uses for postSetSelection.
		/// </summary>
		static Delegate GetPostSetSelection_IHandler ()
		{
			if (cb_postSetSelection_I == null)
				cb_postSetSelection_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_PostSetSelection_I);
			return cb_postSetSelection_I;
		}

		/// <summary>
		/// Forwards the list position unchanged to the managed PostSetSelection.
		/// </summary>
		static void n_PostSetSelection_I (IntPtr jnienv, IntPtr native__this, int position)
		{
			DayPickerView __this = global::Java.Lang.Object.GetObject<DayPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PostSetSelection (position);
		}

		/// <summary>
		/// Caches the delegate Java uses for refreshAdapter.
		/// </summary>
		static Delegate GetRefreshAdapterHandler ()
		{
			if (cb_refreshAdapter == null)
				cb_refreshAdapter = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RefreshAdapter);
			return cb_refreshAdapter;
		}

		static void n_RefreshAdapter (IntPtr jnienv, IntPtr native__this)
		{
			DayPickerView __this = global::Java.Lang.Object.GetObject<DayPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RefreshAdapter ();
		}

		/// <summary>
		/// Protected, so only subclasses call it. It uses the same virtual or non-virtual choice as
		/// the other wrappers.
		/// </summary>
		[Register ("refreshAdapter", "()V", "GetRefreshAdapterHandler")]
		protected virtual void RefreshAdapter ()
		{
			if (id_refreshAdapter == IntPtr.Zero)
				id_refreshAdapter = JNIEnv.GetMethodID (class_ref, "refreshAdapter", "()V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_refreshAdapter);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "refreshAdapter", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Caches the delegate Java uses for setMonthDisplayed.
		/// </summary>
		static Delegate GetSetMonthDisplayed_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_Handler ()
		{
			if (cb_setMonthDisplayed_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ == null)
				cb_setMonthDisplayed_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetMonthDisplayed_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_);
			return cb_setMonthDisplayed_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_;
		}

		/// <summary>
		/// Wraps the date handle as a borrowed CalendarDay and passes it to SetMonthDisplayed.
		/// </summary>
		static void n_SetMonthDisplayed_Lcom_zennovia_betterpickers_calendardatepicker_MonthAdapter_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_date)
		{
			DayPickerView __this = global::Java.Lang.Object.GetObject<DayPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			MonthAdapter.CalendarDay date = global::Java.Lang.Object.GetObject<MonthAdapter.CalendarDay> (native_date, JniHandleOwnership.DoNotTransfer);
			__this.SetMonthDisplayed (date);
		}

		/// <summary>
		/// Caches the delegate Java uses for setUpListView.
		/// </summary>
		static Delegate GetSetUpListViewHandler ()
		{
			if (cb_setUpListView == null)
				cb_setUpListView = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SetUpListView);
			return cb_setUpListView;
		}

		static void n_SetUpListView (IntPtr jnienv, IntPtr native__this)
		{
			DayPickerView __this = global::Java.Lang.Object.GetObject<DayPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetUpListView ();
		}

		/// <summary>
		/// Protected setup hook. It calls the Java setUpListView directly for this exact type and
		/// non-virtually for subclasses.
		/// </summary>
		[Register ("setUpListView", "()V", "GetSetUpListViewHandler")]
		protected virtual void SetUpListView ()
		{
			if (id_setUpListView == IntPtr.Zero)
				id_setUpListView = JNIEnv.GetMethodID (class_ref, "setUpListView", "()V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setUpListView);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setUpListView", "()V"));
			} finally {
			}
		}

		[global::Android.Runtime.Register("com/zennovia/betterpickers/calendardatepicker/DayPickerView$ScrollStateRunnable", DoNotGenerateAcw=true)]
		protected internal partial class ScrollStateRunnable : Java.Lang.Object, global::Java.Lang.IRunnable
		{
			/// <summary>
			/// The nested class keeps its own class handle and ID caches, separate from the outer
			/// class, because JNI method IDs are looked up per class.
			/// </summary>
			internal static IntPtr java_class_handle;
			static IntPtr id_ctor_Lcom_zennovia_betterpickers_calendardatepicker_DayPickerView_;
			static Delegate cb_doScrollStateChange_Landroid_widget_AbsListView_I;
			static IntPtr id_doScrollStateChange_Landroid_widget_AbsListView_I;
			static Delegate cb_run;
			static IntPtr id_run;

			/// <summary>
			/// Wraps an existing Java ScrollStateRunnable. transfer decides who owns the passed
			/// reference.
			/// </summary>
			protected ScrollStateRunnable (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Resolves the nested class by its binary name with $ and caches the handle in this
			/// class's own java_class_handle.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/calendardatepicker/DayPickerView$ScrollStateRunnable", ref java_class_handle);
				}
			}

			/// <summary>
			/// Gives the Run wrapper the class and type it compares against when choosing virtual
			/// or non-virtual dispatch.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (ScrollStateRunnable); }
			}

			/// <summary>
			/// Caches the delegate Java uses for doScrollStateChange.
			/// </summary>
			static Delegate GetDoScrollStateChange_Landroid_widget_AbsListView_IHandler ()
			{
				if (cb_doScrollStateChange_Landroid_widget_AbsListView_I == null)
					cb_doScrollStateChange_Landroid_widget_AbsListView_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_DoScrollStateChange_Landroid_widget_AbsListView_I);
				return cb_doScrollStateChange_Landroid_widget_AbsListView_I;
			}

			/// <summary>
			/// Forwards the view and the scroll state as a raw int. Unlike in OnScrollStateChanged,
			/// this int is not cast to ScrollState.
			/// </summary>
			static void n_DoScrollStateChange_Landroid_widget_AbsListView_I (IntPtr jnienv, IntPtr native__this, IntPtr native_view, int scrollState)
			{
				ScrollStateRunnable __this = global::Java.Lang.Object.GetObject<ScrollStateRunnable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				AbsListView view = global::Java.Lang.Object.GetObject<AbsListView> (native_view, JniHandleOwnership.DoNotTransfer);
				__this.DoScrollStateChange (view, scrollState);
			}

			/// <summary>
			/// Caches the delegate Java uses for run, so a managed subclass can override Run.
			/// </summary>
			static Delegate GetRunHandler ()
			{
				if (cb_run == null)
					cb_run = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Run);
				return cb_run;
			}

			/// <summary>
			/// Resolves the managed peer with a borrowed reference and runs its Run.
			/// </summary>
			static void n_Run (IntPtr jnienv, IntPtr native__this)
			{
				ScrollStateRunnable __this = global::Java.Lang.Object.GetObject<ScrollStateRunnable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.Run ();
			}

			/// <summary>
			/// Implements Java.Lang.IRunnable, so an instance can be passed wherever Java expects a
			/// Runnable. It runs the Java run body.
			/// </summary>
			[Register ("run", "()V", "GetRunHandler")]
			public virtual void Run ()
			{
				if (id_run == IntPtr.Zero)
					id_run = JNIEnv.GetMethodID (class_ref, "run", "()V");
				try {
					// Uses a virtual call for this exact type. For a managed subclass it calls the
					// Java run non-virtually, so a base call from an override does not re-enter
					// that override.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_run);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "run", "()V"));
				} finally {
				}
			}

		}
	}
}
