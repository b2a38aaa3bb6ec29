/*
 * Intercepts link taps in a WebView. Links without a "?se=" query go to the external browser.
 * Links with one are downloaded into DCIM/EllevoFiles on external storage and then opened, through
 * a FileProvider URI, by whichever app handles their MIME type. A static isLoading flag lets only
 * one such download run at a time across all instances. Translation, view state, notifier and top
 * activity are resolved from Mvx on first use and then cached in fields.
 */
using System;
using System.Net;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Java.IO;
using QuaneTo.Core;
using QuaneTo.Core.Utils;
using System.IO;
using System.Linq;
using QuaneTo.DataAccess;
using AndroidX.Core.Content;
using MvvmCross.Plugins.WebBrowser;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform;
using Activity = Android.App.Activity;
using HtmlAgilityPack;

namespace QuaneTo.Droid
{
    public class CustomWebClient : WebViewClient
    {
        /// <summary>
        /// This flag is static, so it is shared by all instances; while it is true, further "?se="
        /// taps are dropped.
        /// </summary>
        private static bool isLoading;
        private Galnolio.MvvmCross.TranslatePlugin.ITranslatePlugin translate;
        private ViewState state;
        private INotificator notificator;
        private Activity context;

        private Galnolio.MvvmCross.TranslatePlugin.ITranslatePlugin Translate
        {
            get
            {
                if (this.translate == null)
                {
                    this.translate = Mvx.Resolve<Galnolio.MvvmCross.TranslatePlugin.ITranslatePlugin>();
                }

                return this.translate;
            }
        }

        private ViewState State
        {
            get
            {
                if (this.state == null)
                {
                    this.state = Mvx.Resolve<ViewState>();
                }

                return this.state;
            }
        }

        private INotificator Notificator
        {
            get
            {
                if (this.notificator == null)
                {
                    this.notificator = Mvx.Resolve<INotificator>();
                }

                return this.notificator;
            }
        }

        /// <summary>
        /// The top activity is captured on first access and reused afterwards, even if another
        /// activity has since come to the top.
        /// </summary>
        private Activity Context
        {
            get
            {
                if (this.context == null)
                {
                    var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
                    this.context = activity.Activity;
                }

                return this.context;
            }
        }

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            // If the resolved browser task is null, the link falls through to the download logic
            // below.
            if (!url.Contains("?se="))
            {
                var browserWebTask = Mvx.Resolve<IMvxWebBrowserTask>();
                if (browserWebTask != null)
                {
                    browserWebTask.ShowWebPage(WebUtility.UrlDecode(url));
                    return true;
                }
            }

            // Returning true stops the WebView from navigating, so a tap made during a download
            // does nothing at all.
            if (isLoading)
            {
                return true;
            }

            isLoading = true;
            // HTML entities such as &amp; are turned back into characters before the URL is split
            // and fetched.
            var doc = HtmlEntity.DeEntitize(url);
            try
            {
                // Without storage permission the tap is consumed and nothing is downloaded.
                if (!AndroidPermissionChecker.CheckIfUserGrantPermission(Context, Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage))
                {
                    isLoading = false;
                    return true;
                }

                var dir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim);


                // If the DCIM directory is null, this becomes the root path "/EllevoFiles".
                var pathToNewFolder = dir?.ToString() + "/EllevoFiles";
                System.IO.Directory.CreateDirectory(pathToNewFolder);

