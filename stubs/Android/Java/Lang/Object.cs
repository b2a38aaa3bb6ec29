// Stand-in for Mono.Android's Java.Lang.Object: the base of every Java peer. With no JVM the handle stays
// zero; a peer is an ordinary .NET object and GetObject of a zero handle is null, as in the real runtime.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public partial class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

        IntPtr handle;

        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            this.handle = handle;
        }

        public IntPtr Handle => handle;

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => IntPtr.Zero;

        protected virtual Type ThresholdType => typeof(Object);

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            handle = value;
        }

        /// <summary>
        /// Answers null for every handle, not only zero; the real runtime gives the managed peer of
        /// a live Java object.
        /// </summary>
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return null;
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public static implicit operator Object(string value)
        {
            return value == null ? null : new String(value);
        }

        public static implicit operator Object(int value)
        {
            return new Integer(value);
        }

        public static implicit operator Object(bool value)
        {
            return new Boolean(value);
        }

        public static explicit operator int(Object value)
        {
            return value is Integer integer ? integer.Value : System.Convert.ToInt32(value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
        }

        public static explicit operator float(Object value)
        {
            return value is Float single ? single.Value : value is Integer integer ? integer.Value
                : float.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
        }

        public static explicit operator bool(Object value)
        {
            return value is Boolean boolean ? boolean.Value : bool.Parse(value.ToString());
        }

        public static explicit operator string(Object value)
        {
            return value?.ToString();
        }
    }
}
