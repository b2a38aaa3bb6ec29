/*
 * Exposes a Java dialog fragment class to managed code so it can be created, given a set of
 * handlers, and report a chosen time back through a handler interface. The Java class is looked up
 * lazily through class_ref and cached in java_class_handle, and each method ID is cached in a
 * static field the first time it is needed. Calls from Java arrive at static n_ methods, whose
 * delegates are built once by the Get…Handler methods, and are forwarded to the managed object
 * that wraps the Java instance. The nested invoker goes the other way: it wraps any Java object
 * implementing the handler interface so that managed calls to OnDialogTimeSet reach Java.
 */
using System;
using Android.Runtime;

namespace BetterPickers.TimePickers
{
	[global::Android.Runtime.Register ("com/zennovia/betterpickers/timepicker/TimePickerDialogFragment", DoNotGenerateAcw=true)]
	public partial class TimePickerDialogFragment : global::AndroidX.Fragment.App.DialogFragment {

		/// <summary>
		/// Stays zero until the first read of class_ref, when JNIEnv.FindClass fills it; later
		/// reads reuse it.
		/// </summary>
		internal   new  static IntPtr java_class_handle;
		internal   new  static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/zennovia/betterpickers/timepicker/TimePickerDialogFragment", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the runtime which Java class and which managed
		/// type this wrapper stands for.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (TimePickerDialogFragment); }
		}

		/// <summary>
		/// Used when the runtime wraps a Java object that already exists; transfer decides whether
		/// this wrapper takes ownership of the reference.
		/// </summary>
		protected TimePickerDialogFragment (IntPtr javaReference, JniHandleOwnership transfer) : 
				base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor;
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public TimePickerDialogFragment ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java peer is already attached, so there is nothing to
			// create.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass, the Java peer is built from the subclass's own type
				// through its ()V constructor, so the Java object matches the derived type instead
				// of this base class.
				if (GetType () != typeof (TimePickerDialogFragment)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// The constructor ID is resolved once and shared by every later construction.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// StartCreateInstance allocates the object and hands its local reference to
				// Handle; FinishCreateInstance then runs the constructor on it.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		static IntPtr id_newInstance_II;
		/// <summary>
		/// Packs theme and timeFlags into two JValue slots, calls the static newInstance(int,int),
		/// and wraps the returned local reference, which the wrapper takes over.
		/// </summary>
		public static unsafe global::BetterPickers.TimePickers.TimePickerDialogFragment NewInstance (int theme, int timeFlags)
		{
			if (id_newInstance_II == IntPtr.Zero)
				id_newInstance_II = JNIEnv.GetStaticMethodID (class_ref, "newInstance", "(II)Lcom/zennovia/betterpickers/timepicker/TimePickerDialogFragment;");
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (theme);
				__args [1] = new JValue (timeFlags);
				global::BetterPickers.TimePickers.TimePickerDialogFragment __ret = global::Java.Lang.Object.GetObject<global::BetterPickers.TimePickers.TimePickerDialogFragment> (JNIEnv.CallStaticObjectMethod  (class_ref, id_newInstance_II, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
			}
		}

		/// <summary>
		/// Built once by the getter below and reused for every call coming from Java.
		/// </summary>
		static Delegate cb_setTimePickerDialogHandlers_Ljava_util_Vector_;
#pragma warning disable 0169
		static Delegate GetSetTimePickerDialogHandlers_Ljava_util_Vector_Handler ()
		{
			if (cb_setTimePickerDialogHandlers_Ljava_util_Vector_ == null)
				cb_setTimePickerDialogHandlers_Ljava_util_Vector_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetTimePickerDialogHandlers_Ljava_util_Vector_);
			return cb_setTimePickerDialogHandlers_Ljava_util_Vector_;
		}

		/// <summary>
		/// Java references passed in belong to the calling frame, so both wrappers are looked up
		/// with DoNotTransfer and the managed SetTimePickerDialogHandlers is invoked.
		/// </summary>
		static void n_SetTimePickerDialogHandlers_Ljava_util_Vector_ (IntPtr jnienv, IntPtr native__this, IntPtr native_handlers)
		{
			global::BetterPickers.TimePickers.TimePickerDialogFragment __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TimePickers.TimePickerDialogFragment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Util.Vector handlers = global::Java.Lang.Object.GetObject<global::Java.Util.Vector> (native_handlers, JniHandleOwnership.DoNotTransfer);
			__this.SetTimePickerDialogHandlers (handlers);
		}
#pragma warning restore 0169

		static IntPtr id_setTimePickerDialogHandlers_Ljava_util_Vector_;
		public virtual unsafe void SetTimePickerDialogHandlers (global::Java.Util.Vector handlers)
		{
			if (id_setTimePickerDialogHandlers_Ljava_util_Vector_ == IntPtr.Zero)
				id_setTimePickerDialogHandlers_Ljava_util_Vector_ = JNIEnv.GetMethodID (class_ref, "setTimePickerDialogHandlers", "(Ljava/util/Vector;)V");
			// The local reference is deleted in finally, so it is released even if the Java call
			// throws.
			IntPtr native_handlers = JNIEnv.ToLocalJniHandle (handlers);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_handlers);
				JNIEnv.CallVoidMethod  (Handle, id_setTimePickerDialogHandlers_Ljava_util_Vector_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_handlers);
			}
		}

		/// <summary>
		/// Wraps a Java object that implements the handler interface when no managed implementation
		/// exists for it.
		/// </summary>
		[global::Android.Runtime.Register ("com/zennovia/betterpickers/timepicker/TimePickerDialogFragment$TimePickerDialogHandler", DoNotGenerateAcw=true)]
		internal class ITimePickerDialogHandlerInvoker : global::Java.Lang.Object, ITimePickerDialogHandler {

			/// <summary>
			/// Resolved once for the whole type; used only by Validate to check incoming handles.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("com/zennovia/betterpickers/timepicker/TimePickerDialogFragment$TimePickerDialogHandler");
			/// <summary>
			/// Global reference to the wrapped object's actual class, so method IDs are looked up
			/// against the concrete class.
			/// </summary>
			IntPtr class_ref;

			public ITimePickerDialogHandlerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// Local references expire when the native frame returns, so the class is promoted
				// to a global reference and the local one is deleted right away.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (ITimePickerDialogHandlerInvoker); }
			}

			public static ITimePickerDialogHandler GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<BetterPickers.TimePickers.TimePickerDialogFragment.ITimePickerDialogHandler> (handle, transfer);
			}

			/// <summary>
			/// Runs before the base constructor; a handle that is not an instance of the handler
			/// interface throws InvalidCastException naming the object's real class.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.zennovia.betterpickers.timepicker.TimePickerDialogFragment.TimePickerDialogHandler"));
				return handle;
			}

			/// <summary>
			/// Frees the global class reference; zeroing it afterwards makes a second Dispose skip
			/// the delete.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (class_ref);
				class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			static Delegate cb_onDialogTimeSet_III;
