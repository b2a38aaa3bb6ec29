using System;
using System.IO;
using Android.Media;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core;
using MvvmCross.Binding.Droid.Target;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Shows a media file kept in the public DCIM/Camera folder: a photo through the image loader,
    /// a video as its thumbnail. No file, or a broken one, clears the image.
    /// </summary>
    public class MediaFileImageBindings : MvxAndroidTargetBinding
    {
        public MediaFileImageBindings(ImageView imageView) : base(imageView)
        {
        }

        public override Type TargetType => typeof(MediaFile);

        protected override void SetValueImpl(object target, object value)
        {
            var imageView = target as ImageView;
            var file = value as MediaFile;
            if (file == null || file.IsFileBroken || string.IsNullOrEmpty(file.Name))
            {
                imageView.SetImageDrawable(null);
                return;
            }

            var dir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath;
            var path = Path.Combine(dir, "Camera", Path.GetFileName(file.Name));
            if (file.IsMovie)
            {
                imageView.SetImageBitmap(ThumbnailUtils.CreateVideoThumbnail(path, ThumbnailKind.MiniKind));
            }
            else
            {
                ImageLoader.Instance.DisplayImage("file://" + path, imageView);
            }
        }
    }
}
