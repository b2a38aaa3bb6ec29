/*
 * Reads a barcode either with the camera through ZXing or with a Zebra device's laser scanner, and
 * wraps the text in an AdvancedScannerResult. Each scan method has an overload that returns a
 * barcode the person already typed when autoSubmit is set, and scans only otherwise. The activity
 * both scanners use is resolved from MvvmCross on first use and then kept for later calls.
 */
using Android.Content;
using Android.Views;
using QuaneTo.Core;
using QuaneTo.Core.ViewModels;
using QuaneTo.DataAccess;
using BetterPickers.NumberPicker;
using Galnolio.MvvmCross.Logger;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using ZXing;
using ZXing.Mobile;
using Permissions = Xamarin.Essentials.Permissions;

namespace QuaneTo.Droid
{
    public class DroidScanner : IScanner
    {
        const string MWB_SDK_KEY = "YOUR_BARCODE_SDK_KEY";
        const int DECODER_EFFORT = 3;
        private Android.App.Activity currentActivity;
        private Android.App.Activity CurrentActivity
        {
            get
            {
                if (currentActivity == null)
                {
                    currentActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
                }

                return currentActivity;
            }
        }

        public async Task<AdvancedScannerResult> ScanZXing(ScanOption? scanOption = null)
        {
            try
            {
                // Initialization is repeated on every scan, using the application of the cached
                // activity.
                MobileBarcodeScanner.Initialize(CurrentActivity.Application);

                var scanner = new MobileBarcodeScanner();
                var options = new MobileBarcodeScanningOptions();

                // The BARCODE option scans 1D formats and Data Matrix, and no option (or any other
                // value) scans both QR and 1D.
                if (scanOption != null && scanOption == ScanOption.QRCODE)
                {
                    options.PossibleFormats = new List<ZXing.BarcodeFormat> { BarcodeFormat.QR_CODE };
                }
                else if (scanOption != null && scanOption == ScanOption.BARCODE)
                {
                    options.PossibleFormats = new List<ZXing.BarcodeFormat> { BarcodeFormat.All_1D, BarcodeFormat.DATA_MATRIX };

                }
                else
                {
                    options.PossibleFormats = new List<ZXing.BarcodeFormat> { BarcodeFormat.QR_CODE, BarcodeFormat.All_1D };
                }

                // When Scan returns null, the null-conditional reads below produce an
                // AdvancedScannerResult with null text rather than a null return.
                var result = await scanner.Scan(options);

                Logger.Instance.Info("Scanner Result" + result?.Text);
                return new AdvancedScannerResult(result?.Text, null);
            }
            catch (System.Exception e)
            {
                // Any exception is logged to both loggers and turned into a null return, which is
                // the only path here that returns null.
                Logger.Instance.Error("ZXing Scanner " + e.Message);
                Core.Utils.Logger.Instance.SendLog(e, LogType.IncorrectLog);
                return null;
            }
        }

        /// <summary>
        /// A barcode the person already typed is taken as it is when autoSubmit is set; otherwise
        /// the camera scans.
        /// </summary>
        public async Task<AdvancedScannerResult> ScanZXing(ScanOption? scanOption, string typedBarcode, bool autoSubmit)
        {
            if (autoSubmit && !string.IsNullOrEmpty(typedBarcode))
            {
                return new AdvancedScannerResult(typedBarcode, null);
            }

            return await ScanZXing(scanOption);
        }

        /// <summary>
        /// Reads one barcode with the device's built-in laser scanner; the scanner reads every
        /// format it is set up for, whatever the option.
        /// </summary>
        public Task<AdvancedScannerResult> ScanZebra(ScanOption? scanOption)
        {
            // The returned task completes from the scanner's callback and stays pending until a
            // scan arrives.
            var result = new TaskCompletionSource<AdvancedScannerResult>();
            // Declared before assignment so the callback can refer to the scanner it belongs to.
            ZebraScanner zebraScanner = null;
            zebraScanner = new ZebraScanner(CurrentActivity, scanData =>
            {
                // TrySetResult succeeds only for the first scan, so the laser is stopped and the
                // scanner torn down once, and later reads are dropped. An empty scanData list
                // gives null text.
                if (result.TrySetResult(new AdvancedScannerResult(scanData.FirstOrDefault()?.Data, null)))
                {
                    zebraScanner.StopLaser();
                    zebraScanner.OnDestroy();
                }
            });

            return result.Task;
        }

        public async Task<AdvancedScannerResult> ScanZebra(ScanOption? scanOption, string typedBarcode, bool autoSubmit)
        {
            if (autoSubmit && !string.IsNullOrEmpty(typedBarcode))
            {
                return new AdvancedScannerResult(typedBarcode, null);
            }

            return await ScanZebra(scanOption);
        }

        private GS1ParserResult DeserializeGS1ParserResult(string input)
        {
            try
            {
                // Any deserialization exception, such as input that is not valid JSON for
                // GS1ParserResult, yields null instead of propagating.
                return JsonConvert.DeserializeObject<GS1ParserResult>(input);
            }
            catch
            {
                return null;
            }
        }
    }
}
