/*
 * Sets up process-wide services when the Android app starts: OnCreate configures the Universal
 * Image Loader singleton, then initializes Xamarin.Essentials.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Essentials;
using Com.Nostra13.Universalimageloader.Core;
using Com.Nostra13.Universalimageloader.Cache.Disc.Impl;
using Java.IO;
using Com.Nostra13.Universalimageloader.Utils;

namespace QuaneTo.Droid
{
    [Application()]
    public class QuaneToApp : Application
    {
        public QuaneToApp(IntPtr handle, JniHandleOwnership transfer)
           : base(handle, transfer)
        {

        }

        public QuaneToApp()
        {

        }

        public override void OnCreate()
        {
            base.OnCreate();
            File universalImageLoaderCacheDir = StorageUtils.GetOwnCacheDirectory(this, "UniversalImageLoader/Cache");
            ImageLoaderConfiguration.Builder builder = new ImageLoaderConfiguration.Builder(this);
            builder.DenyCacheImageMultipleSizesInMemory();
            // 40 * 1024 * 1024 = 41,943,040 bytes of in-memory cache.
            builder.MemoryCacheSize(40 * 1024 * 1024);
            builder.ThreadPoolSize(10);
            // UnlimitedDiskCache sets no size limit, so the cache directory can grow without
            // bound.
            builder.DiscCache(new UnlimitedDiskCache(universalImageLoaderCacheDir));
            // Init must run before any ImageLoader load or display call.
            ImageLoader.Instance.Init(builder.Build());

            // Essentials APIs need this initialization before use.
            Platform.Init(this);
        }
    }
}
