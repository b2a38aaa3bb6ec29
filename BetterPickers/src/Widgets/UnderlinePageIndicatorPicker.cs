/*
 * Wraps the Java UnderlinePageIndicatorPicker as a View for C# code; it adds no members of its
 * own, only the class lookup and the threshold pair the binding runtime needs.
 */
using System;
using Android.Runtime;

namespace BetterPickers.Widgets {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.zennovia.betterpickers.widget']/class[@name='UnderlinePageIndicatorPicker']"
	[Register ("com/zennovia/betterpickers/widget/UnderlinePageIndicatorPicker", DoNotGenerateAcw=true)]
	public partial class UnderlinePageIndicatorPicker : global::Android.Views.View {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get { return JNIEnv.FindClass ("com/zennovia/betterpickers/widget/UnderlinePageIndicatorPicker", ref java_class_handle); }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (UnderlinePageIndicatorPicker); }
		}

		/// <summary>
		/// The runtime calls this to wrap a Java object it already holds; transfer says who
		/// releases the handle.
		/// </summary>
		protected UnderlinePageIndicatorPicker (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