                // Example: a link ending /files/My%20Report?se=abc splits to .../My%20Report.
                // Decoding gives "My Report", GetFileName keeps "My Report", and the space becomes
                // "My_Report". Having no extension, it ends up as "My_Report.jpeg".
                var name = doc.Split(new[] { "?se=" }, StringSplitOptions.None).FirstOrDefault();
                name = WebUtility.UrlDecode(name);
                var fileName = System.IO.Path.GetFileName(name).Replace(" ", "_");
                if (!System.IO.Path.HasExtension(fileName))
                {
                    fileName += ".jpeg";
                }
                var path = System.IO.Path.Combine(pathToNewFolder, fileName);
                // The MIME type comes from the final extension, so the .jpeg default also decides
                // which viewer app is offered.
                var mimeType = MimeTypeHelper.GetMimeType(path);
                var wc = new WebClient();
                // The handler runs after OpenReadAsync finishes, and it checks permission again
                // before writing.
                wc.OpenReadCompleted += async (s, e) =>
                {
                    if (!AndroidPermissionChecker.CheckIfUserGrantPermission(Context, Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage))
                    {
                        isLoading = false;
                        return;
                    }

                    if (e.Error != null)
                    {
                        this.State.CurrentViewModel?.ProgressView.Hide();
                        Logger.Instance.SendLog(e.Error);
                        System.Console.WriteLine("ERROR: " + e.Error.Message);
                        Notificator.ShowAlert(Translate.GetText("DownloadError"), Translate.GetText("DownloadErrorInternetConnection"), Translate.GetText("Ok"));
                        isLoading = false;
                        return;
                    }

                    if (e.Cancelled)
                    {
                        this.State.CurrentViewModel?.ProgressView.Hide();
                        Logger.Instance.SendLog("Storage file download Cancelled", "CustomWebClient.ShouldOverrideUrlLoading()");
                        System.Console.WriteLine("Storage file download Cancelled");
                        isLoading = false;
                        return;
                    }

                    try
                    {
                        // FileMode.Create overwrites any earlier download that has the same file
                        // name.
                        using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
                        {
                            await e.Result.CopyToAsync(fileStream);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        this.State.CurrentViewModel?.ProgressView.Hide();
                        Logger.Instance.SendLog(ex);
                        Notificator.ShowAlert(Translate.GetText("DownloadError"), Translate.GetText("DownloadErrorInternetConnection"), Translate.GetText("Ok"));
                        isLoading = false;
                        return;
                    }


                    System.IO.Directory.GetFiles(pathToNewFolder);
                    this.State.CurrentViewModel?.ProgressView.Hide();
                    // Must point at the same DCIM/EllevoFiles path written above, or the
                    // provider URI names a missing file.
                    var file = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim), "EllevoFiles/" + fileName);
                    // The authority is the package name plus ".provider". It must match the
                    // FileProvider the app declares, and the file must lie under a path that
                    // provider exposes.
                    var uri = FileProvider.GetUriForFile(Application.Context, $"{Context.PackageName}.provider", file);

                    var intent = new Intent();
                    intent.SetAction(Intent.ActionView);
                    intent.SetDataAndType(uri, mimeType);
                    // GrantReadUriPermission lets the viewer app read the content URI. NewTask is
                    // needed because the activity is started from the application context rather
                    // than from an activity.
                    intent.SetFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.NewTask);

                    try
                    {
                        Application.Context.StartActivity(intent);
                    }
                    catch (ActivityNotFoundException)
                    {
                        Notificator.ShowAlert(Translate.GetText("OpenError"), string.Format(Translate.GetText("OpenErrorMissingApp"), fileName, System.IO.Path.GetExtension(fileName)), Translate.GetText("Ok"));
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.SendLog(ex);
                        Notificator.ShowAlert(Translate.GetText("OpenError"), string.Format(Translate.GetText("OpenErrorUnknown"), fileName), Translate.GetText("Ok"));
                    }

                    isLoading = false;
                };
                // A malformed URL makes the Uri constructor throw; the catch below then opens the
                // link in the browser instead.
                wc.OpenReadAsync(new Uri(doc));
                this.State.CurrentViewModel?.ProgressView.Show();

                return true;
            }
            catch (Exception ex)
            {
                // Any failure before the download starts clears the progress view, logs the error
                // and falls back to the external browser.
                this.State.CurrentViewModel?.ProgressView.Hide();
                Logger.Instance.SendLog(ex);
                var browserWebTask = Mvx.Resolve<IMvxWebBrowserTask>();
                if (browserWebTask != null)
                {
                    browserWebTask.ShowWebPage(WebUtility.UrlDecode(doc));
                }

                isLoading = false;
            }

            // Every path through this method returns true, so the WebView never loads a link
            // itself.
            return true;
        }

    }
}
