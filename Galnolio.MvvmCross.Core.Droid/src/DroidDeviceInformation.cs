/*
 * Reports device and app details on Android through IDeviceInformation, reading most of them
 * lazily. The cached properties each call Initalize while isInitialized is false. Initalize fills
 * every backing field from Android settings, Build, a resource flag and the package info, then
 * sets the flag so later reads return the stored values. Model, Platform and CurrentLanguage skip
 * the cache and read their sources on each call.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Telephony;
using Java.Util;
using Android.App;
using Android.Provider;

namespace Galnolio.MvvmCross.Core.Droid
{
    public class DroidDeviceInformation : IDeviceInformation
    {
        /// <summary>
        /// False until Initalize finishes; the guarded getters check it and call Initalize only
        /// while it is false.
        /// </summary>
        private bool isInitialized;
        private string id;
        private string name;
        private string system;
        private string systemVersion;
        private IdiomType idiom;
        private string releaseVersion;
        private string buildVersion;

        public DroidDeviceInformation()
        {
            isInitialized = false;
        }
            
        public string ID
        {
            get
            {
                if (!isInitialized)
                {
                    Initalize();
                }
                return this.id;
            }
        }

        public string Model
        {
            get
            {
                return Build.Model;
            }
        }

        public string Name
        {
            get
            {
                if (!isInitialized)
                {
                    Initalize();
                }
                return this.name;
            }
        }

        public string System
        {
            get
            {
                if (!isInitialized)
                {
                    Initalize();
                }
                return this.system;
            }
        }

        public string SystemVersion
        {
            get
            {
                if (!isInitialized)
                {
                    Initalize();
                }
                return this.systemVersion;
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
                if (!isInitialized)
                {
                    Initalize();
                }
                return this.idiom;
            }
        }

        public string CurrentLanguage
        {
            get
            {
                // Read on every call from the default locale, so it reflects a locale change made
                // after construction; the value is a language code such as en.
                return Locale.Default.Language;
            }
        }

        public string ReleaseVersion
        {
            get
            {
                if (!isInitialized)
                {
                    Initalize();
                }
                return this.releaseVersion;
            }
        }

        public string BuildVersion
        {
            get
            {
                if (!isInitialized)
                {
                    Initalize();
                }
                return this.buildVersion;
            }
        }

        public bool IsDeviceRooted
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public void Initalize()
        {
            var context = Application.Context;
            // Settings.Secure.AndroidId is the device identifier Android exposes through the
            // content resolver.
            this.id = Settings.Secure.GetString(context.ContentResolver, Settings.Secure.AndroidId);
            this.name = Build.Model;
            this.system = "Android";
            this.systemVersion = Build.VERSION.Release;
            // The app's isTablet boolean resource decides the idiom: true gives Pad, false gives
            // Phone.
            if (context.Resources.GetBoolean(Resource.Boolean.isTablet))
            {
                this.idiom = IdiomType.Pad;
            }
            else
            {
                this.idiom = IdiomType.Phone;
            }

            var packageManager = context.PackageManager;
            // Flags of 0 request only the basic package info, which already carries the version
            // name and code.
            var packageInfo = packageManager.GetPackageInfo(context.PackageName, 0);
            this.releaseVersion = packageInfo.VersionName;
            // VersionCode is an integer, so a code of 42 is stored as the string "42".
            this.buildVersion = packageInfo.VersionCode.ToString();
            // Set last, so if any earlier step throws, the flag stays false and the next guarded
            // getter runs Initalize again.
            isInitialized = true;
        }
    }
}
