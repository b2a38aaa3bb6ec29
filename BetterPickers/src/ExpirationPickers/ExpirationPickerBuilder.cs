/*
 * Binds a Java expiration-picker builder class to C# through JNI so that managed code can
 * configure it and open the dialog. Calls from C# look up Java method IDs on first use and forward
 * through JNIEnv. Calls from Java to overridable methods enter through static n_ callbacks, which
 * find the managed peer, run the managed method and hand back a local reference to the builder it
 * returns, so chained calls keep working. The class handle, method IDs and callback delegates are
 * static caches shared by every instance. The delegate overload wraps a plain C# callback in
 * ExpirationPickerDialogHandler, so callers can avoid implementing the Java interface.
 */
using System;
using Android.Runtime;

using Java.Lang;
using AndroidX.Fragment.App;

namespace BetterPickers.ExpirationPickers
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.doomonafireball.betterpickers.expirationpicker']/class[@name='ExpirationPickerBuilder']"
    [global::Android.Runtime.Register ("com/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder", DoNotGenerateAcw=true)]
    public partial class ExpirationPickerBuilder : global::Java.Lang.Object {
        /// <summary>
        /// Cached JNI class reference, filled on the first read of class_ref and reused after that.
        /// </summary>
        internal static new IntPtr java_class_handle;
        /// <summary>
        /// JNIEnv.FindClass resolves the Java class only while java_class_handle is still zero, and
        /// then writes the handle back through the ref parameter.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder", ref java_class_handle);
            }
        }

        /// <summary>
        /// Together with ThresholdType, this tells Show whether the object is exactly this binding
        /// type or a managed subclass, which decides between a virtual and a non-virtual Java call.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (ExpirationPickerBuilder); }
        }

        /// <summary>
        /// Wraps an existing Java object instead of creating one, and the transfer value says who
        /// owns the incoming reference; the runtime uses this path when Java hands back a builder
        /// that has no managed peer yet.
        /// </summary>
        protected ExpirationPickerBuilder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

        /// <summary>
        /// Cached JNI ID of the no-argument Java constructor, resolved lazily in the constructor
        /// below.
        /// </summary>
        static IntPtr id_ctor;

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.doomonafireball.betterpickers.expirationpicker']/class[@name='ExpirationPickerBuilder']/constructor[@name='ExpirationPickerBuilder' and count(parameter)=0]"
        [Register (".ctor", "()V", "")]
        public ExpirationPickerBuilder ()
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A handle is already set when this object wraps an existing Java instance, so a
            // second Java object must not be created.
            if (Handle != IntPtr.Zero)
                return;

            try {
                // For a managed subclass, the Java object is created from the subclass's own Java
                // type, so Java calls to overridden methods come back to the subclass rather than
                // to the base Java class.
                if (GetType () != typeof (ExpirationPickerBuilder)) {
                    SetHandle (
                        JNIEnv.StartCreateInstance (GetType (), "()V"),
                        JniHandleOwnership.TransferLocalRef);
                    // The two-step start/finish creation lets the managed peer be registered with
                    // its handle before the Java constructor body runs.
                    JNIEnv.FinishCreateInstance (Handle, "()V");
                    return;
                }

                // The method ID stays valid for the life of the class, so it is looked up once and
                // shared by all later constructions.
                if (id_ctor == IntPtr.Zero)
                    id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                // TransferLocalRef hands the local reference returned by JNI to SetHandle, which
                // takes ownership of it, so the caller must not delete it.
                SetHandle (
                        JNIEnv.StartCreateInstance (class_ref, id_ctor),
                        JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
            } finally {
            }
        }

        /// <summary>
        /// Convenience overload: the delegate receives the reference, year and month values that
        /// ExpirationPickerDialogHandler.OnDialogExpirationSet passes on, and a null delegate
        /// simply makes that handler do nothing.
        /// </summary>
        public ExpirationPickerBuilder AddExpirationPickerDialogHandler (ExpirationPickerDialogHandler.DialogCompleteDelegate dialogCompleteHandler)
        {
            return AddExpirationPickerDialogHandler (new ExpirationPickerDialogHandler (dialogCompleteHandler));
        }

        /// <summary>
        /// Stays null until the first call to the Get...Handler method below, which fills it once
        /// and reuses it.
        /// </summary>
        static Delegate cb_addExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_;
