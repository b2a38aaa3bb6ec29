/*
 * Exposes the Java class com/quatavo/QuataVo to .NET. It forwards static calls for session
 * control, URL and version lookup, and listener registration through JNI. Each method ID is
 * resolved from class_ref the first time it is needed and then cached in a static field. The class
 * also holds string constants that mirror Java identity trait fields. A nested LogEventFilter
 * interface and its invoker let managed code call a Java filter's accept method and let Java call
 * a managed one. The weak-reference field and the implementor factory tie this object to the
 * session-state implementor in the listener bindings.
 */
using System;
using Android.Runtime;

namespace Com.Quatavo
{
    [Register("com/quatavo/QuataVo", DoNotGenerateAcw = true)]
    public partial class QuataVo : Java.Lang.Object
    {
        /// <summary>
        /// Each constant mirrors the Java static field named in its Register attribute, and the
        /// managed value is the trait key string, for example "age" here.
        /// </summary>
        [Register("IDENTITY_TRAIT_AGE")]
        public const string IdentityTraitAge = "age";

        [Register("IDENTITY_TRAIT_BIRTHDAY")]
        public const string IdentityTraitBirthday = "birthday";

        [Register("IDENTITY_TRAIT_EMAIL_ADDRESS")]
        public const string IdentityTraitEmailAddress = "email";

        [Register("IDENTITY_TRAIT_GENDER")]
        public const string IdentityTraitGender = "gender";

        [Register("IDENTITY_TRAIT_NAME")]
        public const string IdentityTraitName = "name";

        [Register("IDENTITY_TRAIT_PHONE_NUMBER")]
        public const string IdentityTraitPhoneNumber = "phone_number";

        [Register("IDENTITY_TRAIT_SIGNUP_DATE")]
        public const string IdentityTraitSignupDate = "signup_date";

        [Register("IDENTITY_TRAIT_WEBSITE_ADDRESS")]
        public const string IdentityTraitWebsiteAddress = "website_address";

        /// <summary>
        /// Filled on first access to class_ref and reused afterwards.
        /// </summary>
        internal static IntPtr java_class_handle;

        /// <summary>
        /// Cached JNI method IDs, zero until first use; repeated lookups for the same class and
        /// signature resolve to the same ID.
        /// </summary>
        static IntPtr id_ctor;
        static IntPtr id_getSessionUrl;
        static IntPtr id_getVersion;
        static IntPtr id_addCheckpoint_Ljava_lang_String_;
        static IntPtr id_addEvent_Ljava_lang_String_;
        static IntPtr id_addNetworkEvent_Ljava_net_URI_Ljava_lang_String_IJJJJLjava_lang_String_;
        static IntPtr id_addSessionStateListener_Lcom_quatavo_SessionStateListener_;
        static IntPtr id_attachFile_Ljava_io_File_;
        static IntPtr id_begin_Landroid_content_Context_Ljava_lang_String_;
        static IntPtr id_begin_Landroid_content_Context_Ljava_lang_String_Ljava_util_Map_;
        static IntPtr id_hideView_Landroid_view_View_;
        static IntPtr id_hideView_Ljava_lang_Integer_;
        static IntPtr id_identify_Ljava_lang_String_;
        static IntPtr id_identify_Ljava_lang_String_Ljava_util_Map_;
        static IntPtr id_log_Ljava_lang_String_Ljava_lang_String_;
        static IntPtr id_logThrowable_Ljava_lang_Throwable_;
        static IntPtr id_pause;
        static IntPtr id_resume;
        static IntPtr id_sendUserFeedback_Ljava_lang_String_;
        static IntPtr id_setAttribute_Ljava_lang_String_Ljava_lang_String_;
        static IntPtr id_setCorrelationId_Ljava_lang_String_;
        static IntPtr id_setFeedbackOptions_Lcom_quatavo_FeedbackOptions_;
        static IntPtr id_setLogEventFilter_Lcom_quatavo_QuataVo_LogEventFilter_;
        static IntPtr id_setScreenName_Ljava_lang_String_;
        static IntPtr id_setServerEndpoint_Ljava_lang_String_;
        static IntPtr id_setUserId_Ljava_lang_String_;
        static IntPtr id_stop;
        static IntPtr id_updateLocation_Landroid_location_Location_;

        /// <summary>
        /// Holds the session-state implementor weakly, so this field alone does not keep it alive.
        /// </summary>
        WeakReference weak_implementor_AddSessionStateListener;

        /// <summary>
        /// Wraps a Java instance that already exists; transfer tells the base class whether the
        /// wrapper now owns the reference or only borrows it.
        /// </summary>
        protected QuataVo(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "()V", "")]
        public QuataVo()
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A handle already set means a derived or activation path built the Java peer, so
            // creating a second instance here would leak it.
            if (Handle != IntPtr.Zero)
                return;

