/*
 * Binds a Java session listener interface to .NET in both directions. ISessionStateListenerInvoker
 * wraps a Java object that implements the interface, so managed callers reach its onSessionStarted
 * method over JNI. Its static handler delegate lets Java reach a managed implementation instead.
 * ISessionStateListenerImplementor is a Java-visible object that turns each onSessionStarted call
 * into a managed EventHandler call, passing the string in SessionStateEventArgs. QuataVo creates
 * such implementors with itself as the sender.
 */
using System;
using Android.Runtime;

namespace Com.Quatavo
{
    /// <summary>
    /// Metadata.xml removes the long parameter from the four-argument callbacks and renames this
    /// type, so the managed signature differs from the Java one.
    /// </summary>
    [Register("com/quatavo/SessionStateListener", "", "Com.Quatavo.ISessionStateListenerInvoker")]
    public interface ISessionStateListener : IJavaObject
    {
        /// <summary>
        /// The third Register argument names the static handler method and the assembly that hold
        /// the native callback Java uses to reach managed implementations.
        /// </summary>
        [Register("onSessionStarted", "(Ljava/lang/String;)V", "GetOnSessionStarted_Ljava_lang_String_Handler:Com.Quatavo.ISessionStateListenerInvoker, QuataVo.Android")]
        void OnSessionStarted(string p0);
    }
}

namespace Com.Quatavo
{
    [Register("com/quatavo/SessionStateListener", DoNotGenerateAcw = true)]
    internal class ISessionStateListenerInvoker : Java.Lang.Object, ISessionStateListener
    {
        /// <summary>
        /// Resolved once when the type is initialized, so Validate can check every incoming handle
        /// against the interface.
        /// </summary>
        static IntPtr java_class_ref = JNIEnv.FindClass("com/quatavo/SessionStateListener");
        /// <summary>
        /// The native callback delegate is kept in a static so that it is created only once and
        /// stays reachable for the runtime.
        /// </summary>
        static Delegate cb_onSessionStarted_Ljava_lang_String_;
        /// <summary>
        /// Global reference to the wrapped object's runtime class, owned by this instance and
        /// released in Dispose.
        /// </summary>
        IntPtr class_ref;
        /// <summary>
        /// Cached per instance because it is looked up on this instance's own runtime class; zero
        /// means not yet resolved.
        /// </summary>
        IntPtr id_onSessionStarted_Ljava_lang_String_;

        public ISessionStateListenerInvoker(IntPtr handle, JniHandleOwnership transfer)
            : base(Validate(handle), transfer)
        {
            IntPtr localRef = JNIEnv.GetObjectClass(Handle);
            class_ref = JNIEnv.NewGlobalRef(localRef);
            JNIEnv.DeleteLocalRef(localRef);
        }

        static IntPtr Validate(IntPtr handle)
        {
            // A handle whose Java object does not implement the interface is rejected before the
            // base constructor takes ownership of it.
            if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
                    JNIEnv.GetClassNameFromInstance(handle), "com.quatavo.SessionStateListener"));
            return handle;
        }

        protected override void Dispose(bool disposing)
        {
            // Zeroing after the delete keeps a repeated Dispose from freeing the global reference
            // twice.
            if (class_ref != IntPtr.Zero)
                JNIEnv.DeleteGlobalRef(class_ref);
            class_ref = IntPtr.Zero;
            base.Dispose(disposing);
        }

        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(ISessionStateListenerInvoker); }
        }

        static Delegate GetOnSessionStarted_Ljava_lang_String_Handler()
        {
            if (cb_onSessionStarted_Ljava_lang_String_ == null)
                cb_onSessionStarted_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_OnSessionStarted_Ljava_lang_String_);
            return cb_onSessionStarted_Ljava_lang_String_;
        }

        static void n_OnSessionStarted_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            // Java owns the object and string references for the duration of the call, so
            // DoNotTransfer leaves them alone.
            ISessionStateListener __this = GetObject<ISessionStateListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.OnSessionStarted(JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer));
        }

        public void OnSessionStarted(string p0)
        {
            if (id_onSessionStarted_Ljava_lang_String_ == IntPtr.Zero)
                id_onSessionStarted_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "onSessionStarted", "(Ljava/lang/String;)V");
            // The Java string is a local reference that is deleted right after the call, so
            // repeated calls do not pile up local references.
            IntPtr native_p0 = JNIEnv.NewString(p0);
            JNIEnv.CallVoidMethod(Handle, id_onSessionStarted_Ljava_lang_String_, new JValue(native_p0));
            JNIEnv.DeleteLocalRef(native_p0);
        }
    }

    public class SessionStateEventArgs : EventArgs
    {
        public SessionStateEventArgs(string p0)
        {
            P0 = p0;
        }

        public string P0 { get; private set; }
    }

    [Register("mono/com/quatavo/SessionStateListenerImplementor")]
    internal sealed class ISessionStateListenerImplementor : Java.Lang.Object, ISessionStateListener
    {
        object sender;

        /// <summary>
        /// Public delegate field; several subscribers combine into one multicast delegate, and null
        /// means none are attached.
        /// </summary>
        public EventHandler<SessionStateEventArgs> Handler;

        /// <summary>
        /// StartCreateInstance allocates the generated Java class and passes its local reference to
        /// this wrapper; FinishCreateInstance then runs the no-argument Java constructor.
        /// </summary>
        public ISessionStateListenerImplementor(object sender)
            : base(JNIEnv.StartCreateInstance("mono/com/quatavo/SessionStateListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
        {
            JNIEnv.FinishCreateInstance(Handle, "()V");
            this.sender = sender;
        }

        public void OnSessionStarted(string p0)
        {
            // Copying the field first means a handler removed on another thread between the check
            // and the call cannot cause a null invocation.
            var __h = Handler;
            if (__h != null)
                __h(sender, new SessionStateEventArgs(p0));
        }

        /// <summary>
        /// Returns true once no handler remains attached, meaning the implementor no longer
        /// forwards anything.
        /// </summary>
        internal static bool __IsEmpty(ISessionStateListenerImplementor value)
        {
            return value.Handler == null;
        }
    }
}
