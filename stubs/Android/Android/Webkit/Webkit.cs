// Stand-in for Mono.Android's web view (Android.Webkit): it keeps the page it was asked to load, and asks
// its client whether to load a link the person taps; nothing is fetched or rendered.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    [Register("android/webkit/WebView", DoNotGenerateAcw = true)]
    public partial class WebView : ViewGroup
    {
        WebViewClient client;

        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public WebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Url { get; private set; }
        public WebSettings Settings { get; } = new WebSettings();

        public void SetWebViewClient(WebViewClient client)
        {
            this.client = client;
        }

        /// <summary>Loads the page the app names; as on Android, the client is not asked.</summary>
        public void LoadUrl(string url)
        {
            Url = url;
            client?.OnPageFinished(this, url);
        }

        /// <summary>The person taps a link on the page: the client may take it over, else it loads.</summary>
        public void ClickLink(string url)
        {
            if (client != null && client.ShouldOverrideUrlLoading(this, url))
            {
                return;
            }
            LoadUrl(url);
        }

        public void LoadData(string data, string mimeType, string encoding)
        {
            Url = "data:" + mimeType;
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Url = baseUrl;
        }
    }

    [Register("android/webkit/WebViewClient", DoNotGenerateAcw = true)]
    public partial class WebViewClient : Java.Lang.Object
    {
        public WebViewClient()
        {
        }

        protected WebViewClient(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    [Register("android/webkit/WebSettings", DoNotGenerateAcw = true)]
    public partial class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool DomStorageEnabled { get; set; }
    }
}