            // Subclasses need their own generated Java peer class, so the instance is built from
            // the managed type rather than the cached constructor ID.
            if (GetType() != typeof(QuataVo))
            {
                SetHandle(
                    JNIEnv.StartCreateInstance(GetType(), "()V", new JValue[0]),
                    JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance(Handle, "()V", new JValue[0]);
                return;
            }

            // Method IDs are looked up once and cached in statics; a zero value only means it has
            // not been resolved yet.
            if (id_ctor == IntPtr.Zero)
                id_ctor = JNIEnv.GetMethodID(class_ref, "<init>", "()V");
            // Allocation and the constructor call are split so that the handle is attached to this
            // wrapper before the Java constructor runs.
            SetHandle(
                JNIEnv.StartCreateInstance(class_ref, id_ctor, new JValue[0]),
                JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor, new JValue[0]);
        }

        internal static IntPtr class_ref
        {
            // FindClass fills java_class_handle on the first call and reuses it afterwards, so the
            // class lookup cost is paid once.
            get { return JNIEnv.FindClass("com/quatavo/QuataVo", ref java_class_handle); }
        }

        /// <summary>
        /// Reports the bound Java class and managed type to the Java.Lang.Object base class.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(QuataVo); }
        }

        public static string SessionUrl
        {
            [Register("getSessionUrl", "()Ljava/lang/String;", "GetGetSessionUrlHandler")]
            get
            {
                if (id_getSessionUrl == IntPtr.Zero)
                    id_getSessionUrl = JNIEnv.GetStaticMethodID(class_ref, "getSessionUrl", "()Ljava/lang/String;");
                // TransferLocalRef lets the wrapper free the returned Java string's local
                // reference after copying it; a Java null yields a null string.
                return JNIEnv.GetString(JNIEnv.CallStaticObjectMethod(class_ref, id_getSessionUrl), JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Same pattern as SessionUrl: a static Java getter whose returned string reference is
        /// freed after it is converted.
        /// </summary>
        public static string Version
        {
            [Register("getVersion", "()Ljava/lang/String;", "GetGetVersionHandler")]
            get
            {
                if (id_getVersion == IntPtr.Zero)
                    id_getVersion = JNIEnv.GetStaticMethodID(class_ref, "getVersion", "()Ljava/lang/String;");
                return JNIEnv.GetString(JNIEnv.CallStaticObjectMethod(class_ref, id_getVersion), JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Pause, Resume and Stop each call a no-argument static Java method; the ID is resolved on
        /// the first call.
        /// </summary>
        [Register("pause", "()V", "")]
        public static void Pause()
        {
            if (id_pause == IntPtr.Zero)
                id_pause = JNIEnv.GetStaticMethodID(class_ref, "pause", "()V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_pause);
        }

        [Register("resume", "()V", "")]
        public static void Resume()
        {
            if (id_resume == IntPtr.Zero)
                id_resume = JNIEnv.GetStaticMethodID(class_ref, "resume", "()V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_resume);
        }

        [Register("stop", "()V", "")]
        public static void Stop()
        {
            if (id_stop == IntPtr.Zero)
                id_stop = JNIEnv.GetStaticMethodID(class_ref, "stop", "()V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_stop);
        }

        /// <summary>
        /// The listener goes to Java as its JNI handle, so it must be an object backed by Java,
        /// such as an invoker, an implementor or another Java.Lang.Object.
        /// </summary>
        [Register("addSessionStateListener", "(Lcom/quatavo/SessionStateListener;)V", "")]
        public static void AddSessionStateListener(ISessionStateListener p0)
        {
            if (id_addSessionStateListener_Lcom_quatavo_SessionStateListener_ == IntPtr.Zero)
                id_addSessionStateListener_Lcom_quatavo_SessionStateListener_ = JNIEnv.GetStaticMethodID(class_ref, "addSessionStateListener", "(Lcom/quatavo/SessionStateListener;)V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_addSessionStateListener_Lcom_quatavo_SessionStateListener_, new JValue(p0));
        }

        /// <summary>
        /// Factory handed to EventHelper, which calls it only when no live implementor is held in
        /// the weak reference.
        /// </summary>
        ISessionStateListenerImplementor __CreateISessionStateListenerImplementor()
        {
            // The implementor records this instance as the sender it passes to every handler it
            // calls.
            return new ISessionStateListenerImplementor(this);
        }

        [Register("com/quatavo/QuataVo$LogEventFilter", DoNotGenerateAcw = true)]
        internal partial class ILogEventFilterInvoker : Java.Lang.Object, ILogEventFilter
        {
            /// <summary>
            /// Global reference to the wrapped filter's own runtime class, used for method lookups
            /// and ThresholdClass.
            /// </summary>
            IntPtr class_ref;

            static Delegate cb_accept_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;

            /// <summary>
            /// Resolved against this instance's class_ref, so it is cached per instance rather than
            /// in a static.
            /// </summary>
            IntPtr id_accept_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;

            public ILogEventFilterInvoker(IntPtr handle, JniHandleOwnership transfer)
                : base(Validate(handle), transfer)
            {
                // The object's runtime class is pinned as a global reference so later method-ID
                // lookups and ThresholdClass outlive this native frame.
                IntPtr localRef = JNIEnv.GetObjectClass(Handle);
                class_ref = JNIEnv.NewGlobalRef(localRef);
                JNIEnv.DeleteLocalRef(localRef);
            }

            /// <summary>
            /// Wraps a handle as an ILogEventFilter, reusing an existing managed peer when there is
            /// one; transfer decides who owns the reference.
            /// </summary>
            public static ILogEventFilter GetObject(IntPtr handle, JniHandleOwnership transfer)
            {
                return GetObject<ILogEventFilter>(handle, transfer);
            }

            static IntPtr Validate(IntPtr handle)
            {
                // A handle whose Java object does not implement LogEventFilter is rejected before
                // the base constructor takes ownership of it.
                if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                    throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance(handle), "com.quatavo.QuataVo.LogEventFilter"));
                return handle;
            }

            protected override void Dispose(bool disposing)
            {
                // The global class reference is released once and zeroed, so a repeated Dispose
                // does not delete it twice.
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
                get { return typeof(ILogEventFilterInvoker); }
            }

            static Delegate GetAccept_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler()
            {
                // The native callback delegate is created lazily and kept in a static so the
                // runtime can keep using it.
                if (cb_accept_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
                    cb_accept_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(
                        (Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool>)n_Accept_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
                return cb_accept_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
            }

            /// <summary>
            /// Java calls this for each log event. The three strings are borrowed, so DoNotTransfer
            /// leaves their references alone. The bool return decides whether the event is
            /// accepted.
            /// </summary>
            static bool n_Accept_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
            {
                // Java calls this for each log event; the three strings are borrowed, so
                // DoNotTransfer leaves their references alone, and the bool return decides
                // acceptance.
                ILogEventFilter __this = GetObject<ILogEventFilter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
                string p1 = JNIEnv.GetString(native_p1, JniHandleOwnership.DoNotTransfer);
                string p2 = JNIEnv.GetString(native_p2, JniHandleOwnership.DoNotTransfer);
                bool __ret = __this.Accept(p0, p1, p2);
                return __ret;
            }

            /// <summary>
            /// Turns the three managed strings into Java local references, calls the Java accept
            /// method, deletes all three references, and then returns Java's boolean.
            /// </summary>
            public bool Accept(string p0, string p1, string p2)
            {
                if (id_accept_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                    id_accept_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "accept", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Z");
                IntPtr native_p0 = JNIEnv.NewString(p0);
                IntPtr native_p1 = JNIEnv.NewString(p1);
                IntPtr native_p2 = JNIEnv.NewString(p2);
                // The call completes before any reference is deleted, so Java receives every
                // argument while it is still valid.
                bool __ret = JNIEnv.CallBooleanMethod(Handle, id_accept_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue(native_p0), new JValue(native_p1), new JValue(native_p2));
                JNIEnv.DeleteLocalRef(native_p0);
                JNIEnv.DeleteLocalRef(native_p1);
                JNIEnv.DeleteLocalRef(native_p2);
                return __ret;
            }

            /// <summary>
            /// A static initializer, so it is set when the type initializes, before Validate can
            /// read it, even though it is declared last.
            /// </summary>
            static IntPtr java_class_ref = JNIEnv.FindClass("com/quatavo/QuataVo$LogEventFilter");
        }

        /// <summary>
        /// The third Register argument names the invoker type used to wrap Java objects that
        /// implement LogEventFilter.
        /// </summary>
        [Register("com/quatavo/QuataVo$LogEventFilter", "", "Com.Quatavo.QuataVo/ILogEventFilterInvoker")]
        public interface ILogEventFilter : IJavaObject
        {
            /// <summary>
            /// The connector string points Java at the invoker's static handler, through which a
            /// Java accept call reaches a managed implementation.
            /// </summary>
            [Register("accept", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Z", "GetAccept_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler:Com.Quatavo.QuataVo/ILogEventFilterInvoker, QuataVo.Android")]
            bool Accept(string p0, string p1, string p2);
        }
    }
}
