/*
 * Checks that FileService.GetBase64FromPath, given only a file name, reads that file from the
 * Camera folder under the public DCIM directory and returns its bytes as Base64, here three known
 * bytes.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace QuaneTo.Droid.Tests
{
    [Collection("Mvx")]
    public class FileServiceTests : Device
    {
        [Fact]
        public async Task AMediaFileNamedAloneIsReadFromTheCameraFolder()
        {
            var camera = Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath, "Camera");
            Directory.CreateDirectory(camera);
            File.WriteAllBytes(Path.Combine(camera, "EllevoPhoto20261213101500.jpg"), new byte[] { 1, 2, 3 });

            var base64 = await new FileService().GetBase64FromPath("EllevoPhoto20261213101500.jpg");

            Assert.Equal(Convert.ToBase64String(new byte[] { 1, 2, 3 }), base64);
        }
    }
}
