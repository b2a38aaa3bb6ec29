/*
 * Wraps the Java ZeroTopPaddingTextView as a TextView for C# code, with the same cached class
 * lookup.
 */
using System;
using Android.Runtime;

namespace BetterPickers.Widgets {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.zennovia.betterpickers.widget']/class[@name='ZeroTopPaddingTextView']"
	[Register ("com/zennovia/betterpickers/widget/ZeroTopPaddingTextView", DoNotGenerateAcw=true)]
	public partial class ZeroTopPaddingTextView : global::Android.Widget.TextView {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get { return JNIEnv.FindClass ("com/zennovia/betterpickers/widget/ZeroTopPaddingTextView", ref java_class_handle); }
		}

		/// <summary>
		/// Compared with the instance's own type: for a C# subclass, calls to inherited Java
		/// methods are made non-virtually against this class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ZeroTopPaddingTextView); }
		}

		protected ZeroTopPaddingTextView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
