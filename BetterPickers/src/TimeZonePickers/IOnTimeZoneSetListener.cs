/*
 * Connects the Java listener interface nested in the picker view to .NET code, so that a Java call
 * reporting a chosen time zone reaches a managed listener. The interface's Register attributes
 * tell the runtime which invoker type and which static handler method serve each Java member. When
 * Java calls onTimeZoneSet, the handler's cached delegate turns the raw JNI handles into managed
 * objects and forwards the call. The invoker holds a global reference to the wrapped object's
 * runtime class until it is disposed. TimeZoneSetEventArgs carries the chosen TimeZoneInfo to
 * event-style subscribers.
 */
using System;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Object = Java.Lang.Object;
using String = System.String;

namespace BetterPickers.TimeZonePickers
{
    public partial class TimeZonePickerView
    {
        /// <summary>
        /// The third argument names the invoker type that the runtime uses to wrap a Java object
        /// implementing this interface.
        /// </summary>
        [Register("com/zennovia/betterpickers/timezonepicker/TimeZonePickerView$OnTimeZoneSetListener", "", "BetterPickers.TimeZonePickers.TimeZonePickerView/IOnTimeZoneSetListenerInvoker")]
        public interface IOnTimeZoneSetListener : IJavaObject
        {
            /// <summary>
            /// The JNI signature says the Java method takes one TimeZoneInfo and returns void; the
            /// third string names the static invoker method that supplies the native callback
            /// delegate.
            /// </summary>
            [Register("onTimeZoneSet", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;)V", "GetOnTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_Handler:BetterPickers.TimeZonePickers.TimeZonePickerView/IOnTimeZoneSetListenerInvoker, BetterPickers")]
            void OnTimeZoneSet(TimeZoneInfo p0);
        }

        /// <summary>
        /// Lets the listener callback be raised as a standard EventHandler; the value is set once
        /// in the constructor and exposed read-only through P0.
        /// </summary>
        public class TimeZoneSetEventArgs : global::System.EventArgs
        {
            TimeZoneInfo p0;

            public TimeZoneSetEventArgs(TimeZoneInfo p0)
            {
                this.p0 = p0;
            }

            public TimeZoneInfo P0
            {
                get { return p0; }
            }
        }

        [global::Android.Runtime.Register("com/zennovia/betterpickers/timezonepicker/TimeZonePickerView$OnTimeZoneSetListener", DoNotGenerateAcw = true)]
        internal partial class IOnTimeZoneSetListenerInvoker : global::Java.Lang.Object, IOnTimeZoneSetListener
        {
            /// <summary>
            /// Looked up once, when the type is first used, and shared by all instances; Validate
            /// checks every incoming handle against it.
            /// </summary>
            static IntPtr java_class_ref = global::Android.Runtime.JNIEnv.FindClass("com/zennovia/betterpickers/timezonepicker/TimeZonePickerView$OnTimeZoneSetListener");
            /// <summary>
            /// Global reference to the wrapped object's concrete runtime class, which need not be
            /// the interface class; ThresholdClass returns it.
            /// </summary>
            IntPtr class_ref;

            /// <summary>
            /// Validate runs as the base-constructor argument, so a handle of the wrong Java type
            /// throws before the base takes ownership of it.
            /// </summary>
            public IOnTimeZoneSetListenerInvoker(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(Validate(handle), transfer)
            {
                // GetObjectClass yields a local reference that is only valid during the current
                // native call; promoting it to a global reference and deleting the local one keeps
                // the class usable later without piling up local references.
                var lref = JNIEnv.GetObjectClass(Handle);
                class_ref = JNIEnv.NewGlobalRef(lref);
                JNIEnv.DeleteLocalRef(lref);
            }

            protected override IntPtr ThresholdClass
            {
                get { return class_ref; }
            }

            protected override global::System.Type ThresholdType
            {
                get { return typeof(IOnTimeZoneSetListenerInvoker); }
            }

            public static IOnTimeZoneSetListener GetObject(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
            {
                return Object.GetObject<IOnTimeZoneSetListener>(handle, transfer);
            }

            /// <summary>
            /// Throws InvalidCastException naming the handle's actual Java class when it does not
            /// implement the listener interface; otherwise returns the handle unchanged.
            /// </summary>
            static IntPtr Validate(IntPtr handle)
            {
                if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                    throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.", JNIEnv.GetClassNameFromInstance(handle), "com.zennovia.betterpickers.timezonepicker.TimeZonePickerView.OnTimeZoneSetListener"));
                return handle;
            }

            protected override void Dispose(bool disposing)
            {
                // Resetting to Zero afterwards makes a second Dispose skip DeleteGlobalRef instead
                // of freeing the same reference twice.
                if (class_ref != IntPtr.Zero)
                    JNIEnv.DeleteGlobalRef(class_ref);
                class_ref = IntPtr.Zero;
                base.Dispose(disposing);
            }

            /// <summary>
            /// Built on first request and then kept in a static field, so every instance shares one
            /// delegate that stays reachable while Java can call it.
            /// </summary>
            static Delegate cb_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_;
            IntPtr id_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_;

#pragma warning disable 0169
            static Delegate GetOnTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_Handler()
            {
                if (cb_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ == null)
                    cb_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_OnTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_);
                return cb_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_;
            }

            /// <summary>
            /// Java still owns both references, so they are borrowed with DoNotTransfer; the
            /// managed peer of this and the TimeZoneInfo are looked up, then the call goes to the
            /// managed listener.
            /// </summary>
            static void n_OnTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
            {
                IOnTimeZoneSetListener __this = Object.GetObject<IOnTimeZoneSetListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                TimeZoneInfo p0 = Object.GetObject<TimeZoneInfo>(native_p0, JniHandleOwnership.DoNotTransfer);
                __this.OnTimeZoneSet(p0);
            }
#pragma warning restore 0169
        }
    }
}
