/*
 * Binds the Java LinearLayoutWithMaxWidth view as a managed LinearLayout subclass. Its Java class
 * is looked up through class_ref and reported as the threshold class and type.
 */
using System;
using Java.Interop;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace BetterPickers.RecurrencePickers {
    [Android.Runtime.Register ("com/zennovia/betterpickers/recurrencepicker/LinearLayoutWithMaxWidth", DoNotGenerateAcw=true)]
    public class LinearLayoutWithMaxWidth : Android.Widget.LinearLayout {
		internal new static IntPtr java_class_handle;

        /// <summary>
        /// Wraps an existing Java view; transfer decides whether this wrapper owns the JNI
        /// reference it receives.
        /// </summary>
        protected LinearLayoutWithMaxWidth(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I;

		/// <summary>
		/// FindClass fills java_class_handle on first use and returns the stored handle on later
		/// calls.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/LinearLayoutWithMaxWidth", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (LinearLayoutWithMaxWidth); }
		}

		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_;
		static IntPtr id_ctor_Landroid_content_Context_;
	}
}
