/*
 * Binds a Java time-zone picker dialog fragment to .NET, so C# code can create it, receive its
 * onTimeZoneSet callback and subscribe to the chosen zone as an ordinary event. Construction
 * either builds a Java peer for a C# subclass by its own type or calls the Java no-argument
 * constructor through a cached method ID. Java reaches C# through static n_ methods, exposed via
 * lazily cached delegates, which look up the managed peers and forward to instance methods. The
 * TimeZoneSet event keeps one weakly held listener implementor and registers it through
 * SetOnTimeZoneSetListener. It clears the listener again once the last handler is removed.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace BetterPickers.TimeZonePickers {
	[global::Android.Runtime.Register("com/zennovia/betterpickers/timezonepicker/TimeZonePickerDialog", DoNotGenerateAcw=true)]
	public partial class TimeZonePickerDialog : global::AndroidX.Fragment.App.DialogFragment, global::BetterPickers.TimeZonePickers.TimeZonePickerView.IOnTimeZoneSetListener {

		/// <summary>
		/// Wraps a Java object that already exists; the transfer value decides whether this wrapper
		/// takes over the given reference.
		/// </summary>
		protected TimeZonePickerDialog (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Java constructor ID, looked up on the first direct construction and reused after that.
		/// </summary>
		static IntPtr id_ctor;

		[Register (".ctor", "()V", "")]
		public unsafe TimeZonePickerDialog () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java peer is already attached, and creating another would
			// pair one managed object with two Java objects.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a C# subclass, the peer is created from the subclass type so that the Java
				// object matches the subclass rather than this base binding.
				if (GetType () != typeof (TimeZonePickerDialog)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Lazy lookup: only the first instance pays for the JNI method search.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// TransferLocalRef hands the new local reference over to this wrapper, which then
				// owns the Java object.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		internal static IntPtr java_class_handle;
		/// <summary>
		/// FindClass fills java_class_handle through the ref parameter, so the class is resolved
		/// once and later reads reuse the cached handle.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/zennovia/betterpickers/timezonepicker/TimeZonePickerDialog", ref java_class_handle);
			}
		}

		/// <summary>
		/// Reports the Java class and the managed type that this binding wraps, as a pair.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (TimeZonePickerDialog); }
		}

		static Delegate cb_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_;
		static IntPtr id_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_;
#pragma warning disable 0169
		/// <summary>
		/// Creates the delegate that Java can call only on the first request and returns the cached
		/// one after that.
		/// </summary>
		static Delegate GetOnTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_Handler ()
		{
			if (cb_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ == null)
				cb_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_);
			return cb_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_;
		}

		/// <summary>
		/// Java's onTimeZoneSet enters here. Both raw handles are mapped to managed objects with
		/// DoNotTransfer, because the references still belong to the caller, and the call is then
		/// forwarded to the dialog's instance method.
		/// </summary>
		static void n_OnTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ (IntPtr jnienv, IntPtr native__this, IntPtr native_tzi)
		{
			global::BetterPickers.TimeZonePickers.TimeZonePickerDialog __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZonePickerDialog> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::BetterPickers.TimeZonePickers.TimeZoneInfo tzi = global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZoneInfo> (native_tzi, JniHandleOwnership.DoNotTransfer);
			__this.OnTimeZoneSet (tzi);
		}
#pragma warning restore 0169

		static Delegate cb_setOnTimeZoneSetListener_Lcom_zennovia_betterpickers_timezonepicker_TimeZonePickerDialog_OnTimeZoneSetListener_;
		static IntPtr id_setOnTimeZoneSetListener_Lcom_zennovia_betterpickers_timezonepicker_TimeZonePickerDialog_OnTimeZoneSetListener_;
#pragma warning disable 0169
		static Delegate GetSetOnTimeZoneSetListener_Lcom_zennovia_betterpickers_timezonepicker_TimeZonePickerDialog_OnTimeZoneSetListener_Handler ()
		{
			if (cb_setOnTimeZoneSetListener_Lcom_zennovia_betterpickers_timezonepicker_TimeZonePickerDialog_OnTimeZoneSetListener_ == null)
				cb_setOnTimeZoneSetListener_Lcom_zennovia_betterpickers_timezonepicker_TimeZonePickerDialog_OnTimeZoneSetListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnTimeZoneSetListener_Lcom_zennovia_betterpickers_timezonepicker_TimeZonePickerDialog_OnTimeZoneSetListener_);
			return cb_setOnTimeZoneSetListener_Lcom_zennovia_betterpickers_timezonepicker_TimeZonePickerDialog_OnTimeZoneSetListener_;
		}

		/// <summary>
		/// Same pattern as above for setOnTimeZoneSetListener: the managed dialog and listener are
		/// resolved from borrowed handles before the instance setter runs.
		/// </summary>
		static void n_SetOnTimeZoneSetListener_Lcom_zennovia_betterpickers_timezonepicker_TimeZonePickerDialog_OnTimeZoneSetListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_lValue)
		{
			global::BetterPickers.TimeZonePickers.TimeZonePickerDialog __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZonePickerDialog> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::BetterPickers.TimeZonePickers.TimeZonePickerDialog.IOnTimeZoneSetListener lValue = global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZonePickerDialog.IOnTimeZoneSetListener> (native_lValue, JniHandleOwnership.DoNotTransfer);
			__this.SetOnTimeZoneSetListener (lValue);
		}
#pragma warning restore 0169

		/// <summary>
		/// Single implementor shared by all TimeZoneSet handlers; being weak, this field alone does
		/// not keep it alive.
		/// </summary>
		WeakReference weak_implementor_SetOnTimeZoneSetListener;

		public event EventHandler<TimeZoneSetEventArgs> TimeZoneSet {
			add {
				// On the first add, EventHelper creates an implementor and passes it to
				// SetOnTimeZoneSetListener. Later adds find the live implementor and only chain
				// the new handler onto it.
				global::Java.Interop.EventHelper.AddEventHandler<global::BetterPickers.TimeZonePickers.TimeZonePickerDialog.IOnTimeZoneSetListener, global::BetterPickers.TimeZonePickers.TimeZonePickerDialog.IOnTimeZoneSetListenerImplementor>(
						ref weak_implementor_SetOnTimeZoneSetListener,
						__CreateIOnTimeZoneSetListenerImplementor,
						SetOnTimeZoneSetListener,
						__h => __h.Handler += value);
			}
			remove {
				// Unchains the handler; when __IsEmpty reports no handlers left, the Java listener
				// is set to null.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::BetterPickers.TimeZonePickers.TimeZonePickerDialog.IOnTimeZoneSetListener, global::BetterPickers.TimeZonePickers.TimeZonePickerDialog.IOnTimeZoneSetListenerImplementor>(
						ref weak_implementor_SetOnTimeZoneSetListener,
						global::BetterPickers.TimeZonePickers.TimeZonePickerDialog.IOnTimeZoneSetListenerImplementor.__IsEmpty,
						__v => SetOnTimeZoneSetListener (null),
						__h => __h.Handler -= value);
			}
		}

		/// <summary>
		/// Passing this makes the dialog the sender that every TimeZoneSet handler receives.
		/// </summary>
		TimeZonePickerDialog.IOnTimeZoneSetListenerImplementor __CreateIOnTimeZoneSetListenerImplementor ()
		{
			return new TimeZonePickerDialog.IOnTimeZoneSetListenerImplementor (this);
		}

		/// <summary>
		/// Carries the TimeZoneInfo from the callback to event handlers.
		/// </summary>
		public class TimeZoneSetEventArgs : global::System.EventArgs {

			public TimeZoneSetEventArgs (global::BetterPickers.TimeZonePickers.TimeZoneInfo tzi)
			{
				this.tzi = tzi;
			}
			global::BetterPickers.TimeZonePickers.TimeZoneInfo tzi;
			public global::BetterPickers.TimeZonePickers.TimeZoneInfo Tzi {
				get { return tzi; }
			}
		}

		[global::Android.Runtime.Register ("com/zennovia/betterpickers/timezonepicker/TimeZonePickerDialog$OnTimeZoneSetListener", DoNotGenerateAcw=true)]
		internal partial class IOnTimeZoneSetListenerInvoker : global::Java.Lang.Object, global::BetterPickers.TimeZonePickers.TimeZonePickerDialog.IOnTimeZoneSetListener {
			/// <summary>
			/// Global reference to the actual Java class of the wrapped listener; it is owned by
			/// this instance and released in Dispose.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Validate runs before the base constructor, so a handle of the wrong type throws
			/// before anything is wrapped. The class is kept as a global reference because a local
			/// one is only valid during the current JNI call, and the local is deleted right away.
			/// </summary>
			public IOnTimeZoneSetListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IOnTimeZoneSetListenerInvoker); }
			}

			new public static IOnTimeZoneSetListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZonePickerDialog.IOnTimeZoneSetListener> (handle, transfer);
			}

			/// <summary>
			/// Throws InvalidCastException naming both classes when the handle is not an instance
			/// of the listener interface.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
								JNIEnv.GetClassNameFromInstance (handle), "com.zennovia.betterpickers.timezonepicker.TimeZonePickerDialog.OnTimeZoneSetListener"));
				return handle;
			}

			/// <summary>
			/// Zeroing after the delete stops a second Dispose from deleting the same global
			/// reference twice.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Interface class resolved once at type initialisation and used by Validate.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("com/zennovia/betterpickers/timezonepicker/TimeZonePickerDialog$OnTimeZoneSetListener");

			IntPtr id_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_;
			static Delegate cb_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_;
#pragma warning disable 0169
			static Delegate GetOnTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_Handler ()
			{
				if (cb_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ == null)
					cb_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_);
				return cb_onTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_;
			}

			/// <summary>
			/// Java's onTimeZoneSet on a C#-implemented listener lands here; the managed
			/// implementer and argument are resolved from borrowed handles, then invoked.
			/// </summary>
			static void n_OnTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_ (IntPtr jnienv, IntPtr native__this, IntPtr native_tzi)
			{
				global::BetterPickers.TimeZonePickers.TimeZonePickerDialog.IOnTimeZoneSetListener __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZonePickerDialog.IOnTimeZoneSetListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::BetterPickers.TimeZonePickers.TimeZoneInfo tzi = global::Java.Lang.Object.GetObject<global::BetterPickers.TimeZonePickers.TimeZoneInfo> (native_tzi, JniHandleOwnership.DoNotTransfer);
				__this.OnTimeZoneSet (tzi);
			}
#pragma warning restore 0169
		}

		/// <summary>
		/// Java-side class whose onTimeZoneSet calls feed the TimeZoneSet event.
		/// </summary>
		[Register ("mono/com/zennovia/betterpickers/timezonepicker/TimeZonePickerDialog_OnTimeZoneSetListenerImplementor")]
		internal sealed class IOnTimeZoneSetListenerImplementor : global::Java.Lang.Object, global::BetterPickers.TimeZonePickers.TimeZonePickerDialog.IOnTimeZoneSetListener {

			object sender;

			/// <summary>
			/// The Java peer is created by class name before the sender is stored.
			/// </summary>
			public IOnTimeZoneSetListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/zennovia/betterpickers/timezonepicker/TimeZonePickerDialog_OnTimeZoneSetListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				this.sender = sender;
			}

			/// <summary>
			/// Multicast chain built up and torn down by the event accessors.
			/// </summary>
			public EventHandler<global::BetterPickers.TimeZonePickers.TimeZonePickerDialog.TimeZoneSetEventArgs> Handler;

			public void OnTimeZoneSet (global::BetterPickers.TimeZonePickers.TimeZoneInfo tzi)
			{
				// Copying to a local first means a handler removed between the null check and the
				// call cannot cause a null invocation.
				EventHandler<global::BetterPickers.TimeZonePickers.TimeZonePickerDialog.TimeZoneSetEventArgs> __h = Handler;
				if (__h != null)
					__h (sender, new global::BetterPickers.TimeZonePickers.TimeZonePickerDialog.TimeZoneSetEventArgs (tzi));
			}

			/// <summary>
			/// The event's remove accessor uses this to decide when the Java listener should be
			/// cleared.
			/// </summary>
			internal static bool __IsEmpty (IOnTimeZoneSetListenerImplementor value)
			{
				return value.Handler == null;
			}
		}

		/// <summary>
		/// The third Register argument names the invoker used to wrap Java objects that implement
		/// this interface.
		/// </summary>
		[Register ("com/zennovia/betterpickers/timezonepicker/TimeZonePickerDialog$OnTimeZoneSetListener", "", "BetterPickers.TimeZonePickers.TimeZonePickerDialog/IOnTimeZoneSetListenerInvoker")]
		public interface IOnTimeZoneSetListener : IJavaObject {

			[Register ("onTimeZoneSet", "(Lcom/zennovia/betterpickers/timezonepicker/TimeZoneInfo;)V", "GetOnTimeZoneSet_Lcom_zennovia_betterpickers_timezonepicker_TimeZoneInfo_Handler:BetterPickers.TimeZonePickers.TimeZonePickerDialog/IOnTimeZoneSetListenerInvoker, BetterPickers")]
			void OnTimeZoneSet (global::BetterPickers.TimeZonePickers.TimeZoneInfo tzi);
		}

		/// <summary>
		/// Managed copies of the Java constants named in each Register attribute.
		/// </summary>
		[Register ("BUNDLE_START_TIME_MILLIS")]
		public const string BundleStartTimeMillis = "bundle_event_start_time";

		[Register ("BUNDLE_TIME_ZONE")]
		public const string BundleTimeZone = "bundle_event_time_zone";

	}
}