#pragma warning disable 0169
			static Delegate GetOnDialogTimeSet_IIIHandler ()
			{
				if (cb_onDialogTimeSet_III == null)
					cb_onDialogTimeSet_III = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int, int>) n_OnDialogTimeSet_III);
				return cb_onDialogTimeSet_III;
			}

			/// <summary>
			/// Entry point for Java; finds the managed implementation of this object and passes the
			/// three ints on unchanged.
			/// </summary>
			static void n_OnDialogTimeSet_III (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2)
			{
				global::BetterPickers.TimePickers.TimePickerDialogFragment.ITimePickerDialogHandler __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TimePickers.TimePickerDialogFragment.ITimePickerDialogHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnDialogTimeSet (p0, p1, p2);
			}
#pragma warning restore 0169

			/// <summary>
			/// Kept per instance rather than static because it is resolved against this object's
			/// own class_ref.
			/// </summary>
			IntPtr id_onDialogTimeSet_III;
			/// <summary>
			/// Sends p0, p1 and p2 in that order to onDialogTimeSet(III)V on the wrapped object.
			/// </summary>
			public unsafe void OnDialogTimeSet (int p0, int p1, int p2)
			{
				if (id_onDialogTimeSet_III == IntPtr.Zero)
					id_onDialogTimeSet_III = JNIEnv.GetMethodID (class_ref, "onDialogTimeSet", "(III)V");
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				JNIEnv.CallVoidMethod  (Handle, id_onDialogTimeSet_III, __args);
			}

		}


		/// <summary>
		/// The Register attribute names the invoker type, which the runtime uses to wrap Java
		/// objects that implement this interface.
		/// </summary>
		[global::Android.Runtime.Register ("com/zennovia/betterpickers/timepicker/TimePickerDialogFragment$TimePickerDialogHandler", "", "BetterPickers.TimePickers.TimePickerDialogFragment/ITimePickerDialogHandlerInvoker")]
		public interface ITimePickerDialogHandler : IJavaObject {
			[global::Android.Runtime.Register ("onDialogTimeSet", "(III)V", "GetOnDialogTimeSet_IIIHandler:BetterPickers.TimePickers.TimePickerDialogFragment/ITimePickerDialogHandlerInvoker, BetterPickers")]
			void OnDialogTimeSet (int p0, int p1, int p2);

		}


	}
}
