/*
 * Wraps a Java date-picker dialog fragment class so that .NET code can create it and receive its
 * callbacks through JNI. The Java class handle is looked up by name on first use and cached. The
 * parameterless constructor either lets the runtime build a Java peer for a .NET subclass or calls
 * the Java constructor directly. Java-to-.NET calls arrive through static n_ methods, which turn
 * raw JNI handles back into managed objects and forward to instance members; the delegate for each
 * of those methods is created once and cached. The nested handler interface and its invoker let a
 * Java object that implements the handler be used as a managed IDatePickerDialogHandler.
 */
using System;
using Java.Interop;
using Android.Runtime;
using AndroidX.Fragment.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

using BetterPickers.DatePickers;

using Java.Util;
using Object = Java.Lang.Object;

namespace BetterPickers.DatePickers
{
    [Register("com/zennovia/betterpickers/datepicker/DatePickerDialogFragment", DoNotGenerateAcw = true)]
    public partial class DatePickerDialogFragment : DialogFragment {
        internal static new IntPtr java_class_handle;   
        /// <summary>
        /// JNIEnv.FindClass with a ref argument resolves the class only while java_class_handle is
        /// still zero, and returns the cached handle after that.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/zennovia/betterpickers/datepicker/DatePickerDialogFragment", ref java_class_handle);
            }
        }
        /// <summary>
        /// ThresholdClass and ThresholdType tell the binding runtime which Java class and managed
        /// type this wrapper stands for, so that calls can choose between virtual and nonvirtual
        /// dispatch.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }
        protected override global::System.Type ThresholdType {
            get { return typeof (DatePickerDialogFragment); }
        }

        /// <summary>
        /// The runtime uses this to wrap an existing Java object; transfer decides whether the
        /// wrapper takes over the given JNI reference.
        /// </summary>
        protected DatePickerDialogFragment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        static IntPtr id_ctor;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.datepicker']/class[@name='DatePickerDialogFragment']/constructor[@name='DatePickerDialogFragment' and count(parameter)=0]"
        [Register (".ctor", "()V", "")]
        public DatePickerDialogFragment () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A nonzero Handle means a Java peer is already attached, so no second Java object is
            // created.
            if (Handle != IntPtr.Zero)
                return;

            try {
                // For a managed subclass, the Java instance is built from the subclass's own
                // registered type so that its overrides are reachable from Java; only the exact
                // type uses the cached constructor ID.
                if (GetType () != typeof (DatePickerDialogFragment)) {
                    SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V", new JValue[]{}), JniHandleOwnership.TransferLocalRef);
                    JNIEnv.FinishCreateInstance (Handle, "()V", new JValue[]{});
                    return;
                }

                // The constructor method ID is looked up once and kept in a static field for all
                // later instances.
                if (id_ctor == IntPtr.Zero)
                    id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
            } finally {
            }
        }

        static IntPtr id_newInstance_IILjava_lang_Integer_Ljava_lang_Integer_Ljava_lang_Integer_;

        // Java method "setDatePickerDialogHandlers"
        static Delegate cb_setDatePickerDialogHandlers_Ljava_util_Vector_;
        static IntPtr id_setDatePickerDialogHandlers_Ljava_util_Vector_;
        /// <summary>
        /// Java calls this entry point for setDatePickerDialogHandlers. The receiver and the Vector
        /// argument are wrapped without taking ownership of their references, then passed to the
        /// managed SetDatePickerDialogHandlers.
        /// </summary>
        static void n_SetDatePickerDialogHandlers_Ljava_util_Vector_ (IntPtr jnienv, IntPtr native__this, IntPtr native_handlers)
        {
            var __this = Object.GetObject<DatePickerDialogFragment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var handlers = Object.GetObject<Vector> (native_handlers, JniHandleOwnership.DoNotTransfer);
            __this.SetDatePickerDialogHandlers (handlers);
        }

        /// <summary>
        /// Creates the JNI-callable delegate on first use and returns the same instance afterwards;
        /// the static field keeps it reachable while Java may still call it.
        /// </summary>
        static Delegate GetSetDatePickerDialogHandlers_Ljava_util_Vector_Handler ()
        {
            if (cb_setDatePickerDialogHandlers_Ljava_util_Vector_ == null)
                cb_setDatePickerDialogHandlers_Ljava_util_Vector_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDatePickerDialogHandlers_Ljava_util_Vector_);
            return cb_setDatePickerDialogHandlers_Ljava_util_Vector_;
        }
        // Metadata.xml XPath interface reference: path="/api/package[@name='com.zennovia.betterpickers.datepicker']/class[@name='DatePickerDialogFragment.DatePickerDialogHandler']"
        [Register ("com/zennovia/betterpickers/datepicker/DatePickerDialogFragment$DatePickerDialogHandler", "", "BetterPickers.DatePickers.DatePickerDialogFragment/IDatePickerDialogHandlerInvoker")]
        public interface IDatePickerDialogHandler : IJavaObject
        {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.datepicker']/class[@name='DatePickerDialogFragment.DatePickerDialogHandler']/method[@name='onDialogDateSet' and count(parameter)=4 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
            [Register ("onDialogDateSet", "(IIII)V", "GetOnDialogDateSet_IIIIHandler:BetterPickers.DatePickers.DatePickerDialogFragment/IDatePickerDialogHandlerInvoker, BetterPickers")]
            void OnDialogDateSet (int p0, int p1, int p2, int p3);
        }

        [Register ("com/zennovia/betterpickers/datepicker/DatePickerDialogFragment$DatePickerDialogHandler", DoNotGenerateAcw = true)]
        internal partial class IDatePickerDialogHandlerInvoker : Object, IDatePickerDialogHandler {
            /// <summary>
            /// Resolved once, when the invoker type is first used, and checked against in Validate.
            /// </summary>
            static IntPtr java_class_ref = JNIEnv.FindClass ("com/zennovia/betterpickers/datepicker/DatePickerDialogFragment$DatePickerDialogHandler");
            IntPtr class_ref;

            /// <summary>
            /// Takes a per-instance global reference to the object's actual runtime class, because
            /// the object may be any Java class that implements the handler. The local reference
            /// from GetObjectClass is freed right away.
            /// </summary>
            public IDatePickerDialogHandlerInvoker (IntPtr handle, JniHandleOwnership transfer)
                : base (Validate (handle), transfer)
            {
                IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
                class_ref = JNIEnv.NewGlobalRef (local_ref);
                JNIEnv.DeleteLocalRef (local_ref);
            }

            protected override IntPtr ThresholdClass {
                get { return class_ref; }
            }

            protected override global::System.Type ThresholdType {
                get { return typeof (IDatePickerDialogHandlerInvoker); }
            }

            public static IDatePickerDialogHandler GetObject (IntPtr handle, JniHandleOwnership transfer)
            {
                return Object.GetObject<IDatePickerDialogHandler> (handle, transfer);
            }

            /// <summary>
            /// Throws InvalidCastException if the object behind the handle does not implement the
            /// Java handler interface, before the base constructor stores the handle.
            /// </summary>
            static IntPtr Validate (IntPtr handle)
            {
                if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                    throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance (handle), "com.zennovia.betterpickers.datepicker.DatePickerDialogFragment.DatePickerDialogHandler"));
                return handle;
            }

            /// <summary>
            /// Releases the global class reference taken in the constructor and sets the field to
            /// zero, so that a repeated Dispose does not delete it twice.
            /// </summary>
            protected override void Dispose (bool disposing)
            {
                if (this.class_ref != IntPtr.Zero)
                    JNIEnv.DeleteGlobalRef (this.class_ref);
                this.class_ref = IntPtr.Zero;
                base.Dispose (disposing);
            }

            static Delegate cb_onDialogDateSet_IIII;
            IntPtr id_onDialogDateSet_IIII;
            static Delegate GetOnDialogDateSet_IIIIHandler ()
            {
                if (cb_onDialogDateSet_IIII == null)
                    cb_onDialogDateSet_IIII = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int, int, int>) n_OnDialogDateSet_IIII);
                return cb_onDialogDateSet_IIII;
            }

            /// <summary>
            /// Java-side onDialogDateSet calls arrive here. The receiver is looked up as the
            /// managed handler, and p0 through p3 are passed through unchanged.
            /// </summary>
            static void n_OnDialogDateSet_IIII (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2, int p3)
            {
                IDatePickerDialogHandler __this = Object.GetObject<IDatePickerDialogHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                __this.OnDialogDateSet (p0, p1, p2, p3);
            }
        }
    }
}