#pragma warning disable 0169
        /// <summary>
        /// Connector method that gives the runtime a native-callable delegate for the Java
        /// addExpirationPickerDialogHandler override; it is built lazily and cached.
        /// </summary>
        static Delegate GetAddExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_Handler ()
        {
            // JNINativeWrapper.CreateDelegate wraps n_AddExpirationPickerDialogHandler... so
            // managed exceptions are marshalled back to Java instead of escaping across the JNI
            // boundary.
            if (cb_addExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_ == null)
                cb_addExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_AddExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_);
            return cb_addExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_;
        }

        /// <summary>
        /// Entry point from Java: the arguments are the JNI environment, the Java this reference
        /// and the Java handler reference, and the IntPtr result is the Java builder returned to
        /// the caller.
        /// </summary>
        static IntPtr n_AddExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_ (IntPtr jnienv, IntPtr native__this, IntPtr native_handler)
        {
            // DoNotTransfer is used because Java still owns these argument references, and the
            // wrapper must not release them.
            global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The Java handler object is viewed through the managed interface, so either a C#
            // implementation or a Java one can be passed.
            global::BetterPickers.ExpirationPickers.ExpirationPickerDialogFragment.IExpirationPickerDialogHandler handler = global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerDialogFragment.IExpirationPickerDialogHandler> (native_handler, JniHandleOwnership.DoNotTransfer);
            // ToLocalJniHandle creates a new local reference for Java to receive; a null builder
            // result becomes IntPtr.Zero, which Java sees as null.
            IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.AddExpirationPickerDialogHandler (handler));
            return __ret;
        }
#pragma warning restore 0169

        static IntPtr id_addExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_;
        static Delegate cb_removeExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_;
#pragma warning disable 0169
        /// <summary>
        /// Same lazy connector pattern as for add, here for removing a dialog handler.
        /// </summary>
        static Delegate GetRemoveExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_Handler ()
        {
            if (cb_removeExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_ == null)
                cb_removeExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_RemoveExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_);
            return cb_removeExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_;
        }

        /// <summary>
        /// Mirrors the add callback: it looks up the peers, calls the managed remove method and
        /// returns the builder as a fresh local reference.
        /// </summary>
        static IntPtr n_RemoveExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_ (IntPtr jnienv, IntPtr native__this, IntPtr native_handler)
        {
            global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::BetterPickers.ExpirationPickers.ExpirationPickerDialogFragment.IExpirationPickerDialogHandler handler = global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerDialogFragment.IExpirationPickerDialogHandler> (native_handler, JniHandleOwnership.DoNotTransfer);
            IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.RemoveExpirationPickerDialogHandler (handler));
            return __ret;
        }
#pragma warning restore 0169

        static IntPtr id_removeExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_;
        static Delegate cb_setFragmentManager_Landroid_support_v4_app_FragmentManager_;
#pragma warning disable 0169
        /// <summary>
        /// Connector for the Java setFragmentManager override, which is built once and cached in
        /// cb_setFragmentManager_....
        /// </summary>
        static Delegate GetSetFragmentManager_Landroid_support_v4_app_FragmentManager_Handler ()
        {
            if (cb_setFragmentManager_Landroid_support_v4_app_FragmentManager_ == null)
                cb_setFragmentManager_Landroid_support_v4_app_FragmentManager_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetFragmentManager_Landroid_support_v4_app_FragmentManager_);
            return cb_setFragmentManager_Landroid_support_v4_app_FragmentManager_;
        }

        static IntPtr n_SetFragmentManager_Landroid_support_v4_app_FragmentManager_ (IntPtr jnienv, IntPtr native__this, IntPtr native_manager)
        {
            global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The manager arrives as an AndroidX FragmentManager peer, even though the Java
            // signature in the callback names the support-library type.
            global::AndroidX.Fragment.App.FragmentManager manager = global::Java.Lang.Object.GetObject<global::AndroidX.Fragment.App.FragmentManager> (native_manager, JniHandleOwnership.DoNotTransfer);
            IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetFragmentManager (manager));
            return __ret;
        }
#pragma warning restore 0169

        static IntPtr id_setFragmentManager_Landroid_support_v4_app_FragmentManager_;
        static Delegate cb_setMinYear_I;
#pragma warning disable 0169
        /// <summary>
        /// Int-parameter connector: the Func shape is environment, this, int value, returned
        /// builder.
        /// </summary>
        static Delegate GetSetMinYear_IHandler ()
        {
            if (cb_setMinYear_I == null)
                cb_setMinYear_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetMinYear_I);
            return cb_setMinYear_I;
        }

        /// <summary>
        /// The Java int arrives as the same 32-bit value; for example, year 2030 reaches SetMinYear
        /// as 2030 with no conversion.
        /// </summary>
        static IntPtr n_SetMinYear_I (IntPtr jnienv, IntPtr native__this, int year)
        {
            global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.SetMinYear (year));
        }
#pragma warning restore 0169

        static IntPtr id_setMinYear_I;
        static Delegate cb_setMonthOfYear_I;
#pragma warning disable 0169
        static Delegate GetSetMonthOfYear_IHandler ()
        {
            if (cb_setMonthOfYear_I == null)
                cb_setMonthOfYear_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetMonthOfYear_I);
            return cb_setMonthOfYear_I;
        }

        /// <summary>
        /// Month value from Java is passed to SetMonthOfYear as is; this callback applies no range
        /// check.
        /// </summary>
        static IntPtr n_SetMonthOfYear_I (IntPtr jnienv, IntPtr native__this, int monthOfYear)
        {
            global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.SetMonthOfYear (monthOfYear));
        }
