/*
 * Exposes a Java LinearLayout subclass to .NET through JNI. The class handle is resolved lazily
 * and cached in a static field. Static thunks let Java invoke the managed SetTheme and SetTime,
 * and each callback delegate is created once and kept in a static field.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace BetterPickers.HmsPickers
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.zennovia.betterpickers.hmspicker']/class[@name='HmsView']"
    [global::Android.Runtime.Register ("com/zennovia/betterpickers/hmspicker/HmsView", DoNotGenerateAcw=true)]
    public partial class HmsView : global::Android.Widget.LinearLayout {

        internal static IntPtr java_class_handle;
        /// <summary>
        /// Lazily resolves the Java class through FindClass and caches it in java_class_handle for
        /// later reads.
        /// </summary>
        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/zennovia/betterpickers/hmspicker/HmsView", ref java_class_handle);
            }
        }

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (HmsView); }
        }

        /// <summary>
        /// Wraps an existing Java view handle, with transfer deciding who owns the reference.
        /// </summary>
        protected HmsView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// Cache slots for the Context and Context-plus-AttributeSet constructor method IDs.
        /// </summary>
        static IntPtr id_ctor_Landroid_content_Context_;
        static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_;
        static Delegate cb_setTheme_I;
#pragma warning disable 0169
        /// <summary>
        /// Returns one cached delegate that routes Java setTheme(int) calls to n_SetTheme_I.
        /// </summary>
        static Delegate GetSetTheme_IHandler ()
        {
            if (cb_setTheme_I == null)
                cb_setTheme_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetTheme_I);
            return cb_setTheme_I;
        }

        /// <summary>
        /// Wraps the Java this pointer without taking ownership and passes the theme resource ID
        /// through unchanged.
        /// </summary>
        static void n_SetTheme_I (IntPtr jnienv, IntPtr native__this, int themeResId)
        {
            HmsView __this = global::Java.Lang.Object.GetObject<HmsView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetTheme (themeResId);
        }
#pragma warning restore 0169
        static IntPtr id_setTheme_I;
        static Delegate cb_setTime_IIIII;
#pragma warning disable 0169
        static Delegate GetSetTime_IIIIIHandler ()
        {
            if (cb_setTime_IIIII == null)
                cb_setTime_IIIII = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int, int, int, int>) n_SetTime_IIIII);
            return cb_setTime_IIIII;
        }

        /// <summary>
        /// Forwards the five digit values unchanged: hours ones, minutes tens and ones, then
        /// seconds tens and ones.
        /// </summary>
        static void n_SetTime_IIIII (IntPtr jnienv, IntPtr native__this, int hoursOnesDigit, int minutesTensDigit, int minutesOnesDigit, int secondsTensDigit, int secondsOnesDigit)
        {
            HmsView __this = global::Java.Lang.Object.GetObject<HmsView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetTime (hoursOnesDigit, minutesTensDigit, minutesOnesDigit, secondsTensDigit, secondsOnesDigit);
        }
#pragma warning restore 0169
        static IntPtr id_setTime_IIIII;
    }
}
