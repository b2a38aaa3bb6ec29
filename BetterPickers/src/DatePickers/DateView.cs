/*
 * Exposes a Java date display view, which is a PickerLinearLayout, to .NET code through JNI. The
 * Date, Month and Year properties each look up a Java getter's method ID once, call it, and wrap
 * the returned ZeroTopPaddingTextView as a managed object. The remaining static members form the
 * reverse path. Each Get...Handler builds and caches a delegate over an n_ method. Each n_ method
 * turns the JNI receiver and arguments into managed objects, forwards to the matching instance
 * member, and converts any result back into a local JNI reference for the Java caller.
 */
using System;
using Java.Interop;
using System.Text;
using Android.Runtime;
using AndroidX.Fragment.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

using BetterPickers.DatePickers;

using BetterPickers.Widgets;
using Java.Util;
using Object = Java.Lang.Object;

namespace BetterPickers.DatePickers
{
    [Register("com/zennovia/betterpickers/datepicker/DateView", DoNotGenerateAcw = true)]
    public partial class DateView : PickerLinearLayout {
        internal static new IntPtr java_class_handle;   
        /// <summary>
        /// Resolves the Java class by name on first access and returns the handle cached in
        /// java_class_handle after that.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/zennovia/betterpickers/datepicker/DateView", ref java_class_handle);
            }
        }

        /// <summary>
        /// The property getters compare this with GetType() to choose between virtual and
        /// nonvirtual Java calls.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (DateView); }
        }

        /// <summary>
        /// Wraps an existing Java view; transfer says whether this wrapper takes over the passed
        /// reference.
        /// </summary>
        protected DateView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        static IntPtr id_ctor_Landroid_content_Context_;

        static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_;

        static Delegate cb_getDate;
        // Java method "getDate"
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.datepicker']/class[@name='DateView']/method[@name='getDate' and count(parameter)=0]"
        public virtual unsafe global::BetterPickers.Widgets.ZeroTopPaddingTextView Date {
            [Register ("getDate", "()Lcom/zennovia/betterpickers/widget/ZeroTopPaddingTextView;", "GetGetDateHandler")]
            get {
                // The getDate method ID is fetched on first use and cached in id_getDate for every
                // later read.
                if (id_getDate == IntPtr.Zero)
                    id_getDate = JNIEnv.GetMethodID (class_ref, "getDate", "()Lcom/zennovia/betterpickers/widget/ZeroTopPaddingTextView;");
                try {

                    // If the object is exactly DateView, a normal virtual call runs. For a managed
                    // subclass, the call is made nonvirtually on DateView's Java class, so the
                    // Java implementation runs instead of being sent back into a managed override
                    // through n_GetDate. Either way, the returned local reference is handed to the
                    // wrapper with TransferLocalRef.
                    if (GetType () == ThresholdType)
                        return Object.GetObject<global::BetterPickers.Widgets.ZeroTopPaddingTextView> (JNIEnv.CallObjectMethod  (Handle, id_getDate), JniHandleOwnership.TransferLocalRef);
                    else
                        return Object.GetObject<global::BetterPickers.Widgets.ZeroTopPaddingTextView> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDate", "()Lcom/zennovia/betterpickers/widget/ZeroTopPaddingTextView;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        static IntPtr id_getDate;
        /// <summary>
        /// Handed to the runtime when getDate is registered for a managed override; the delegate is
        /// built once and kept in cb_getDate.
        /// </summary>
        static Delegate GetGetDateHandler ()
        {
            if (cb_getDate == null)
                cb_getDate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDate);
            return cb_getDate;
        }

        /// <summary>
        /// Reads the managed Date property, which a subclass may override, and returns a new local
        /// reference to it for Java.
        /// </summary>
        static IntPtr n_GetDate (IntPtr jnienv, IntPtr native__this)
        {
            var __this = Object.GetObject<DateView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.Date);
        }

        static Delegate cb_getMonth;
#pragma warning disable 0169
        // Java method "getMonth"
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.datepicker']/class[@name='DateView']/method[@name='getMonth' and count(parameter)=0]"
        public virtual unsafe global::BetterPickers.Widgets.ZeroTopPaddingTextView Month {
            [Register ("getMonth", "()Lcom/zennovia/betterpickers/widget/ZeroTopPaddingTextView;", "GetGetMonthHandler")]
            get {
                // Follows the same pattern as Date: the getMonth ID is cached after the first
                // lookup, and the call style depends on whether the runtime type is a subclass.
                if (id_getMonth == IntPtr.Zero)
                    id_getMonth = JNIEnv.GetMethodID (class_ref, "getMonth", "()Lcom/zennovia/betterpickers/widget/ZeroTopPaddingTextView;");
                try {

                    if (GetType () == ThresholdType)
                        return Object.GetObject<global::BetterPickers.Widgets.ZeroTopPaddingTextView> (JNIEnv.CallObjectMethod  (Handle, id_getMonth), JniHandleOwnership.TransferLocalRef);
                    else
                        return Object.GetObject<global::BetterPickers.Widgets.ZeroTopPaddingTextView> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMonth", "()Lcom/zennovia/betterpickers/widget/ZeroTopPaddingTextView;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }
#pragma warning restore 0169

        static IntPtr id_getMonth;
        static Delegate GetGetMonthHandler ()
        {
            if (cb_getMonth == null)
                cb_getMonth = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMonth);
            return cb_getMonth;
        }

        /// <summary>
        /// Java getMonth calls on a managed subclass come here and return the Month property as a
        /// local reference.
        /// </summary>
        static IntPtr n_GetMonth (IntPtr jnienv, IntPtr native__this)
        {
            var __this = Object.GetObject<DateView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.Month);
        }

        static Delegate cb_getYear;
#pragma warning disable 0169
        // Java method "getYear"
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.datepicker']/class[@name='DateView']/method[@name='getYear' and count(parameter)=0]"
        public virtual unsafe global::BetterPickers.Widgets.ZeroTopPaddingTextView Year {
            [Register ("getYear", "()Lcom/zennovia/betterpickers/widget/ZeroTopPaddingTextView;", "GetGetYearHandler")]
            get {
                // getYear follows the same lookup-once, virtual-or-nonvirtual pattern as the other
                // two getters.
                if (id_getYear == IntPtr.Zero)
                    id_getYear = JNIEnv.GetMethodID (class_ref, "getYear", "()Lcom/zennovia/betterpickers/widget/ZeroTopPaddingTextView;");
                try {

                    if (GetType () == ThresholdType)
                        return Object.GetObject<global::BetterPickers.Widgets.ZeroTopPaddingTextView> (JNIEnv.CallObjectMethod  (Handle, id_getYear), JniHandleOwnership.TransferLocalRef);
                    else
                        return Object.GetObject<global::BetterPickers.Widgets.ZeroTopPaddingTextView> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getYear", "()Lcom/zennovia/betterpickers/widget/ZeroTopPaddingTextView;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }
#pragma warning restore 0169

        static IntPtr id_getYear;
        static Delegate GetGetYearHandler ()
        {
            if (cb_getYear == null)
                cb_getYear = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetYear);
            return cb_getYear;
        }

        /// <summary>
        /// Forwards Java getYear calls to the managed Year property and converts the view into a
        /// local JNI reference.
        /// </summary>
        static IntPtr n_GetYear (IntPtr jnienv, IntPtr native__this)
        {
            var __this = Object.GetObject<DateView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.Year);
        }

        static Delegate cb_getViewAt_I;

        static IntPtr id_getViewAt_I;
        /// <summary>
        /// Builds the callback for getViewAt once and reuses it on every later request.
        /// </summary>
        static Delegate GetGetViewAt_IHandler ()
        {
            if (cb_getViewAt_I == null)
                cb_getViewAt_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_GetViewAt_I);
            return cb_getViewAt_I;
        }

        /// <summary>
        /// The index passes straight from Java to GetViewAt, and the view it returns is converted
        /// into a local JNI reference for the Java caller.
        /// </summary>
        static IntPtr n_GetViewAt_I (IntPtr jnienv, IntPtr native__this, int index)
        {
            var __this = Object.GetObject<DateView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.GetViewAt (index));
        }

        static Delegate cb_setDate_Ljava_lang_String_II;

        static IntPtr id_setDate_Ljava_lang_String_II;
        static Delegate GetSetDate_Ljava_lang_String_IIHandler ()
        {
            if (cb_setDate_Ljava_lang_String_II == null)
                cb_setDate_Ljava_lang_String_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, int>) n_SetDate_Ljava_lang_String_II);
            return cb_setDate_Ljava_lang_String_II;
        }

        /// <summary>
        /// The month arrives as a Java string handle and is copied into a .NET string before
        /// SetDate is called with the day and year ints. DoNotTransfer leaves the caller's string
        /// reference untouched.
        /// </summary>
        static void n_SetDate_Ljava_lang_String_II (IntPtr jnienv, IntPtr native__this, IntPtr native_month, int dayOfMonth, int year)
        {
            var __this = Object.GetObject<DateView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var month = JNIEnv.GetString (native_month, JniHandleOwnership.DoNotTransfer);
            __this.SetDate (month, dayOfMonth, year);
        }

        static Delegate cb_setOnClick_Landroid_view_View_OnClickListener_;

        static IntPtr id_setOnClick_Landroid_view_View_OnClickListener_;
        static Delegate GetSetOnClick_Landroid_view_View_OnClickListener_Handler ()
        {
            if (cb_setOnClick_Landroid_view_View_OnClickListener_ == null)
                cb_setOnClick_Landroid_view_View_OnClickListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnClick_Landroid_view_View_OnClickListener_);
            return cb_setOnClick_Landroid_view_View_OnClickListener_;
        }

        /// <summary>
        /// The listener handle is wrapped as a View.IOnClickListener without taking ownership of
        /// it, then passed to SetOnClick.
        /// </summary>
        static void n_SetOnClick_Landroid_view_View_OnClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_mOnClickListener)
        {
            var __this = Object.GetObject<DateView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var mOnClickListener = Object.GetObject<global::Android.Views.View.IOnClickListener> (native_mOnClickListener, JniHandleOwnership.DoNotTransfer);
            __this.SetOnClick (mOnClickListener);
        }

        static Delegate cb_setTheme_I;

        static IntPtr id_setTheme_I;
        static Delegate GetSetTheme_IHandler ()
        {
            if (cb_setTheme_I == null)
                cb_setTheme_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetTheme_I);
            return cb_setTheme_I;
        }

        /// <summary>
        /// themeResId is forwarded unchanged to the managed SetTheme.
        /// </summary>
        static void n_SetTheme_I (IntPtr jnienv, IntPtr native__this, int themeResId)
        {
            var __this = Object.GetObject<DateView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetTheme (themeResId);
        }

        static Delegate cb_setUnderlinePage_Lcom_zennovia_betterpickers_widget_UnderlinePageIndicatorPicker_;
        static IntPtr id_setUnderlinePage_Lcom_zennovia_betterpickers_widget_UnderlinePageIndicatorPicker_;
        // Java method "setUnderlinePage"
        static Delegate GetSetUnderlinePage_Lcom_zennovia_betterpickers_widget_UnderlinePageIndicatorPicker_Handler ()
        {
            // Creates the delegate that lets Java's setUnderlinePage reach the managed side on the
            // first request, then returns the cached one.
            if (cb_setUnderlinePage_Lcom_zennovia_betterpickers_widget_UnderlinePageIndicatorPicker_ == null)
                cb_setUnderlinePage_Lcom_zennovia_betterpickers_widget_UnderlinePageIndicatorPicker_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetUnderlinePage_Lcom_zennovia_betterpickers_widget_UnderlinePageIndicatorPicker_);
            return cb_setUnderlinePage_Lcom_zennovia_betterpickers_widget_UnderlinePageIndicatorPicker_;
        }

        /// <summary>
        /// Wraps the indicator handle as a managed UnderlinePageIndicatorPicker without taking
        /// ownership of the reference, and hands it to SetUnderlinePage.
        /// </summary>
        static void n_SetUnderlinePage_Lcom_zennovia_betterpickers_widget_UnderlinePageIndicatorPicker_ (IntPtr jnienv, IntPtr native__this, IntPtr native_indicator)
        {
            var __this = Object.GetObject<DateView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var indicator = Object.GetObject<global::BetterPickers.Widgets.UnderlinePageIndicatorPicker> (native_indicator, JniHandleOwnership.DoNotTransfer);
            __this.SetUnderlinePage (indicator);
        }
    }
}
