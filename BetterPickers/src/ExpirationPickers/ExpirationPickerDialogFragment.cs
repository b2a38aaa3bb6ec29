/*
 * Binds a Java expiration-picker dialog fragment to a managed AndroidX DialogFragment subclass,
 * and declares the handler interface it calls back with three ints. The Java class is looked up by
 * name once and cached. ThresholdClass and ThresholdType pass that class and this managed type to
 * the base binding.
 */
using System;
using Android.Runtime;

namespace BetterPickers.ExpirationPickers {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.doomonafireball.betterpickers.expirationpicker']/class[@name='ExpirationPickerDialogFragment']"
	[Register ("com/doomonafireball/betterpickers/expirationpicker/ExpirationPickerDialogFragment", DoNotGenerateAcw=true)]
	public partial class ExpirationPickerDialogFragment : global::AndroidX.Fragment.App.DialogFragment {

		/// <summary>
		/// Zero until class_ref is first read; FindClass then fills it by ref, and later reads
		/// reuse it.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get { return JNIEnv.FindClass ("com/doomonafireball/betterpickers/expirationpicker/ExpirationPickerDialogFragment", ref java_class_handle); }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ExpirationPickerDialogFragment); }
		}

		protected ExpirationPickerDialogFragment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.doomonafireball.betterpickers.expirationpicker']/interface[@name='ExpirationPickerDialogFragment.ExpirationPickerDialogHandler']"
		[Register ("com/doomonafireball/betterpickers/expirationpicker/ExpirationPickerDialogFragment$ExpirationPickerDialogHandler", "", "BetterPickers.ExpirationPickers.ExpirationPickerDialogFragment/IExpirationPickerDialogHandlerInvoker")]
		public partial interface IExpirationPickerDialogHandler : IJavaObject {

			/// <summary>
			/// JNI signature (III)V means three int arguments and no return value; the connector
			/// string routes Java calls to managed implementers.
			/// </summary>
			[Register ("onDialogExpirationSet", "(III)V", "GetOnDialogExpirationSet_IIIHandler:BetterPickers.ExpirationPickers.ExpirationPickerDialogFragment/IExpirationPickerDialogHandlerInvoker, BetterPickers")]
			void OnDialogExpirationSet (int p0, int p1, int p2);
		}
	}
}
