/*
 * Adapts a managed EventHandler to the Java listener interface: the constructor creates a Java
 * peer object, and each onTimeZoneSet from Java raises Handler with the stored sender and a new
 * TimeZoneSetEventArgs.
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
        [Register("mono/com/zennovia/betterpickers/timezonepicker/TimeZonePickerView_OnTimeZoneSetListenerImplementor")]
        internal sealed class IOnTimeZoneSetListenerImplementor : Object, IOnTimeZoneSetListener
        {
            object sender;

            public EventHandler<TimeZoneSetEventArgs> Handler;

            /// <summary>
            /// StartCreateInstance runs the Java no-argument constructor "()V";
            /// FinishCreateInstance must follow once Handle is set to complete construction.
            /// </summary>
            public IOnTimeZoneSetListenerImplementor(object sender)
                : base(JNIEnv.StartCreateInstance("mono/com/zennovia/betterpickers/timezonepicker/TimeZonePickerView_OnTimeZoneSetListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
            {
                JNIEnv.FinishCreateInstance(Handle, "()V");
                this.sender = sender;
            }

            public void OnTimeZoneSet(TimeZoneInfo p0)
            {
                // Copying to a local first keeps an unsubscribe between the null check and the
                // call from leaving a null delegate to invoke.
                var __h = Handler;
                if (__h != null)
                    __h(sender, new TimeZoneSetEventArgs(p0));
            }

            /// <summary>
            /// True once no handler remains, for example after every subscriber has been removed.
            /// </summary>
            internal static bool __IsEmpty(IOnTimeZoneSetListenerImplementor value)
            {
                return value.Handler == null;
            }
        }

    }
}
