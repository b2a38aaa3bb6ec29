// Stand-in for Mono.Android's java.io.File (Java.IO.File): a path on the local disk.
using System;
using Android.Runtime;

namespace Java.IO
{
    [Register("java/io/File", DoNotGenerateAcw = true)]
    public partial class File : Java.Lang.Object
    {
        public File(string pathname)
        {
            Path = pathname;
        }

        public File(File parent, string child) : this(System.IO.Path.Combine(parent.Path, child))
        {
        }

        public File(string parent, string child) : this(System.IO.Path.Combine(parent, child))
        {
        }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path);
        /// <summary>
        /// Java gives null for a bare name such as "a.txt"; here the full path is resolved first,
        /// which gives its directory.
        /// </summary>
        public string Parent => System.IO.Path.GetDirectoryName(AbsolutePath);

        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
        public bool IsDirectory => System.IO.Directory.Exists(Path);
        public long Length() => System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0;

        public bool Mkdirs()
        {
            if (System.IO.Directory.Exists(Path))
            {
                return false;
            }
            System.IO.Directory.CreateDirectory(Path);
            return true;
        }

        public bool Delete()
        {
            if (System.IO.File.Exists(Path))
            {
                System.IO.File.Delete(Path);
                return true;
            }
            if (System.IO.Directory.Exists(Path))
            {
                // Java's delete returns false for a directory that is not empty, where
                // Directory.Delete throws IOException.
                System.IO.Directory.Delete(Path);
                return true;
            }
            return false;
        }

        public File[] ListFiles()
        {
            if (!System.IO.Directory.Exists(Path))
            {
                return null;
            }
            return Array.ConvertAll(System.IO.Directory.GetFileSystemEntries(Path), entry => new File(entry));
        }

        public override string ToString() => Path;
    }
}
