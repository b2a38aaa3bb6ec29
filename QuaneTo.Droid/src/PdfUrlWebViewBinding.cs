/*
 * Binds a string URL to the PdfUrl property of a BindableWebView.
 */
using System;
using Android.Net;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Platform.Droid;

namespace QuaneTo.Droid
{
    public class PdfUrlWebViewBinding : MvxAndroidTargetBinding
    {
        public PdfUrlWebViewBinding(BindableWebView webView) : base(webView)
        {
        }

        public override Type TargetType
        {
            get { return typeof(string); }
        }

        protected override async void SetValueImpl(object target, object value)
        {
            var webView = target as BindableWebView;
            var url = value as string;
            // Null or empty strings are ignored, so clearing the bound value keeps the previously
            // set URL.
            if (!string.IsNullOrEmpty(url))
            {
                webView.PdfUrl = url;
            }
        }
    }
}
