/*
 * Wraps a Java date-picker dialog fragment for managed code. The Java class handle is found once
 * and cached, and it serves both the ThresholdClass/ThresholdType pair that drives dispatch and
 * the constructor and Initialize lookups. The default constructor creates and binds a new Java
 * object, and Initialize then forwards a listener and three ints to it. Two nested listener
 * interfaces and DateSetEventArgs carry the callbacks and their arguments.
 */
using System;
using Android.Runtime;

namespace BetterPickers.CalendarDatePickers {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.zennovia.betterpickers.calendardatepicker']/class[@name='CalendarDatePickerDialog']"
	[Register ("com/zennovia/betterpickers/calendardatepicker/CalendarDatePickerDialog", DoNotGenerateAcw=true)]
	public partial class CalendarDatePickerDialog : global::AndroidX.Fragment.App.DialogFragment {

		/// <summary>
		/// Cached JNI class handle; FindClass fills it on the first access to class_ref, and later
		/// accesses reuse it.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get { return JNIEnv.FindClass ("com/zennovia/betterpickers/calendardatepicker/CalendarDatePickerDialog", ref java_class_handle); }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the base wrapper which Java class and managed type
		/// this wrapper stands for. Members compare GetType() with ThresholdType to choose between
		/// virtual and nonvirtual calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (CalendarDatePickerDialog); }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer states whether the wrapper takes over the given
		/// reference.
		/// </summary>
		protected CalendarDatePickerDialog (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		[Register (".ctor", "()V", "")]
		public CalendarDatePickerDialog () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle is already set, a Java object is already bound to this wrapper, so no
			// second one is created.
			if (Handle != IntPtr.Zero)
				return;

			// For a managed subclass, the instance is created from GetType(), so the subclass's
			// own Java class is instantiated instead of the plain dialog class.
			if (GetType () != typeof (CalendarDatePickerDialog)) {
				SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V", new JValue [0]), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "()V", new JValue [0]);
				return;
			}

			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// Allocation and construction are split, with SetHandle binding the new local
			// reference in between, so the wrapper holds its handle before FinishCreateInstance
			// runs the Java constructor.
			SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue [0]), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, new JValue [0]);
		}

		/// <summary>
		/// Cached ID for initialize; it stays zero until the first Initialize call looks it up.
		/// </summary>
		static IntPtr id_initialize_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateSetListener_III;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.calendardatepicker']/class[@name='CalendarDatePickerDialog']/method[@name='initialize' and count(parameter)=4]"
		[Register ("initialize", "(Lcom/zennovia/betterpickers/calendardatepicker/CalendarDatePickerDialog$OnDateSetListener;III)V", "")]
		public unsafe void Initialize (IOnDateSetListener p0, int p1, int p2, int p3)
		{
			if (id_initialize_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateSetListener_III == IntPtr.Zero)
				id_initialize_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateSetListener_III = JNIEnv.GetMethodID (class_ref, "initialize", "(Lcom/zennovia/betterpickers/calendardatepicker/CalendarDatePickerDialog$OnDateSetListener;III)V");
			// Four slots: the listener reference followed by the three ints, in the order given by
			// the (Listener;III) signature.
			JValue* __args = stackalloc JValue [4];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			// This member always calls virtually, with no threshold check.
			JNIEnv.CallVoidMethod (Handle, id_initialize_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_OnDateSetListener_III, __args);
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.zennovia.betterpickers.calendardatepicker']/interface[@name='CalendarDatePickerDialog.OnDateChangedListener']"
		[Register ("com/zennovia/betterpickers/calendardatepicker/CalendarDatePickerDialog$OnDateChangedListener", "", "BetterPickers.CalendarDatePickers.CalendarDatePickerDialog/IOnDateChangedListenerInvoker")]
		public partial interface IOnDateChangedListener : IJavaObject {

			[Register ("onDateChanged", "()V", "GetOnDateChangedHandler:BetterPickers.CalendarDatePickers.CalendarDatePickerDialog/IOnDateChangedListenerInvoker, BetterPickers")]
			void OnDateChanged ();
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.zennovia.betterpickers.calendardatepicker']/interface[@name='CalendarDatePickerDialog.OnDateSetListener']"
		[Register ("com/zennovia/betterpickers/calendardatepicker/CalendarDatePickerDialog$OnDateSetListener", "", "BetterPickers.CalendarDatePickers.CalendarDatePickerDialog/IOnDateSetListenerInvoker")]
		public partial interface IOnDateSetListener : IJavaObject {

			[Register ("onDateSet", "(Lcom/zennovia/betterpickers/calendardatepicker/CalendarDatePickerDialog;III)V", "GetOnDateSet_Lcom_zennovia_betterpickers_calendardatepicker_CalendarDatePickerDialog_IIIHandler:BetterPickers.CalendarDatePickers.CalendarDatePickerDialog/IOnDateSetListenerInvoker, BetterPickers")]
			void OnDateSet (CalendarDatePickerDialog p0, int p1, int p2, int p3);
		}

		public partial class DateSetEventArgs : global::System.EventArgs {

			/// <summary>
			/// Stores the four onDateSet arguments exactly as given; the properties below expose
			/// them read-only, and nothing is validated.
			/// </summary>
			public DateSetEventArgs (CalendarDatePickerDialog p0, int p1, int p2, int p3)
			{
				this.p0 = p0;
				this.p1 = p1;
				this.p2 = p2;
				this.p3 = p3;
			}

			CalendarDatePickerDialog p0;
			public CalendarDatePickerDialog P0 {
				get { return p0; }
			}

			int p1;
			public int P1 {
				get { return p1; }
			}

			int p2;
			public int P2 {
				get { return p2; }
			}

			int p3;
			public int P3 {
				get { return p3; }
			}
		}
	}
}
