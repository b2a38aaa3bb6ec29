/*
 * Captures photos and videos, picks gallery images and saves them into the device's public
 * DCIM/Camera folder, and opens saved files in another app. The capture, pick and save methods
 * first ask for camera and/or storage permissions through AndroidPermissionChecker and throw
 * PermissionsException when these are denied. Photos pass through SaveImage, which skips names
 * already present, decodes a downscaled copy with SkiaSharp, turns it upright by its EXIF
 * orientation, optionally stamps a watermark, re-encodes it and hands the bytes to SaveStream.
 * Callers get a MediaFile holding only the file name, so OpenFile and IsFileExists rebuild the
 * full path from the same folder.
 */
using Android.Content;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Webkit;
using QuaneTo.Core;
using QuaneTo.Core.Utils;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using SkiaSharp;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

using QuaneTo.DataAccess;
using DroidStoragePermission = Xamarin.Essentials.Permissions.StorageWrite;
using Stream = System.IO.Stream;

namespace QuaneTo.Droid
{
    public class DroidMediaComponent : IMediaComponent
    {
        /// <summary>
        /// Created lazily by Picker and used here only for video capture; photos go through
        /// Xamarin.Essentials.MediaPicker.
        /// </summary>
        private Xamarin.Media.MediaPicker picker;
        private Android.App.Activity context;
        /// <summary>
        /// Target length in pixels of the shorter side of saved photos; SaveImage derives its
        /// decode scale from it.
        /// </summary>
        private const int desiredSize = 1024;

        protected Xamarin.Media.MediaPicker Picker
        {
            get
            {
                // Built on first access from the current top activity and then reused. That first
                // access also makes sure DataAccess.Constants.MediaFolder exists.
                if (picker == null)
                {
                    var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

                    picker = new Xamarin.Media.MediaPicker(activity);
                    if (!Directory.Exists(DataAccess.Constants.MediaFolder))
                    {
                        Directory.CreateDirectory(DataAccess.Constants.MediaFolder);
                    }
                }
                return picker;
            }
        }

        private Android.App.Activity Context
        {
            get
            {
                // Caches the first top activity it resolves; later activity changes do not replace
                // it.
                if (context == null)
                {
                    IMvxAndroidCurrentTopActivity mvxAndroidCurrentTopActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
                    context = mvxAndroidCurrentTopActivity.Activity;
                }

                return context;
            }
        }

        public DroidMediaComponent()
        {
            StrictMode.SetVmPolicy(new StrictMode.VmPolicy.Builder().Build());
        }

        /// <summary>
        /// Reports whether a file of this name is already in DCIM/Camera. It returns false without
        /// looking when camera or read permission is refused. When the folder is missing it creates
        /// the folder and returns false, so SaveImage treats both cases as not yet saved.
        /// </summary>
        public async Task<bool> IsFileExists(string fileName)
        {
            if (!(await AndroidPermissionChecker.CheckIfDeviceHasPermissions<Permissions.Camera, Permissions.StorageRead>()))
            {
                return false;
            }

            string dir = Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath, "Camera");

            if (Directory.Exists(dir))
            {
                var ret = File.Exists(Path.Combine(dir, fileName));
                return ret;
            }
            else
            {
                Directory.CreateDirectory(dir);
            }

            return false;
        }

        public async Task SaveStream(Stream stream, string fileName, bool isGalleryImage)
        {
            // Gallery copies need storage read and write; camera shots also need the camera. Both
            // branches raise the same Camera-type PermissionsException.
            if (isGalleryImage)
            {
                if (!(await AndroidPermissionChecker.CheckIfDeviceHasPermissions<Permissions.StorageRead, Permissions.StorageWrite>()))
                {
                    throw new PermissionsException(PermissionType.Camera);
                }
            }
            else
            {
                if (!(await AndroidPermissionChecker.CheckIfDeviceHasPermissions<Permissions.Camera, Permissions.StorageRead, DroidStoragePermission>()))
                {
                    throw new PermissionsException(PermissionType.Camera);
                }
            }

            string dir = Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath, "Camera");
            // Only the name part of fileName is kept, so a full path still lands in DCIM/Camera.
            // FileMode.Create overwrites any file of the same name.
            var outStreamPath = Path.Combine(dir, Path.GetFileName(fileName));

