/*
 * Implements IDeviceInformation for Android. The device ID, name, OS version, phone-or-tablet
 * idiom and app version are read in one pass on first access to any of them, then cached in
 * fields. Model, Platform, CurrentLanguage and IsDeviceRooted are computed on every call, and
 * IsDeviceRooted defers to RootHelper. Initalize is public, so calling it again rereads every
 * cached value.
 */
using System;
using System.Text;
using Galnolio.MvvmCross.Core;
using Android.Content;
using Android.Provider;
using Java.Util;
using Android.OS;
using Android.App;
using Android.Content.PM;

namespace QuaneTo.Droid
{
    public class DeviceInformation : IDeviceInformation
    {
        /// <summary>
        /// Stays false until Initalize reaches its last line. If any read throws, the flag stays
        /// false and the next cached getter tries again.
        /// </summary>
        bool isInitialized;
        string id;
        string name;
        string system;
        string systemVersion;
        IdiomType idiom;
        string releaseVersion;
        string buildVersion;

        public DeviceInformation()
        {
            isInitialized = false;
        }

        public bool IsDeviceRooted
        {
            get 
            {
                return QuaneTo.Droid.RootHelper.IsDeviceRooted;
            }
        }

        #region IDeviceInformation implementation

        public string ID
        {
            get
            {
                if (!isInitialized) Initalize();
                return id;
            }
        }

        public string Model
        {
            get
            {
                return Android.OS.Build.Model;
            }
        }

        public string Name
        {
            get
            {
                if (!isInitialized) Initalize();
                return name;
            }
        }

        public string System
        {
            get
            {
                if (!isInitialized) Initalize();
                return system;
            }
        }

        public string SystemVersion
        {
            get
            {
                if (!isInitialized) Initalize();
                return systemVersion;
            }
        }

        public PlatformType Platform
        {
            get
            {
                return PlatformType.Droid;
            }
        }

        public IdiomType Idiom
        {
            get
            {
                if (!isInitialized) Initalize();
                return idiom;
            }
        }

        public string CurrentLanguage
        {
            get
            {
                return Locale.Default.Language;
            }
        }
        public string ReleaseVersion
        {
            get
            {
                if (!isInitialized) Initalize();
                return releaseVersion;
            }
        }
        public string BuildVersion
        {
            get
            {
                if (!isInitialized) Initalize();
                return buildVersion;
            }
        }
        #endregion


        /// <summary>
        /// Fills every cached field first and sets the flag last, so no getter can see it set with
        /// fields still empty.
        /// </summary>
        public void Initalize() 
        {
            Context ctx = Application.Context;
            // The device ID is the secure Android ID setting, read through the application
            // context's content resolver.
            id = Android.Provider.Settings.Secure.GetString(ctx.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            name = Android.OS.Build.Model;
            system = "Android";
            systemVersion = Android.OS.Build.VERSION.Release;
            
            // Idiom follows the isTablet boolean resource, which can differ by resource
            // configuration; anything not flagged as a tablet counts as Phone.
            if (ctx.Resources.GetBoolean(Resource.Boolean.isTablet))
            {
                idiom = IdiomType.Pad;
            }
            else 
            {
                idiom = IdiomType.Phone;
            }

            // Flags 0 requests only basic package info. VersionName becomes the release version,
            // and the integer VersionCode as text becomes the build version.
            Android.Content.PM.PackageInfo pi = ctx.PackageManager.GetPackageInfo(ctx.PackageName, 0);
            releaseVersion = pi.VersionName;
            buildVersion = pi.VersionCode.ToString();
            
            isInitialized = true;
        }
    }
}
