// Stand-in for Mono.Android's storage locations (Android.OS.Environment) and the app's own folders
// (Context.FilesDir, CacheDir, GetExternalFilesDir): the stand-in device's storage is a folder on the
// host machine, AndroidSystem.StorageRoot.
using System;
using System.IO;
using Android.Runtime;

namespace Android.OS
{
    [Register("android/os/Environment", DoNotGenerateAcw = true)]
    public partial class Environment : Java.Lang.Object
    {
        public static string DirectoryDcim => "DCIM";
        public static string DirectoryDocuments => "Documents";
        public static string DirectoryPictures => "Pictures";
        public static string DirectoryDownloads => "Download";

        public static Java.IO.File ExternalStorageDirectory => Folder(Path.Combine(App.AndroidSystem.StorageRoot, "sdcard"));

        /// <summary>
        /// The folder is created here, unlike Android, where this public directory may not exist
        /// yet and the caller must create it.
        /// </summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return Folder(Path.Combine(ExternalStorageDirectory.Path, type));
        }

        internal static Java.IO.File Folder(string path)
        {
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
}

namespace Android.App
{
    public static partial class AndroidSystem
    {
        /// <summary>The stand-in device's storage: a folder of the host machine.</summary>
        public static string StorageRoot { get; set; } =
            Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "android-stand-in");
    }
}

namespace Android.Content
{
    public abstract partial class Context
    {
        string AppFolder(string name) => Path.Combine(App.AndroidSystem.StorageRoot, "data", PackageName ?? "app", name);

        public virtual Java.IO.File FilesDir => Android.OS.Environment.Folder(AppFolder("files"));

        public virtual Java.IO.File CacheDir => Android.OS.Environment.Folder(AppFolder("cache"));

        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            var root = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "Android", "data", PackageName ?? "app", "files");
            return Android.OS.Environment.Folder(type == null ? root : Path.Combine(root, type));
        }

        /// <summary>The stand-in device grants every permission.</summary>
        public virtual Android.Content.PM.Permission CheckSelfPermission(string permission)
        {
            return Android.Content.PM.Permission.Granted;
        }
    }
}