#pragma warning restore 0169

        static IntPtr id_setMonthOfYear_I;
        static Delegate cb_setReference_I;
#pragma warning disable 0169
        static Delegate GetSetReference_IHandler ()
        {
            if (cb_setReference_I == null)
                cb_setReference_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetReference_I);
            return cb_setReference_I;
        }

        /// <summary>
        /// Forwards the Java reference integer unchanged to SetReference and returns the resulting
        /// builder.
        /// </summary>
        static IntPtr n_SetReference_I (IntPtr jnienv, IntPtr native__this, int reference)
        {
            global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.SetReference (reference));
        }
#pragma warning restore 0169

        static IntPtr id_setReference_I;
        static Delegate cb_setStyleResId_I;
#pragma warning disable 0169
        static Delegate GetSetStyleResId_IHandler ()
        {
            if (cb_setStyleResId_I == null)
                cb_setStyleResId_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetStyleResId_I);
            return cb_setStyleResId_I;
        }

        /// <summary>
        /// The style resource ID is passed as a raw int, so any resource lookup happens in the
        /// method it calls, not in this callback.
        /// </summary>
        static IntPtr n_SetStyleResId_I (IntPtr jnienv, IntPtr native__this, int styleResId)
        {
            global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.SetStyleResId (styleResId));
        }
#pragma warning restore 0169

        static IntPtr id_setStyleResId_I;
        static Delegate cb_setTargetFragment_Landroid_support_v4_app_Fragment_;
#pragma warning disable 0169
        static Delegate GetSetTargetFragment_Landroid_support_v4_app_Fragment_Handler ()
        {
            if (cb_setTargetFragment_Landroid_support_v4_app_Fragment_ == null)
                cb_setTargetFragment_Landroid_support_v4_app_Fragment_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetTargetFragment_Landroid_support_v4_app_Fragment_);
            return cb_setTargetFragment_Landroid_support_v4_app_Fragment_;
        }

        /// <summary>
        /// Java fragment callback that returns the builder for chaining.
        /// </summary>
        static IntPtr n_SetTargetFragment_Landroid_support_v4_app_Fragment_ (IntPtr jnienv, IntPtr native__this, IntPtr native_targetFragment)
        {
            global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // As with the manager, the Java fragment argument is wrapped as an AndroidX Fragment
            // and left owned by Java.
            global::AndroidX.Fragment.App.Fragment targetFragment = global::Java.Lang.Object.GetObject<global::AndroidX.Fragment.App.Fragment> (native_targetFragment, JniHandleOwnership.DoNotTransfer);
            IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetTargetFragment (targetFragment));
            return __ret;
        }
#pragma warning restore 0169

        static IntPtr id_setTargetFragment_Landroid_support_v4_app_Fragment_;
        static Delegate cb_setYear_I;
#pragma warning disable 0169
        static Delegate GetSetYear_IHandler ()
        {
            if (cb_setYear_I == null)
                cb_setYear_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetYear_I);
            return cb_setYear_I;
        }

        /// <summary>
        /// Same int forwarding as n_SetMinYear_I, but it calls SetYear.
        /// </summary>
        static IntPtr n_SetYear_I (IntPtr jnienv, IntPtr native__this, int year)
        {
            global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.SetYear (year));
        }
#pragma warning restore 0169

        static IntPtr id_setYear_I;
        static Delegate cb_show;
#pragma warning disable 0169
        /// <summary>
        /// Uses Action rather than Func because Java show returns void.
        /// </summary>
        static Delegate GetShowHandler ()
        {
            if (cb_show == null)
                cb_show = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Show);
            return cb_show;
        }

        /// <summary>
        /// No return value is marshalled, so Java gets no reference back from this callback.
        /// </summary>
        static void n_Show (IntPtr jnienv, IntPtr native__this)
        {
            global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder __this = global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.Show ();
        }
#pragma warning restore 0169

        /// <summary>
        /// Cached JNI ID for the Java show method, resolved on the first Show call.
        /// </summary>
        static IntPtr id_show;

        // Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers.expirationpicker']/class[@name='ExpirationPickerBuilder']/method[@name='show' and count(parameter)=0]"
        [Register ("show", "()V", "GetShowHandler")]
        public virtual unsafe void Show ()
        {
            // Resolved once and shared, since method IDs do not change for a loaded class.
            if (id_show == IntPtr.Zero)
                id_show = JNIEnv.GetMethodID (class_ref, "show", "()V");
            try {

                // The exact binding type uses a normal virtual call; a subclass calling base.Show
                // gets a non-virtual call to the Java implementation so that Java dispatch does
                // not send the call back into the managed override and recurse.
                if (GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod  (Handle, id_show);
                else
                    JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "show", "()V"));
            } finally {
            }
        }

    }
}