            using (var outStream = new FileStream(outStreamPath, FileMode.Create, FileAccess.ReadWrite))
            {
                await stream.CopyToAsync(outStream);
            }
        }

        public void OpenFile(string fileName)
        {
            var dir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath;

            dir = Path.Combine(dir, "Camera");

            var filepath = Path.Combine(dir, fileName);

            var filePath = Android.Net.Uri.Parse("file://" + filepath);

            var intent = CreateViewAction(MimeTypeHelper.GetMimeType(fileName), filePath);

            if (intent != null)
            {
                // The intent is started from the application context rather than an activity,
                // which is why CreateViewAction sets NewTask.
                Android.App.Application.Context.StartActivity(intent);
            }
        }

        /// <summary>
        /// Lets the person pick a gallery photo and stores a resized copy in DCIM/Camera. It
        /// returns null on cancellation and rethrows a permission denial. Any other failure becomes
        /// the MediaFile(true) result instead of an exception.
        /// </summary>
        public async Task<MediaFile> GalleryPicture()
        {
            try
            {
                if (!(await AndroidPermissionChecker.CheckIfDeviceHasPermissions<Xamarin.Essentials.Permissions.StorageRead, Xamarin.Essentials.Permissions.StorageWrite>()))
                {
                    throw new PermissionsException(PermissionType.Storage);
                }
                var mediaImage = await Xamarin.Essentials.MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "EllevoPhoto" + DateTime.Now.ToString("yyyyMMddhhmmss") });
                // A null result means the person closed the picker without choosing.
                if (mediaImage == null)
                {
                    return null;
                }
                var newPath = string.Empty;
                // The decode, resize and encode in SaveImage run on a pool thread. newPath is read
                // only after the await, so it holds the name assigned inside.
                await Task.Run(async () =>
                {
                    var name = Path.GetFileNameWithoutExtension(mediaImage.FullPath);
                    var extension = Path.GetExtension(mediaImage.FullPath);
                    // The "_Ellevo" suffix stores the copy under a new name, so the gallery
                    // original is never overwritten.
                    newPath = name + "_Ellevo" + extension;
                    await SaveImage(mediaImage, newPath, true);
                });

                // Only the file name is returned: picking IMG_1.jpg yields IMG_1_Ellevo.jpg, whose
                // full path callers rebuild in DCIM/Camera.
                return new MediaFile(newPath);
            }
            catch (PermissionsException ex)
            {
                throw ex;
            }
            catch (System.Threading.Tasks.TaskCanceledException ex)
            {
                return null;
            }
            catch (System.Exception ex)
            {
                return new MediaFile(true);
            }
        }

        /// <summary>
        /// Records a video of about a minute at medium quality, clears a matching .3gp from
        /// DCIM/Camera and moves the recording there. Any failure other than a permission denial
        /// ends in null. This includes a null recording, which throws on file.Path, and a target
        /// name already taken, which makes File.Move throw.
        /// </summary>
        public async Task<MediaFile> TakeMovie()
        {
            try
            {
                if (!(await AndroidPermissionChecker.CheckIfDeviceHasPermissions<Xamarin.Essentials.Permissions.Camera, Xamarin.Essentials.Permissions.StorageRead, DroidStoragePermission>()))
                {
                    throw new PermissionsException(PermissionType.Camera);
                }
                var options = new Xamarin.Media.StoreVideoOptions
                {
                    Quality = Xamarin.Media.VideoQuality.Medium,
                    DesiredLength = TimeSpan.FromMinutes(1),
                };

                var file = await Picker.TakeVideoAsync(options);
                var mediaFolder = Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath, "Camera");

                // RemoveFile runs before the move and deletes at most one .3gp whose name shares a
                // key with the recording's path.
                RemoveFile(file, mediaFolder);

                var newPath = Path.Combine(mediaFolder, Path.GetFileName(file.Path));
                System.IO.File.Move(file.Path, newPath);

                // IsMovie marks the result as a video; like the photo methods, only the file name
                // is returned.
                return new MediaFile(Path.GetFileName(newPath)) { IsMovie = true };
            }
            catch (PermissionsException ex)
            {
                throw ex;
            }
            catch (System.Threading.Tasks.TaskCanceledException ex)
            {
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Captures a photo and saves a resized copy to DCIM/Camera. The copy is named EllevoPhoto
        /// plus the current time, and the watermark text and the capture time are stamped in its
        /// corner. The camera's own file is then deleted. Cancellation gives null, a permission
        /// denial rethrows, and other failures give MediaFile(true).
        /// </summary>
        public async Task<MediaFile> TakePicture(string watemark)
        {
            try
            {
                if (!(await AndroidPermissionChecker.CheckIfDeviceHasPermissions<Xamarin.Essentials.Permissions.Camera, Xamarin.Essentials.Permissions.StorageRead, DroidStoragePermission>()))
                {
                    throw new PermissionsException(PermissionType.Camera);
                }
                string fileName = "EllevoPhoto" + DateTime.Now.ToString("yyyyMMddhhmmss");
                var mediaImage = await Xamarin.Essentials.MediaPicker.CapturePhotoAsync(new MediaPickerOptions { Title = fileName });

                if (mediaImage == null)
                {
                    return null;
                }

                // The extension comes from the captured file, so a .jpg capture is saved as
                // EllevoPhoto<time>.jpg.
                fileName += Path.GetExtension(mediaImage.FileName);

                var newPath = string.Empty;

                await Task.Run(async () =>
                {
                    newPath = fileName;
                    // Passing false makes SaveStream require the camera permission, and makes
                    // SaveImage delete the capture once it has been copied.
                    await SaveImage(mediaImage, newPath, false, watemark + " " + DateTime.Now.ToString());
                });
                return new MediaFile(newPath);
            }
            catch (PermissionsException ex)
            {
                throw ex;
            }
            catch (System.Threading.Tasks.TaskCanceledException ex)
            {
                return null;
            }
            catch (System.Exception ex)
            {
                return new MediaFile(true);
            }
        }

        /// <summary>
        /// Deletes the first .3gp in mediaFolder whose name contains the part of the recording's
        /// path between "VID_" and the last underscore. For /x/VID_abc_1.mp4, "VID_" starts at
        /// index 3, so from becomes 7, the last underscore is at 10 and the key is "abc". A path
        /// without "VID_" leaves from at -1 and nothing is deleted. Every exception is swallowed.
        /// </summary>
        private void RemoveFile(Xamarin.Media.MediaFile file, string mediaFolder)
        {
            try
            {
                var from = file.Path.IndexOf("VID_");

                if (from > 0)
                {
                    from = from + 4;
                }

                int to = file.Path.LastIndexOf("_");

                var allFile = new Java.IO.File(mediaFolder).ListFiles().ToList();

                if (from > 0 && to > 0 && (to - from) > 0)
                {
                    var keyWord = file.Path.Substring(from, to - from);

                    // A file qualifies only when its name contains both the key and ".3gp"; other
                    // files in the folder are left alone.
                    var fileToRemove = allFile.Where(f => f.Name.Contains(keyWord) && f.Name.Contains(".3gp")).FirstOrDefault();
                    if (fileToRemove != null)
                    {
                        System.IO.File.Delete(fileToRemove.Path);
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Writes a downscaled, upright, optionally watermarked copy of mediaImage to DCIM/Camera
        /// under newPath, unless a file of that name is already there. A permission denial passes
        /// through as PermissionsException; any other error is logged with both paths and rethrown.
        /// </summary>
        private async Task SaveImage(Xamarin.Essentials.FileResult mediaImage, string newPath, bool isGalleryImage, string watemark = null)
        {
            try
            {
                if (!await IsFileExists(newPath))
                {
                    using (var fileStream = await mediaImage.OpenReadAsync())
                    {
                        using (var stream = new SKManagedStream(fileStream))
                        {
                            var codec = SKCodec.Create(stream);
                            var info = codec.Info;
                            // The scale makes the shorter side desiredSize: a 3000x4000 photo
                            // gives 1024/3000, about 0.341. GetScaledDimensions returns a size the
                            // codec supports near that scale, so the result can differ slightly
                            // from 1024. Images smaller than 1024 give a scale above 1.
                            var scale = info.Width < info.Height ? (float)desiredSize / info.Width : (float)desiredSize / info.Height;
                            var scaledSize = codec.GetScaledDimensions(scale);
                            var nInfo = new SKImageInfo(scaledSize.Width, scaledSize.Height);
                            // Orientation is corrected after decoding because the EXIF tag is read
                            // from the original file path, not from the decoded pixels.
                            using (var bitmap = ChangeOrientation(SKBitmap.Decode(codec, nInfo), mediaImage.FullPath))
                            {
                                using (var surface = SKSurface.Create(bitmap.Width, bitmap.Height, SKImageInfo.PlatformColorType, SKAlphaType.Premul))
                                {
                                    var canvas = surface.Canvas;
                                    // Filling with white in Src mode before drawing means
                                    // transparent areas come out white in the saved image.
                                    canvas.DrawColor(SKColors.White, SKBlendMode.Src);
                                    using (var paint = new SKPaint())
                                    {
                                        canvas.DrawBitmap(bitmap, SKRect.Create(bitmap.Width, bitmap.Height), paint);

                                        if (!string.IsNullOrEmpty(watemark))
                                        {
                                            paint.Color = SKColors.Orange;
                                            paint.IsAntialias = true;
                                            paint.IsStroke = true;
                                            paint.TextSize = 20;
                                            // The text is drawn as an orange outline 20 px tall.
                                            // Its measured width places it right-aligned, 10 px in
                                            // from the right and bottom edges.
                                            canvas.DrawText(watemark, bitmap.Width - paint.MeasureText(watemark) - 10, bitmap.Height - 10, paint);
                                        }
                                    }

                                    var format = SKEncodedImageFormat.Jpeg;
                                    // An extension containing "png" keeps PNG output; any other
                                    // extension is saved as JPEG at quality 90.
                                    if (Path.GetExtension(mediaImage.FullPath).Contains("png"))
                                    {
                                        format = SKEncodedImageFormat.Png;
                                    }
                                    using (var pngEncodedFile = surface.Snapshot().Encode(format, 90).AsStream())
                                    {
                                        await SaveStream(pngEncodedFile, newPath, isGalleryImage);
                                    }
                                }
                            }
                        }
                    }

                    // Camera captures are deleted once copied, while a gallery original stays
                    // where it was.
                    if (!isGalleryImage && File.Exists(mediaImage.FullPath))
                    {
                        File.Delete(mediaImage.FullPath);
                    }
                }
            }
            catch (PermissionsException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                Logger.Instance.SendLog($"Error on path = {mediaImage.FullPath}, newPath = {newPath}", "Android DroidMediaComponent.SaveImage", LogType.IncorrectLog);
                Logger.Instance.SendLog(ex, LogType.IncorrectLog);
                throw ex;
            }
        }

        /// <summary>
        /// Reads the EXIF orientation tag from the file at path, with 1 (upright) when the tag is
        /// absent, and returns a rotated copy for 90, 180 and 270. Every other value, including the
        /// mirrored ones, returns the bitmap unchanged, and so does an IOException while reading
        /// the tag.
        /// </summary>
        private SKBitmap ChangeOrientation(SKBitmap bitmap, string path)
        {
            try
            {
                var orientation = new ExifInterface(path).GetAttributeInt(ExifInterface.TagOrientation, 1);

                switch (orientation)
                {
                    case ((int)Android.Media.Orientation.Rotate90):
                        return RotateImage(bitmap, 90);

                    case ((int)Android.Media.Orientation.Rotate180):
                        return RotateImage(bitmap, 180);

                    case ((int)Android.Media.Orientation.Rotate270):
                        return RotateImage(bitmap, 270);
                }
            }
            catch (Java.IO.IOException e)
            {
                System.Console.WriteLine("" + e);
            }

            return bitmap;
        }

        private SKBitmap RotateImage(SKBitmap bitmap, float angle)
        {
            // Width and height are swapped for 90 and 270 degree turns and kept for 180; the
            // translate-then-rotate below maps each angle into this box.
            var rotatedBitmap = angle == 180 ? new SKBitmap(bitmap.Width, bitmap.Height) : new SKBitmap(bitmap.Height, bitmap.Width);

            using (var surface = new SKCanvas(rotatedBitmap))
            {
                if (angle == 180)
                {
                    surface.Translate(rotatedBitmap.Width, rotatedBitmap.Height);
                }
                else if (angle == 270)
                {
                    surface.Translate(0, rotatedBitmap.Height);
                }
                else
                {
                    surface.Translate(rotatedBitmap.Width, 0);
                }
                // For 90 degrees a 4x3 source gets a 3x4 target. The canvas is first moved to
                // (3,0), and the rotation then maps source (x,y) to (3-y, x), which fills the
                // target exactly. The 270 and 180 translations move the origin to the bottom-left
                // and bottom-right corners for the same reason.
                surface.RotateDegrees(angle);
                surface.DrawBitmap(bitmap, 0, 0);
            }

            return rotatedBitmap;
        }

        /// <summary>
        /// Scales the bitmap so its longer side equals maxSize, keeping the aspect ratio; smaller
        /// images are enlarged. For 4000x3000 and maxSize 1024 the ratio is 1.333, giving 1024x768.
        /// A square image goes through the else branch and becomes maxSize by maxSize.
        /// </summary>
        public Android.Graphics.Bitmap GetResizedBitmap(Android.Graphics.Bitmap image, int maxSize)
        {
            int width = image.Width;
            int height = image.Height;

            float ratio = (float)width / (float)height;

            if (ratio > 1)
            {
                width = maxSize;
                height = (int)(width / ratio);
            }
            else
            {
                height = maxSize;
                width = (int)(height * ratio);
            }

            return Android.Graphics.Bitmap.CreateScaledBitmap(image, width, height, true);
        }

        private Intent CreateViewAction(string mimeType, Android.Net.Uri viewPath)
        {
            var intent = new Intent();
            intent.SetAction("android.intent.action.VIEW");
            // NewTask is needed because OpenFile starts this intent from the application context.
            // GrantReadUriPermission lets the receiving app read the URI.
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.GrantReadUriPermission);
            intent.SetDataAndType(viewPath, mimeType);
            // The same URI also goes into the STREAM extra for apps that read it from there.
            intent.PutExtra("android.intent.extra.STREAM", viewPath);

            return intent;
        }
    }
}
