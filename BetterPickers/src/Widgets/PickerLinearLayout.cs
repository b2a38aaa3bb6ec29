/*
 * Wraps the Java PickerLinearLayout as an abstract LinearLayout for C# code; JNI looks up its
 * class once, and the threshold members name that class and type to the binding runtime.
 */
using System;
using Android.Runtime;

namespace BetterPickers.Widgets {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.zennovia.betterpickers.widget']/class[@name='PickerLinearLayout']"
	[Register ("com/zennovia/betterpickers/widget/PickerLinearLayout", DoNotGenerateAcw=true)]
	public abstract partial class PickerLinearLayout : global::Android.Widget.LinearLayout {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			// The ref argument keeps the handle once found, so later reads skip the lookup.
			get { return JNIEnv.FindClass ("com/zennovia/betterpickers/widget/PickerLinearLayout", ref java_class_handle); }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (PickerLinearLayout); }
		}

		protected PickerLinearLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
