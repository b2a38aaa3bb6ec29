/*
 * Exposes a Java dialog fragment class and its nested handler interface to .NET through JNI. The
 * fragment side resolves the Java class once and caches it in a static handle. Its public
 * constructor attaches a new Java object to the managed wrapper. Static thunks let Java call the
 * managed SetHmsPickerDialogHandlers and SetTime methods. IHmsPickerDialogHandlerInvoker wraps a
 * Java object that implements the handler interface, so managed code can call onDialogHmsSet on
 * it. Method IDs and callback delegates are looked up on first use and kept in fields for later
 * calls.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Java.Util;

namespace BetterPickers.HmsPickers
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.zennovia.betterpickers.hmspicker']/class[@name='HmsPickerDialogFragment']"
    [global::Android.Runtime.Register ("com/zennovia/betterpickers/hmspicker/HmsPickerDialogFragment", DoNotGenerateAcw=true)]
    public partial class HmsPickerDialogFragment : global::AndroidX.Fragment.App.DialogFragment {
        /// <summary>
        /// Cached JNI class handle; FindClass receives it by ref, fills it on the first class_ref
        /// read and reuses it on later reads.
        /// </summary>
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/zennovia/betterpickers/hmspicker/HmsPickerDialogFragment", ref java_class_handle);
            }
        }

        /// <summary>
        /// Reports the bound Java class to the Java.Lang.Object base, paired with ThresholdType
        /// below.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (HmsPickerDialogFragment); }
        }

        /// <summary>
        /// Wraps a Java object that already exists instead of creating one; transfer says whether
        /// the wrapper takes over the given reference.
        /// </summary>
        protected HmsPickerDialogFragment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        static IntPtr id_ctor;
        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.zennovia.betterpickers.hmspicker']/class[@name='HmsPickerDialogFragment']/constructor[@name='HmsPickerDialogFragment' and count(parameter)=0]"
        [Register (".ctor", "()V", "")]
        public HmsPickerDialogFragment () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle means a Java peer is already attached, so creating a second Java
            // object is skipped.
            if (Handle != IntPtr.Zero)
                return;


            try {
                // A managed subclass gets a Java object of its own registered type, found by the
                // "()V" signature, rather than the plain bound class; the exact type takes the
                // cached-constructor path below.
                if (GetType () != typeof (HmsPickerDialogFragment)) {
                    SetHandle (
                        JNIEnv.StartCreateInstance (GetType (), "()V"),
                        JniHandleOwnership.TransferLocalRef);
                    JNIEnv.FinishCreateInstance (Handle, "()V");
                    return;
                }

                // The "<init>" method ID is looked up once and then reused by every later
                // construction of this exact type.
                if (id_ctor == IntPtr.Zero)
                    id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                // The local reference from StartCreateInstance is handed to the wrapper
                // (TransferLocalRef), and then FinishCreateInstance runs the no-argument
                // constructor on it.
                SetHandle (
                    JNIEnv.StartCreateInstance (class_ref, id_ctor),
                    JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
            } finally {
            }
        }


        /// <summary>
        /// Static cache slot for the newInstance(int, int) method ID.
        /// </summary>
        static IntPtr id_newInstance_II;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.hmspicker']/class[@name='HmsPickerDialogFragment']/method[@name='newInstance' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"

        static Delegate cb_setHmsPickerDialogHandlers_Ljava_util_Vector_;
#pragma warning disable 0169
        /// <summary>
        /// Builds the JNI callback delegate on first request and returns the same instance
        /// afterwards, so the delegate passed to native code is kept alive by this static field.
        /// </summary>
        static Delegate GetSetHmsPickerDialogHandlers_Ljava_util_Vector_Handler ()
        {
            if (cb_setHmsPickerDialogHandlers_Ljava_util_Vector_ == null)
                cb_setHmsPickerDialogHandlers_Ljava_util_Vector_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetHmsPickerDialogHandlers_Ljava_util_Vector_);
            return cb_setHmsPickerDialogHandlers_Ljava_util_Vector_;
        }

        /// <summary>
        /// Entry point when Java calls setHmsPickerDialogHandlers; both pointers are wrapped with
        /// DoNotTransfer, so the Java side keeps ownership of its references while the managed
        /// override runs.
        /// </summary>
        static void n_SetHmsPickerDialogHandlers_Ljava_util_Vector_ (IntPtr jnienv, IntPtr native__this, IntPtr native_handlers)
        {
            HmsPickerDialogFragment __this = global::Java.Lang.Object.GetObject<HmsPickerDialogFragment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Vector handlers = global::Java.Lang.Object.GetObject<global::Java.Util.Vector> (native_handlers, JniHandleOwnership.DoNotTransfer);
            __this.SetHmsPickerDialogHandlers (handlers);
        }
#pragma warning restore 0169
        static IntPtr id_setHmsPickerDialogHandlers_Ljava_util_Vector_;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.hmspicker']/class[@name='HmsPickerDialogFragment']/method[@name='setHmsPickerDialogHandlers' and count(parameter)=1 and parameter[1][@type='java.util.Vector']]"

        static Delegate cb_setTime_III;
#pragma warning disable 0169
        /// <summary>
        /// Lazily creates and caches the delegate that routes Java setTime calls to n_SetTime_III.
        /// </summary>
        static Delegate GetSetTime_IIIHandler ()
        {
            if (cb_setTime_III == null)
                cb_setTime_III = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int, int>) n_SetTime_III);
            return cb_setTime_III;
        }

        /// <summary>
        /// Passes hours, minutes and seconds to the managed SetTime in the same order Java supplied
        /// them.
        /// </summary>
        static void n_SetTime_III (IntPtr jnienv, IntPtr native__this, int hours, int minutes, int seconds)
        {
            HmsPickerDialogFragment __this = global::Java.Lang.Object.GetObject<HmsPickerDialogFragment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetTime (hours, minutes, seconds);
        }
#pragma warning restore 0169
        static IntPtr id_setTime_III;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.hmspicker']/class[@name='HmsPickerDialogFragment']/method[@name='setTime' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int']]"

/**
	 * <p>Generated interface for inner class <code><a href="/reference/com/zennovia/betterpickers/hmspicker/HmsPickerDialogFragment.HmsPickerDialogHandler.html">HmsPickerDialogFragment.HmsPickerDialogHandler</a></code>.</p>
	 */
        // Metadata.xml XPath interface reference: path="/api/package[@name='com.zennovia.betterpickers.hmspicker']/class[@name='HmsPickerDialogFragment']/interface[@name='HmsPickerDialogFragment.HmsPickerDialogHandler']"
        [Register ("com/zennovia/betterpickers/hmspicker/HmsPickerDialogFragment$HmsPickerDialogHandler", "", "BetterPickers.HmsPickers.HmsPickerDialogFragment/IHmsPickerDialogHandlerInvoker")]
        public interface IHmsPickerDialogHandler : IJavaObject, IDisposable {
            
            // Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.hmspicker']/class[@name='HmsPickerDialogFragment']/interface[@name='HmsPickerDialogFragment.HmsPickerDialogHandler']/method[@name='onDialogHmsSet' and count(parameter)=4 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
            [Register ("onDialogHmsSet", "(IIII)V", "GetOnDialogHmsSet_IIIIHandler:BetterPickers.HmsPickers.HmsPickerDialogFragment/IHmsPickerDialogHandlerInvoker, BetterPickers")]
            void OnDialogHmsSet (int p0, int p1, int p2, int p3);
        }

        /// <summary>
        /// Managed proxy for any Java object implementing the handler interface; calls on it go
        /// back into Java.
        /// </summary>
        [global::Android.Runtime.Register ("com/zennovia/betterpickers/hmspicker/HmsPickerDialogFragment$HmsPickerDialogHandler", DoNotGenerateAcw=true)]
        internal class IHmsPickerDialogHandlerInvoker : global::Java.Lang.Object, IHmsPickerDialogHandler {
            /// <summary>
            /// Interface class handle resolved once for the whole type, used by Validate for the
            /// instance check.
            /// </summary>
            static IntPtr java_class_ref = JNIEnv.FindClass ("com/zennovia/betterpickers/hmspicker/HmsPickerDialogFragment$HmsPickerDialogHandler");

            IntPtr class_ref;

            public static IHmsPickerDialogHandler GetObject (IntPtr handle, JniHandleOwnership transfer)
            {
                return global::Java.Lang.Object.GetObject<IHmsPickerDialogHandler> (handle, transfer);
            }

            /// <summary>
            /// Runs before the base constructor, so a handle whose object does not implement the
            /// interface throws InvalidCastException before any wrapper is built.
            /// </summary>
            static IntPtr Validate (IntPtr handle)
            {
                if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                    throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                                JNIEnv.GetClassNameFromInstance (handle), "com.zennovia.betterpickers.hmspicker.HmsPickerDialogFragment.HmsPickerDialogHandler"));
                return handle;
            }

            public IHmsPickerDialogHandlerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
            {
                // Takes the object's concrete class and promotes it to a global reference so it
                // stays valid beyond the current JNI call, then frees the local one.
                IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
                class_ref = JNIEnv.NewGlobalRef (local_ref);
                JNIEnv.DeleteLocalRef (local_ref);
            }

            protected override IntPtr ThresholdClass {
                get { return class_ref; }
            }

            protected override global::System.Type ThresholdType {
                get { return typeof (IHmsPickerDialogHandlerInvoker); }
            }
            
            /// <summary>
            /// Deletes the global class reference and zeroes it, so a repeated Dispose does not
            /// delete it twice.
            /// </summary>
            protected override void Dispose (bool disposing)
            {
                if (class_ref != IntPtr.Zero)
                    JNIEnv.DeleteGlobalRef (class_ref);
                class_ref = IntPtr.Zero;
                base.Dispose (disposing);
            }
            static Delegate cb_onDialogHmsSet_IIII;
