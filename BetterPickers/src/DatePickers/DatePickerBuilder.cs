/*
 * Exposes a Java date-picker builder class to C# through JNI. Each public setter and Show forwards
 * its arguments to the same-named Java method on the wrapped object, and each setter wraps the
 * returned Java builder back into a DatePickerBuilder, so calls can be chained before Show. Java
 * class references and method IDs are looked up on first use and cached in static fields that all
 * instances share. Each virtual method also has a static n_ callback and a Get...Handler factory
 * named in its Register attribute, through which Java can call into a managed override. The
 * ThresholdType check keeps a base call from looping back through Java's virtual dispatch.
 */
using System;

using Android.Runtime;
using AndroidX.Fragment.App;
using BetterPickers.DatePickers;
using Java.Interop;

namespace BetterPickers.DatePickers {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.doomonafireball.betterpickers.datepicker']/class[@name='DatePickerBuilder']"
	[global::Android.Runtime.Register ("com/doomonafireball/betterpickers/datepicker/DatePickerBuilder", DoNotGenerateAcw=true)]
	public class DatePickerBuilder : global::Java.Lang.Object {

		/// <summary>
		/// Cache for the Java class reference. FindClass fills it through its ref argument on the
		/// first read of class_ref and reuses it afterwards, so every instance and every static
		/// callback shares it.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Every cached method ID below is looked up against this class reference, so all of them
		/// depend on this one Java class name string.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/doomonafireball/betterpickers/datepicker/DatePickerBuilder", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark the boundary between this binding and managed
		/// subclasses. The methods below compare GetType() with ThresholdType and, when they
		/// differ, call the Java implementation in ThresholdClass nonvirtually.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Returns the fixed binding type rather than GetType(), so for any subclass instance the
		/// comparison in each method is false and the nonvirtual branch runs.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (DatePickerBuilder); }
		}

		/// <summary>
		/// The runtime uses this constructor to wrap a Java object that already exists; transfer
		/// says whether this wrapper takes over the given JNI reference, and no Java constructor
		/// runs.
		/// </summary>
		protected DatePickerBuilder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Method ID of the no-argument Java constructor, fetched once and then reused by every
		/// later exact-type construction.
		/// </summary>
		static IntPtr id_ctor;

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.doomonafireball.betterpickers.datepicker']/class[@name='DatePickerBuilder']/constructor[@name='DatePickerBuilder' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public DatePickerBuilder () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means the Java object came first and the runtime is building its
			// managed peer, so the body returns instead of creating a second Java instance.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Subclass case: the instance is created from the managed type itself, so its Java
				// counterpart is the subclass's own Java class rather than the bound class. For
				// example, new MyBuilder() takes this branch, while new DatePickerBuilder() falls
				// through to the cached constructor ID.
				if (GetType () != typeof (DatePickerBuilder)) {
					// TransferLocalRef lets this wrapper take over the local reference that
					// StartCreateInstance returns.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"), 
							JniHandleOwnership.TransferLocalRef);
					// The Java constructor runs in FinishCreateInstance, after the handle is set,
					// so any callback it makes into managed code finds this wrapper already bound.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// The same two-step creation as the subclass branch, but addressed by class
				// reference and the cached constructor ID.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor), 
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Each pair below serves one Java method. The cb_ field caches the callback delegate Java
		/// uses to reach a managed override, and the id_ field caches the JNI method ID used to
		/// call the Java method; both start empty and are filled on first use.
		/// </summary>
		static Delegate cb_addDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_;
		static IntPtr id_addDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_;
		static Delegate cb_removeDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_;
		static IntPtr id_removeDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_;
		static Delegate cb_setDayOfMonth_I;
		static IntPtr id_setDayOfMonth_I;
		static Delegate cb_setFragmentManager_Landroid_support_v4_app_FragmentManager_;
		static IntPtr id_setFragmentManager_Landroid_support_v4_app_FragmentManager_;
		static Delegate cb_setMonthOfYear_I;
		static IntPtr id_setMonthOfYear_I;
		static Delegate cb_setReference_I;
		static IntPtr id_setReference_I;
		static Delegate cb_setStyleResId_I;
		static IntPtr id_setStyleResId_I;
		static Delegate cb_setTargetFragment_Landroid_support_v4_app_Fragment_;
		static IntPtr id_setTargetFragment_Landroid_support_v4_app_Fragment_;
		static Delegate cb_setYear_I;
		static IntPtr id_setYear_I;
		static Delegate cb_show;
		static IntPtr id_show;

