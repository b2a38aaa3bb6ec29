/*
 * Wraps the Java EventRecurrenceFormatter class for managed code. The default constructor either
 * adopts an existing Java peer or creates a new Java instance through JNI. class_ref resolves the
 * Java class and caches its handle in java_class_handle, and both the constructor and the
 * threshold properties use it.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Java.Interop;
using Android.Text.Format;
using Android.Text;
using Java.Lang;
using Android.Util;
using Java.Text;

namespace BetterPickers.RecurrencePickers {
    [Android.Runtime.Register ("com/zennovia/betterpickers/recurrencepicker/EventRecurrenceFormatter", DoNotGenerateAcw=true)]
    public class EventRecurrenceFormatter : Java.Lang.Object {
		internal new static IntPtr java_class_handle;

        /// <summary>
        /// Builds a managed wrapper around a Java object that already exists; transfer tells the
        /// base class whether this wrapper takes ownership of the JNI reference.
        /// </summary>
        protected EventRecurrenceFormatter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        static IntPtr id_ctor;
        [Android.Runtime.Register (".ctor", "()V", "")]
        public EventRecurrenceFormatter() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A nonzero handle means a Java peer is already attached, so no second Java object is
            // created.
            if (Handle != IntPtr.Zero)
                return;
            try {
                // A managed subclass is instantiated through its own runtime type rather than
                // through this class's constructor ID.
                if (GetType () != typeof (EventRecurrenceFormatter)) {
                    SetHandle(JNIEnv.StartCreateInstance(GetType (), "()V"),  JniHandleOwnership.TransferLocalRef );
                    JNIEnv.FinishCreateInstance(Handle, "()V");
                    return;
                }

                // The constructor method ID is looked up once and kept in the static field for
                // every later instance.
                if (id_ctor == IntPtr.Zero)
                    id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");

                SetHandle(JNIEnv.StartCreateInstance(class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
            } finally {
            }
        }

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrenceFormatter", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (EventRecurrenceFormatter); }
		}

		static IntPtr id_getRepeatString_Landroid_content_Context_Landroid_content_res_Resources_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Z;
	}
}
