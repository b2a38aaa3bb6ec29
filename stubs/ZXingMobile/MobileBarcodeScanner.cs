// Stand-in for ZXing.Net.Mobile's Android scanner (ZXing.Mobile.MobileBarcodeScanner and its options):
// the scanner screen that points the camera at a code. What the camera reads is asked of the person at
// the host (Android.App.HostInput); an empty answer is the scan cancelled (no result). The result is
// ZXing.Net's own Result.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
    }

    public class MobileBarcodeScanner
    {
        /// <summary>The application the scanner screen runs in.</summary>
        static Application application;

        public static void Initialize(Application app)
        {
            application = app;
        }

        /// <summary>
        /// The scanner is a screen of its own: the screen that asked pauses while the person types the
        /// code, and resumes when the scanner closes, after the result is handed back on the UI loop.
        /// </summary>
        public Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            var scanned = new TaskCompletionSource<Result>();
            Task.Run(() =>
            {
                var close = AndroidSystem.Cover();
                var formats = options?.PossibleFormats ?? new List<BarcodeFormat>();
                var named = formats.Count == 0 ? "any code" : string.Join(", ", formats);
                var text = HostInput.Read($"[barcode scanner] the camera reads ({named}); type the code (empty: cancel)");
                var format = formats.Count > 0 ? formats.First() : BarcodeFormat.QR_CODE;
                var result = string.IsNullOrEmpty(text) ? null : new Result(text, Encoding.UTF8.GetBytes(text), new ResultPoint[0], format);
                AndroidSystem.RunOnUiThread(() =>
                {
                    scanned.SetResult(result);
                    close();
                });
            });
            return scanned.Task;
        }
    }
}