		/// <summary>
		/// Convenience overload: wraps a plain C# callback in a DatePickerDialogHandler so it can
		/// be handed to Java as an implementation of the handler interface.
		/// </summary>
		public DatePickerBuilder AddDatePickerDialogHandler (DatePickerDialogHandler.DialogCompleteDelegate dialogCompleteHandler)
		{
			// The wrapper is a Java.Lang.Object, so it has a Java peer that the Java builder can
			// hold and call back on; the result is whatever the virtual overload returns.
			return AddDatePickerDialogHandler (new DatePickerDialogHandler (dialogCompleteHandler));
		}

		/// <summary>
		/// Factory named in the Register attribute of AddDatePickerDialogHandler; it builds the
		/// callback delegate once and returns the cached one on later calls.
		/// </summary>
		static Delegate GetAddDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_Handler ()
		{
			// JNINativeWrapper.CreateDelegate wraps n_AddDatePickerDialogHandler so managed
			// exceptions pass through the runtime's handler instead of crossing into Java
			// unhandled. The Func shape matches the native signature: JNI environment, this,
			// handler, then the returned object.
			if (cb_addDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_ == null)
				cb_addDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_AddDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_);
			return cb_addDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_;
		}

		/// <summary>
		/// Entry point Java calls for this method on a managed subclass. It turns the raw JNI
		/// pointers into managed objects, runs the virtual AddDatePickerDialogHandler so any
		/// override executes, and hands back a JNI reference.
		/// </summary>
		static IntPtr n_AddDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_ (IntPtr jnienv, IntPtr native__this, IntPtr native_handler)
		{
			// DoNotTransfer: the references passed in belong to the Java caller, so the wrappers
			// must not release them.
			global::BetterPickers.DatePickers.DatePickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::BetterPickers.DatePickers.DatePickerDialogFragment.IDatePickerDialogHandler handler = global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerDialogFragment.IDatePickerDialogHandler> (native_handler, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle creates a new local reference to the returned builder's Java
			// object, which Java receives as the method result.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.AddDatePickerDialogHandler (handler));
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers.datepicker']/class[@name='DatePickerBuilder']/method[@name='addDatePickerDialogHandler' and count(parameter)=1 and parameter[1][@type='com.doomonafireball.betterpickers.datepicker.DatePickerDialogFragment.DatePickerDialogHandler']]"
		[Register ("addDatePickerDialogHandler", "(Lcom/doomonafireball/betterpickers/datepicker/DatePickerDialogFragment$DatePickerDialogHandler;)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;", "GetAddDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_Handler")]
		public virtual unsafe global::BetterPickers.DatePickers.DatePickerBuilder AddDatePickerDialogHandler (global::BetterPickers.DatePickers.DatePickerDialogFragment.IDatePickerDialogHandler handler)
		{
			// The method ID is fetched on the first call and cached in the static field. The
			// lookup uses class_ref, so it names the bound Java class's method, not a subclass's.
			if (id_addDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_ == IntPtr.Zero)
				id_addDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_ = JNIEnv.GetMethodID (class_ref, "addDatePickerDialogHandler", "(Lcom/doomonafireball/betterpickers/datepicker/DatePickerDialogFragment$DatePickerDialogHandler;)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;");
			try {
				// A one-slot argument array on the stack, released when the method returns; the
				// JValue carries the handler's Java reference.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (handler);
				// For the exact type, a normal virtual JNI call. For a subclass, a nonvirtual call
				// on ThresholdClass, so base.AddDatePickerDialogHandler from an override runs the
				// Java code instead of Java dispatching back through n_AddDatePickerDialogHandler
				// into the override, which would recurse without end. The nonvirtual path looks up
				// its method ID on every call.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallObjectMethod  (Handle, id_addDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "addDatePickerDialogHandler", "(Lcom/doomonafireball/betterpickers/datepicker/DatePickerDialogFragment$DatePickerDialogHandler;)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Callback factory for removeDatePickerDialogHandler, cached in its cb_ field like the one
		/// for the add method.
		/// </summary>
		static Delegate GetRemoveDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_Handler ()
		{
			if (cb_removeDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_ == null)
				cb_removeDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_RemoveDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_);
			return cb_removeDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_;
		}

		/// <summary>
		/// Java-to-managed path for removal: it wraps this and the handler without taking over
		/// their references, calls the virtual RemoveDatePickerDialogHandler, and returns a fresh
		/// local reference.
		/// </summary>
		static IntPtr n_RemoveDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_ (IntPtr jnienv, IntPtr native__this, IntPtr native_handler)
		{
			global::BetterPickers.DatePickers.DatePickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::BetterPickers.DatePickers.DatePickerDialogFragment.IDatePickerDialogHandler handler = global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerDialogFragment.IDatePickerDialogHandler> (native_handler, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.RemoveDatePickerDialogHandler (handler));
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers.datepicker']/class[@name='DatePickerBuilder']/method[@name='removeDatePickerDialogHandler' and count(parameter)=1 and parameter[1][@type='com.doomonafireball.betterpickers.datepicker.DatePickerDialogFragment.DatePickerDialogHandler']]"
		[Register ("removeDatePickerDialogHandler", "(Lcom/doomonafireball/betterpickers/datepicker/DatePickerDialogFragment$DatePickerDialogHandler;)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;", "GetRemoveDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_Handler")]
		public virtual unsafe global::BetterPickers.DatePickers.DatePickerBuilder RemoveDatePickerDialogHandler (global::BetterPickers.DatePickers.DatePickerDialogFragment.IDatePickerDialogHandler handler)
		{
			// Same pattern as AddDatePickerDialogHandler. The Java result is wrapped with
			// TransferLocalRef, so the returned DatePickerBuilder takes over the local reference
			// that JNI returned.
			if (id_removeDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_ == IntPtr.Zero)
				id_removeDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_ = JNIEnv.GetMethodID (class_ref, "removeDatePickerDialogHandler", "(Lcom/doomonafireball/betterpickers/datepicker/DatePickerDialogFragment$DatePickerDialogHandler;)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (handler);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallObjectMethod  (Handle, id_removeDatePickerDialogHandler_Lcom_doomonafireball_betterpickers_datepicker_DatePickerDialogFragment_DatePickerDialogHandler_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "removeDatePickerDialogHandler", "(Lcom/doomonafireball/betterpickers/datepicker/DatePickerDialogFragment$DatePickerDialogHandler;)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// The integer callbacks use a Func whose third type is int, because a Java int crosses JNI
		/// as a plain value and needs no GetObject conversion.
		/// </summary>
		static Delegate GetSetDayOfMonth_IHandler ()
		{
			if (cb_setDayOfMonth_I == null)
				cb_setDayOfMonth_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetDayOfMonth_I);
			return cb_setDayOfMonth_I;
		}

		/// <summary>
		/// Only the receiver needs wrapping here; dayOfMonth arrives as a ready Java int.
		/// </summary>
		static IntPtr n_SetDayOfMonth_I (IntPtr jnienv, IntPtr native__this, int dayOfMonth)
		{
			global::BetterPickers.DatePickers.DatePickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the result of the virtual SetDayOfMonth as a new local reference, so a
			// subclass override of SetDayOfMonth runs here.
			return JNIEnv.ToLocalJniHandle (__this.SetDayOfMonth (dayOfMonth));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers.datepicker']/class[@name='DatePickerBuilder']/method[@name='setDayOfMonth' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setDayOfMonth", "(I)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;", "GetSetDayOfMonth_IHandler")]
		public virtual unsafe global::BetterPickers.DatePickers.DatePickerBuilder SetDayOfMonth (int dayOfMonth)
		{
			// Same lazy ID lookup and threshold branch as the handler methods. The int goes into
			// the JValue by value; for example, SetDayOfMonth(5) passes 5 unchanged to Java
			// setDayOfMonth, with no range check on the C# side.
			if (id_setDayOfMonth_I == IntPtr.Zero)
				id_setDayOfMonth_I = JNIEnv.GetMethodID (class_ref, "setDayOfMonth", "(I)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (dayOfMonth);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallObjectMethod  (Handle, id_setDayOfMonth_I, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setDayOfMonth", "(I)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Callback factory for setFragmentManager. The manager arrives from Java as a reference,
		/// so the delegate takes an IntPtr rather than an int.
		/// </summary>
		static Delegate GetSetFragmentManager_Landroid_support_v4_app_FragmentManager_Handler ()
		{
			if (cb_setFragmentManager_Landroid_support_v4_app_FragmentManager_ == null)
				cb_setFragmentManager_Landroid_support_v4_app_FragmentManager_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetFragmentManager_Landroid_support_v4_app_FragmentManager_);
			return cb_setFragmentManager_Landroid_support_v4_app_FragmentManager_;
		}

		static IntPtr n_SetFragmentManager_Landroid_support_v4_app_FragmentManager_ (IntPtr jnienv, IntPtr native__this, IntPtr native_manager)
		{
			global::BetterPickers.DatePickers.DatePickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java fragment manager is wrapped as an AndroidX FragmentManager, without taking
			// over Java's reference, before the virtual SetFragmentManager runs.
			global::AndroidX.Fragment.App.FragmentManager manager = global::Java.Lang.Object.GetObject<global::AndroidX.Fragment.App.FragmentManager> (native_manager, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetFragmentManager (manager));
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers.datepicker']/class[@name='DatePickerBuilder']/method[@name='setFragmentManager' and count(parameter)=1 and parameter[1][@type='android.support.v4.app.FragmentManager']]"
		[Register ("setFragmentManager", "(Landroid/support/v4/app/FragmentManager;)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;", "GetSetFragmentManager_Landroid_support_v4_app_FragmentManager_Handler")]
		public virtual unsafe global::BetterPickers.DatePickers.DatePickerBuilder SetFragmentManager (global::AndroidX.Fragment.App.FragmentManager manager)
		{
			// Lazy ID and threshold branch as before; the manager is passed as its Java reference
			// inside the JValue.
			if (id_setFragmentManager_Landroid_support_v4_app_FragmentManager_ == IntPtr.Zero)
				id_setFragmentManager_Landroid_support_v4_app_FragmentManager_ = JNIEnv.GetMethodID (class_ref, "setFragmentManager", "(Landroid/support/v4/app/FragmentManager;)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (manager);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallObjectMethod  (Handle, id_setFragmentManager_Landroid_support_v4_app_FragmentManager_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setFragmentManager", "(Landroid/support/v4/app/FragmentManager;)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Callback factory for setMonthOfYear, built and cached like the other int setters.
		/// </summary>
		static Delegate GetSetMonthOfYear_IHandler ()
		{
			if (cb_setMonthOfYear_I == null)
				cb_setMonthOfYear_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetMonthOfYear_I);
			return cb_setMonthOfYear_I;
		}

		/// <summary>
		/// Java-to-managed entry for setMonthOfYear; it passes monthOfYear unchanged to the virtual
		/// method.
		/// </summary>
		static IntPtr n_SetMonthOfYear_I (IntPtr jnienv, IntPtr native__this, int monthOfYear)
		{
			global::BetterPickers.DatePickers.DatePickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.SetMonthOfYear (monthOfYear));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers.datepicker']/class[@name='DatePickerBuilder']/method[@name='setMonthOfYear' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setMonthOfYear", "(I)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;", "GetSetMonthOfYear_IHandler")]
		public virtual unsafe global::BetterPickers.DatePickers.DatePickerBuilder SetMonthOfYear (int monthOfYear)
		{
			// monthOfYear is forwarded as is; whether months count from zero or one is decided by
			// the Java method, not by this wrapper.
			if (id_setMonthOfYear_I == IntPtr.Zero)
				id_setMonthOfYear_I = JNIEnv.GetMethodID (class_ref, "setMonthOfYear", "(I)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (monthOfYear);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallObjectMethod  (Handle, id_setMonthOfYear_I, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setMonthOfYear", "(I)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Callback factory for setReference, cached the same way as for the other setters.
		/// </summary>
		static Delegate GetSetReference_IHandler ()
		{
			if (cb_setReference_I == null)
				cb_setReference_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetReference_I);
			return cb_setReference_I;
		}

		/// <summary>
		/// Java-to-managed entry for setReference, returning the builder as a new local reference.
		/// </summary>
		static IntPtr n_SetReference_I (IntPtr jnienv, IntPtr native__this, int reference)
		{
			global::BetterPickers.DatePickers.DatePickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.SetReference (reference));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers.datepicker']/class[@name='DatePickerBuilder']/method[@name='setReference' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setReference", "(I)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;", "GetSetReference_IHandler")]
		public virtual unsafe global::BetterPickers.DatePickers.DatePickerBuilder SetReference (int reference)
		{
			// Forwards reference unchanged to Java setReference; nothing on the C# side stores it.
			if (id_setReference_I == IntPtr.Zero)
				id_setReference_I = JNIEnv.GetMethodID (class_ref, "setReference", "(I)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (reference);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallObjectMethod  (Handle, id_setReference_I, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setReference", "(I)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Callback factory for setStyleResId, with the same int-valued delegate shape as the other
		/// int setters.
		/// </summary>
		static Delegate GetSetStyleResId_IHandler ()
		{
			if (cb_setStyleResId_I == null)
				cb_setStyleResId_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetStyleResId_I);
			return cb_setStyleResId_I;
		}

		/// <summary>
		/// Java-to-managed entry for setStyleResId; the resource ID arrives as a plain int and is
		/// handed straight to the virtual method.
		/// </summary>
		static IntPtr n_SetStyleResId_I (IntPtr jnienv, IntPtr native__this, int styleResId)
		{
			global::BetterPickers.DatePickers.DatePickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.SetStyleResId (styleResId));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers.datepicker']/class[@name='DatePickerBuilder']/method[@name='setStyleResId' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setStyleResId", "(I)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;", "GetSetStyleResId_IHandler")]
		public virtual unsafe global::BetterPickers.DatePickers.DatePickerBuilder SetStyleResId (int styleResId)
		{
			// styleResId is passed as a plain int; nothing here checks that it names an existing
			// style resource.
			if (id_setStyleResId_I == IntPtr.Zero)
				id_setStyleResId_I = JNIEnv.GetMethodID (class_ref, "setStyleResId", "(I)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (styleResId);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallObjectMethod  (Handle, id_setStyleResId_I, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setStyleResId", "(I)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Callback factory for setTargetFragment; like setFragmentManager it takes a reference
		/// argument, hence the IntPtr.
		/// </summary>
		static Delegate GetSetTargetFragment_Landroid_support_v4_app_Fragment_Handler ()
		{
			if (cb_setTargetFragment_Landroid_support_v4_app_Fragment_ == null)
				cb_setTargetFragment_Landroid_support_v4_app_Fragment_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetTargetFragment_Landroid_support_v4_app_Fragment_);
			return cb_setTargetFragment_Landroid_support_v4_app_Fragment_;
		}

		static IntPtr n_SetTargetFragment_Landroid_support_v4_app_Fragment_ (IntPtr jnienv, IntPtr native__this, IntPtr native_targetFragment)
		{
			global::BetterPickers.DatePickers.DatePickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Wraps the Java fragment as an AndroidX Fragment without taking over Java's
			// reference, then runs the virtual SetTargetFragment.
			global::AndroidX.Fragment.App.Fragment targetFragment = global::Java.Lang.Object.GetObject<global::AndroidX.Fragment.App.Fragment> (native_targetFragment, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetTargetFragment (targetFragment));
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers.datepicker']/class[@name='DatePickerBuilder']/method[@name='setTargetFragment' and count(parameter)=1 and parameter[1][@type='android.support.v4.app.Fragment']]"
		[Register ("setTargetFragment", "(Landroid/support/v4/app/Fragment;)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;", "GetSetTargetFragment_Landroid_support_v4_app_Fragment_Handler")]
		public virtual unsafe global::BetterPickers.DatePickers.DatePickerBuilder SetTargetFragment (global::AndroidX.Fragment.App.Fragment targetFragment)
		{
			// Same lazy ID and threshold branch; the fragment goes to Java as its Java reference.
			if (id_setTargetFragment_Landroid_support_v4_app_Fragment_ == IntPtr.Zero)
				id_setTargetFragment_Landroid_support_v4_app_Fragment_ = JNIEnv.GetMethodID (class_ref, "setTargetFragment", "(Landroid/support/v4/app/Fragment;)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (targetFragment);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallObjectMethod  (Handle, id_setTargetFragment_Landroid_support_v4_app_Fragment_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTargetFragment", "(Landroid/support/v4/app/Fragment;)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static Delegate GetSetYear_IHandler ()
		{
			if (cb_setYear_I == null)
				cb_setYear_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetYear_I);
			return cb_setYear_I;
		}

		/// <summary>
		/// Java-to-managed entry for setYear, running any managed override.
		/// </summary>
		static IntPtr n_SetYear_I (IntPtr jnienv, IntPtr native__this, int year)
		{
			global::BetterPickers.DatePickers.DatePickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.SetYear (year));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers.datepicker']/class[@name='DatePickerBuilder']/method[@name='setYear' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setYear", "(I)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;", "GetSetYear_IHandler")]
		public virtual unsafe global::BetterPickers.DatePickers.DatePickerBuilder SetYear (int year)
		{
			// year is passed through unchanged; the ID lookup and the branch match the other int
			// setters.
			if (id_setYear_I == IntPtr.Zero)
				id_setYear_I = JNIEnv.GetMethodID (class_ref, "setYear", "(I)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (year);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallObjectMethod  (Handle, id_setYear_I, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setYear", "(I)Lcom/doomonafireball/betterpickers/datepicker/DatePickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Show returns nothing, so its callback is an Action over just the JNI environment and
		/// this, with no argument or result to convert.
		/// </summary>
		static Delegate GetShowHandler ()
		{
			if (cb_show == null)
				cb_show = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Show);
			return cb_show;
		}

		/// <summary>
		/// Java-to-managed entry for show: it wraps the receiver and runs the virtual Show, and
		/// there is no return value to turn into a local reference.
		/// </summary>
		static void n_Show (IntPtr jnienv, IntPtr native__this)
		{
			global::BetterPickers.DatePickers.DatePickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.DatePickers.DatePickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Show ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers.datepicker']/class[@name='DatePickerBuilder']/method[@name='show' and count(parameter)=0]"
		[Register ("show", "()V", "GetShowHandler")]
		public virtual unsafe void Show ()
		{
			// Show ends a chain of setters: it takes no arguments, so no JValue array is
			// allocated, and it returns void, so nothing is wrapped.
			if (id_show == IntPtr.Zero)
				id_show = JNIEnv.GetMethodID (class_ref, "show", "()V");
			try {
				// Same exact-type versus subclass split as the setters; a subclass's base.Show()
				// takes the nonvirtual call, so it does not re-enter n_Show.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_show);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "show", "()V"));
			} finally {
			}
		}
	}
}
