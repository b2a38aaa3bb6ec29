// Stand-in for the Universal Image Loader binding (Com.Nostra13.Universalimageloader.*): the loader's
// configuration (memory cache size, thread pool, an unlimited disk cache in a folder of the app) and
// the one loader it configures. QuaneTo.Droid configures it at start; DisplayImage.cs beside it shows images.
using Android.Content;
using Android.Runtime;
using Com.Nostra13.Universalimageloader.Cache.Disc;

namespace Com.Nostra13.Universalimageloader.Cache.Disc
{
    /// <summary>Where loaded images are kept on disk.</summary>
    public partial interface IDiskCache : IJavaObject
    {
    }
}

namespace Com.Nostra13.Universalimageloader.Cache.Disc.Impl
{
    /// <summary>A disk cache in one folder with no size limit.</summary>
    [Register("com/nostra13/universalimageloader/cache/disc/impl/UnlimitedDiskCache", DoNotGenerateAcw = true)]
    public partial class UnlimitedDiskCache : Java.Lang.Object, IDiskCache
    {
        public UnlimitedDiskCache(Java.IO.File cacheDir)
        {
            CacheDir = cacheDir;
            cacheDir.Mkdirs();
        }

        internal Java.IO.File CacheDir { get; }
    }
}

namespace Com.Nostra13.Universalimageloader.Utils
{
    [Register("com/nostra13/universalimageloader/utils/StorageUtils", DoNotGenerateAcw = true)]
    public sealed partial class StorageUtils : Java.Lang.Object
    {
        /// <summary>The folder cacheDir in the app's own cache, made if missing.</summary>
        public static Java.IO.File GetOwnCacheDirectory(Context context, string cacheDir)
        {
            var folder = new Java.IO.File(context.CacheDir, cacheDir);
            folder.Mkdirs();
            return folder;
        }
    }
}

namespace Com.Nostra13.Universalimageloader.Core
{
    [Register("com/nostra13/universalimageloader/core/ImageLoaderConfiguration", DoNotGenerateAcw = true)]
    public sealed partial class ImageLoaderConfiguration : Java.Lang.Object
    {
        ImageLoaderConfiguration(Builder builder)
        {
            Context = builder.Context;
            DenyCacheImageMultipleSizesInMemory = builder.DenyMultipleSizes;
            MemoryCacheSize = builder.MemoryCache;
            ThreadPoolSize = builder.ThreadPool;
            DiskCache = builder.DiskCache;
        }

        internal Context Context { get; }
        internal bool DenyCacheImageMultipleSizesInMemory { get; }
        internal int MemoryCacheSize { get; }
        internal int ThreadPoolSize { get; }
        internal IDiskCache DiskCache { get; }

        [Register("com/nostra13/universalimageloader/core/ImageLoaderConfiguration$Builder", DoNotGenerateAcw = true)]
        public partial class Builder : Java.Lang.Object
        {
            /// <summary>The loader's default pool: three threads.</summary>
            internal int ThreadPool = 3;
            internal int MemoryCache;
            internal bool DenyMultipleSizes;
            internal IDiskCache DiskCache;

            public Builder(Context context)
            {
                Context = context.ApplicationContext ?? context;
            }

            internal Context Context { get; }

            public Builder DenyCacheImageMultipleSizesInMemory()
            {
                DenyMultipleSizes = true;
                return this;
            }

            public Builder MemoryCacheSize(int memoryCacheSize)
            {
                MemoryCache = memoryCacheSize;
                return this;
            }

            public Builder ThreadPoolSize(int threadPoolSize)
            {
                ThreadPool = threadPoolSize;
                return this;
            }

            public Builder DiscCache(IDiskCache diskCache)
            {
                DiskCache = diskCache;
                return this;
            }

            public ImageLoaderConfiguration Build()
            {
                return new ImageLoaderConfiguration(this);
            }
        }
    }

    [Register("com/nostra13/universalimageloader/core/ImageLoader", DoNotGenerateAcw = true)]
    public partial class ImageLoader : Java.Lang.Object
    {
        ImageLoaderConfiguration configuration;

        protected ImageLoader()
        {
        }

        public static ImageLoader Instance { get; } = new ImageLoader();

        /// <summary>The first configuration stays; later ones are ignored.</summary>
        public virtual void Init(ImageLoaderConfiguration configuration)
        {
            lock (this)
            {
                if (this.configuration == null)
                {
                    this.configuration = configuration;
                }
            }
        }
    }
}
