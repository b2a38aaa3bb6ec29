using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Webkit;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Web view that shows the PDF at PdfUrl, a web address or a path of a downloaded file; links
    /// in it go through CustomWebClient.
    /// </summary>
    public class BindableWebView : WebView
    {
        private string pdfUrl;

        public BindableWebView(Context context) : base(context)
        {
            Setup();
        }

        public BindableWebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Setup();
        }

        public BindableWebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Setup();
        }

        public string PdfUrl
        {
            get { return pdfUrl; }
            set
            {
                pdfUrl = value;
                // A path without a scheme is a file on the device.
                LoadUrl(pdfUrl.Contains("://") ? pdfUrl : "file://" + pdfUrl);
            }
        }

        private void Setup()
        {
            Settings.JavaScriptEnabled = true;
            Settings.BuiltInZoomControls = true;
            Settings.LoadWithOverviewMode = true;
            Settings.UseWideViewPort = true;
            SetWebViewClient(new CustomWebClient());
        }
    }
}
