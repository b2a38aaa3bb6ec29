// Stand-in for AndroidX core's view helpers (AndroidX.Core.View and its accessibility part): peers with
// nothing behind them, as nothing is rendered or read out.
using System;
using Android.Runtime;

namespace AndroidX.Core.View
{
    [Register("androidx/core/view/AccessibilityDelegateCompat", DoNotGenerateAcw = true)]
    public partial class AccessibilityDelegateCompat : Java.Lang.Object
    {
        /// <summary>
        /// Empty peer: none of the AndroidX delegate's overridable accessibility callbacks, such as
        /// OnInitializeAccessibilityNodeInfo, exist here.
        /// </summary>
        public AccessibilityDelegateCompat()
        {
        }

        protected AccessibilityDelegateCompat(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace AndroidX.Core.View.Accessibility
{
    [Register("androidx/core/view/accessibility/AccessibilityNodeProviderCompat", DoNotGenerateAcw = true)]
    public partial class AccessibilityNodeProviderCompat : Java.Lang.Object
    {
        /// <summary>
        /// Empty peer without CreateAccessibilityNodeInfo or PerformAction, which the AndroidX
        /// provider offers for overriding.
        /// </summary>
        public AccessibilityNodeProviderCompat()
        {
        }

        protected AccessibilityNodeProviderCompat(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    [Register("androidx/core/view/accessibility/AccessibilityNodeInfoCompat", DoNotGenerateAcw = true)]
    public partial class AccessibilityNodeInfoCompat : Java.Lang.Object
    {
        protected AccessibilityNodeInfoCompat(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace Android.Views.Accessibility
{
    [Register("android/view/accessibility/AccessibilityEvent", DoNotGenerateAcw = true)]
    public sealed partial class AccessibilityEvent : Java.Lang.Object
    {
        internal AccessibilityEvent(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
