// Stand-in for MvvmCross 5's WebBrowser plugin contract (MvvmCross.Plugins.WebBrowser); the platform registers it.
namespace MvvmCross.Plugins.WebBrowser
{
    public interface IMvxWebBrowserTask
    {
        void ShowWebPage(string url);
    }
}