#pragma warning disable 0169
            /// <summary>
            /// Creates on first request, then returns, the delegate Java uses to call a managed
            /// OnDialogHmsSet implementation.
            /// </summary>
            static Delegate GetOnDialogHmsSet_IIIIHandler ()
            {
                if (cb_onDialogHmsSet_IIII == null)
                    cb_onDialogHmsSet_IIII = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int, int, int>) n_OnDialogHmsSet_IIII);
                return cb_onDialogHmsSet_IIII;
            }

            /// <summary>
            /// Resolves the managed implementer from the Java this pointer without taking ownership
            /// and forwards all four ints unchanged.
            /// </summary>
            static void n_OnDialogHmsSet_IIII (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2, int p3)
            {
                IHmsPickerDialogHandler __this = global::Java.Lang.Object.GetObject<IHmsPickerDialogHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                __this.OnDialogHmsSet (p0, p1, p2, p3);
            }
#pragma warning restore 0169
            
            /// <summary>
            /// Per-instance cache, because class_ref is the concrete class of this particular
            /// wrapped object.
            /// </summary>
            IntPtr id_onDialogHmsSet_IIII;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.hmspicker']/class[@name='HmsPickerDialogFragment']/interface[@name='HmsPickerDialogFragment.HmsPickerDialogHandler']/method[@name='onDialogHmsSet' and count(parameter)=4 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
            public void OnDialogHmsSet (int p0, int p1, int p2, int p3)
            {
                if (id_onDialogHmsSet_IIII == IntPtr.Zero)
                    id_onDialogHmsSet_IIII = JNIEnv.GetMethodID (class_ref, "onDialogHmsSet", "(IIII)V");
                // The four ints are passed as JValue arguments in order p0 to p3, matching the
                // "(IIII)V" signature.
                JNIEnv.CallVoidMethod  (Handle, id_onDialogHmsSet_IIII, new JValue (p0), new JValue (p1), new JValue (p2), new JValue (p3));
            }
        }
    }
}
