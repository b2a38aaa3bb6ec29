/*
 * Drives a barcode-scanning screen with two input sources, a camera pipeline built on the Evsanix
 * capture library and, on devices whose manufacturer string matches one of two vendor names, a
 * hardware laser driven through ZebraScanner. OnCreate wires the buttons, picks the laser as the
 * default where it exists, and then calls InitializeScanner, which builds either a single-capture
 * or a multi-barcode tracking pipeline depending on the view model's IsMatrixPremiumScannerEnabled
 * flag. OnResume and OnPause start and stop whichever source isLaserUsed selects. Every scan
 * callback turns raw barcode text into a list of PremiumScannerResult and passes it to the view
 * model's AddBarcodeCommand. Each callback uses the shared GS1 parser and falls back to a
 * one-entry raw dictionary when parsing fails.
 */
using Android.App;
using Android.OS;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Binding.Droid.BindingContext;
using QuaneTo.Core;
using Evsanix.DataCapture.Barcode.Tracking.Capture;
using Android.Widget;
using Android.Views;
using System.Collections.Generic;
using Evsanix.DataCapture.Barcode.Capture;
using Evsanix.DataCapture.Barcode.Data;
using Evsanix.DataCapture.Core.Source;
using Evsanix.DataCapture.Core.UI;
using Evsanix.DataCapture.Core.Common.Feedback;
using Evsanix.DataCapture.Core.Capture;
using Evsanix.DataCapture.Core.Data;
using Evsanix.DataCapture.Parser;
using Evsanix.DataCapture.Core.UI.Style;
using Evsanix.DataCapture.Barcode.UI.Overlay;
using MvvmCross.Binding.Droid.Views;
using System;
using Android.Support.V4.App;
using AndroidSwipeLayout;
using System.Linq;
using Evsanix.DataCapture.Barcode.Tracking.Data;
using Evsanix.DataCapture.Barcode.Tracking.UI.Overlay;
using static Symbol.XamarinEMDK.Barcode.ScanDataCollection;
using Android.Runtime;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// Orientation follows the device sensor. The class implements the capture, tracking and
    /// tracking-overlay listener interfaces itself, so the library calls back into this activity
    /// directly.
    /// </summary>
    [Activity(Label = "PremiumScannerAcitivity",
    ScreenOrientation = Android.Content.PM.ScreenOrientation.Sensor)]
    public class PremiumScannerActivity : BasicActivity<PremiumScannerViewModel>, IBarcodeTrackingListener, IBarcodeCaptureListener, IBarcodeTrackingBasicOverlayListener
    {
        const string appKey = "EVSANIX_LICENSE_KEY_PLACEHOLDER";
        /// <summary>
        /// premiumAppKey licenses the context in the single-capture pipeline and matrixAppKey the
        /// context in the tracking pipeline.
        /// </summary>
        const string premiumAppKey = "EVSANIX_PREMIUM_LICENSE_KEY_PLACEHOLDER";
        const string matrixAppKey = "EVSANIX_MATRIX_LICENSE_KEY_PLACEHOLDER";

        /// <summary>
        /// Created only on devices that pass the manufacturer check in OnCreate and null elsewhere,
        /// which is why the lifecycle methods test it before use.
        /// </summary>
        ZebraScanner zebraScanner;
        /// <summary>
        /// Chooses the source that OnResume and OnPause start and stop. The button handler flips
        /// it, and OnCreate sets it to true on laser-capable devices.
        /// </summary>
        bool isLaserUsed = false;

        const int cameraPermissionRequest = 0;

        /// <summary>
        /// Looks the view up on first access and caches it in the backing field, so later accesses
        /// skip FindViewById.
        /// </summary>
        private Button ZebraButton => zebraButton ?? (zebraButton = FindViewById<Button>(Resource.Id.zebraButton));
        private Button zebraButton;

        private RelativeLayout LaserPlaceholder => laserPlaceholder ?? (laserPlaceholder = FindViewById<RelativeLayout>(Resource.Id.laserPlaceholder));
        private RelativeLayout laserPlaceholder;

        /// <summary>
        /// Assigned only by the tracking initialisation, which adds the capture view to it.
        /// </summary>
        private RelativeLayout scannerPlaceholder;

        private FrameLayout BulbButton => bulbButton ?? (bulbButton = FindViewById<FrameLayout>(Resource.Id.bulbButton));
        private FrameLayout bulbButton;

        /// <summary>
        /// Which list is bound depends on UndefinedKeysMode at creation. OnResume walks its rows to
        /// close open swipe layouts.
        /// </summary>
        private MvxListView mvxListView;

        /// <summary>
        /// Only one of these two is created, chosen by IsMatrixPremiumScannerEnabled in
        /// InitializeScanner. StartCamera and StopCamera read the same flag to decide which one to
        /// toggle.
        /// </summary>
        private BarcodeCapture barcodeCapture;
        private BarcodeTracking barcodeTracking;



        /// <summary>
        /// Brush taken from the tracking overlay at setup and handed back for every tracked barcode
        /// in BrushForTrackedBarcode.
        /// </summary>
        private Brush defaultBrush;
        /// <summary>
        /// Stays null when the device has no default camera, so every camera call after
        /// initialisation goes through the null-conditional operator.
        /// </summary>
        private Camera camera;
        private DataCaptureContext dataCaptureContext;

        /// <summary>
        /// GS1 application-identifier parser, shared by the laser callback and both camera
        /// listeners. It is created in either initialisation path.
        /// </summary>
        private Parser parser;

        /// <summary>
        /// There is reason to preform inizialization when activity is being created, because
        /// pages are loaded to fast and half of instruction is called during the transition.
        /// Because of that all error happens when scanning view is displayed, but that is to late.
        /// Activity are loaded on start on application.
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Any exception during setup is logged to both loggers and swallowed, so the activity
            // stays open with whatever parts were already wired.
            try
            {

                SetContentView(Resource.Layout.ellevo_premium_scanner_view);
                Window.AddFlags(WindowManagerFlags.KeepScreenOn);

                // Picks which list view this screen binds for scan results, depending on the view
                // model's UndefinedKeysMode.
                int id = (ViewModel as PremiumScannerViewModel).UndefinedKeysMode
                    ? Resource.Id.productScan_list
                    : Resource.Id.briefCaseScan_list;
                mvxListView = base.FindViewById<MvxListView>(id);

                BulbButton.Click += (sender, e) =>
                {
                    // The view model flag is the source of truth. It is flipped first and then
                    // mapped onto the camera's desired torch state, On or Off.
                    CurrentViewModel.IsLightOn = !CurrentViewModel.IsLightOn;
                    if (CurrentViewModel.IsLightOn)
                    {
                        camera.DesiredTorchState = TorchState.On;
                    }
                    else
                    {
                        camera.DesiredTorchState = TorchState.Off;
                    }
                };

                ZebraButton.Click += (sender, e) =>
                {
                    // The button stays disabled while the source switches, which keeps a second
                    // tap from starting a new toggle during the switch.
                    ZebraButton.Enabled = false;
                    isLaserUsed = !isLaserUsed;
                    if (isLaserUsed)
                    {
                        LaserPlaceholder.Visibility = ViewStates.Visible;
                        // The camera is stopped before the laser starts. On the way back the laser
                        // is stopped before the camera starts, so the two sources are not running
                        // at the same moment.
                        StopCamera();
                        zebraScanner.StartLaser();
                        ZebraButton.SetText("Use Camera", TextView.BufferType.Normal);
                    }
                    else
                    {
                        LaserPlaceholder.Visibility = ViewStates.Gone;
                        zebraScanner.StopLaser();
                        StartCamera();
                        ZebraButton.SetText("Use Laser", TextView.BufferType.Normal);
                    }

                    ZebraButton.Enabled = true;
                };

                // On matching devices the laser becomes the default source. The toggle button is
                // shown and offers switching to the camera, and the laser placeholder covers the
                // camera area.
                if (Android.OS.Build.Manufacturer.Contains("Zebra Technologies") || Android.OS.Build.Manufacturer.Contains("Motorola Solutions"))
                {
                    /// Use laser by default
                    isLaserUsed = true;
                    zebraScanner = new ZebraScanner(this, OnZebraScanned);
                    ZebraButton.Visibility = ViewStates.Visible;
                    ZebraButton.SetText("Use Camera", TextView.BufferType.Normal);
                    LaserPlaceholder.Visibility = ViewStates.Visible;
                }

                // Runs after the laser decision but on every device, so the camera pipeline exists
                // even when the laser is the default and the toggle can switch to it later.
                InitializeScanner();

            }
            catch (Exception ex)
            {
                Galnolio.MvvmCross.Logger.Logger.Instance.Error(ex.ToString());
                Core.Utils.Logger.Instance.SendLog(ex);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The view model is resumed before any scanning source restarts.
            CurrentViewModel.OnResume();

            // Hacking Android swipelayout to not appear when activity resume
            for (int i = 0; i < mvxListView.Adapter.Count; i++)
            {
                View v = mvxListView.GetChildAt(i);
                if (v != null)
                {
                    SwipeLayout swipeLayout = v.FindViewById<SwipeLayout>(Resource.Id.bottom_wrapper);
                    if (swipeLayout != null)
                        swipeLayout.Close();
                }
            }

            // Mirrors OnPause. The laser restarts only if a ZebraScanner exists, and otherwise the
            // camera pipeline restarts.
            if (isLaserUsed == true)
            {
                if (zebraScanner != null)
                {
                    zebraScanner.StartLaser();
                }
            }
            else
            {
                StartCamera();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Suspends the view model first, then stops the same source that OnResume started.
            CurrentViewModel.OnSuspend();

            if (isLaserUsed == true)
            {
                if (zebraScanner != null)
                {
                    zebraScanner.StopLaser();
                }
            }
            else
            {
                StopCamera();
            }
        }

        protected override void OnDestroy()
        {
            // Releases the laser scanner when one was created. The camera pipeline gets no
            // separate teardown here.
            base.OnDestroy();
            if (zebraScanner != null)
            {
                zebraScanner.OnDestroy();
            }
        }

        public override void OnBackPressed()
        {
            // Replaces the default back behaviour: base is not called, and the view model's
            // BackCommand alone decides what happens.
            CurrentViewModel.BackCommand.Execute();
        }

        private void StartCamera()
        {
            // Without the camera permission nothing is enabled or switched on. The capture mode
            // and the camera stay as they were.
            if (AndroidPermissionChecker.CheckIfUserGrantPermission(this, Android.Manifest.Permission.Camera))
            {
                // Enables only the mode that initialisation created, matching the flag
                // InitializeScanner used.
                if (CurrentViewModel.State.IsMatrixPremiumScannerEnabled)
                {
                    if (!barcodeTracking.Enabled)
                    {
                        barcodeTracking.Enabled = true;
                    }
                }
                else
                {
                    if (!barcodeCapture.Enabled)
                    {
                        barcodeCapture.Enabled = true;
                    }
                }
                // Switches the camera on asynchronously without awaiting. When there is no camera,
                // this is skipped.
                camera?.SwitchToDesiredStateAsync(FrameSourceState.On);
            }
        }

        private void StopCamera()
        {
            GC.Collect();

            // Disables the active mode before the camera is switched off, the reverse of
            // StartCamera's order.
            if (CurrentViewModel.State.IsMatrixPremiumScannerEnabled)
            {
                barcodeTracking.Enabled = false;
            }
            else
            {
                barcodeCapture.Enabled = false;
            }

            camera?.SwitchToDesiredStateAsync(FrameSourceState.Off);
        }

        private void InitializeScanner()
        {
            // The flag read here must be the same one StartCamera and StopCamera read, because
            // only the matching capture object is created.
            if (CurrentViewModel.State.IsMatrixPremiumScannerEnabled)
            {
                InitializeMatrixPremiumScanner();
            }
            else
            {
                InitializePremiumScanner();
            }
        }

        private void InitializePremiumScanner()
        {
            try
            {
                // Builds the single-capture pipeline in this order: context, camera as frame
                // source, camera settings, capture settings, capture mode, parser, listener, view
                // with overlay.
                dataCaptureContext = DataCaptureContext.ForLicenseKey(premiumAppKey);
                camera = Camera.GetDefaultCamera();

                if (camera != null)
                {
                    // The camera is attached as the frame source only when a default camera
                    // exists.
                    dataCaptureContext.SetFrameSourceAsync(camera);
                }

                // Use the recommended camera settings for the BarcodeCapture mode.
                CameraSettings cameraSettings = BarcodeCapture.RecommendedCameraSettings;
                // Starts from the library's recommended settings for this mode and asks for full
                // HD frames.
                cameraSettings.PreferredResolution = VideoResolution.FullHd;
                camera?.ApplySettingsAsync(cameraSettings);

                var barcodeCaptureSettings = BarcodeCaptureSettings.Create();
                // Duplicate filter window of half a second, set from a float converted to a
                // TimeSpan.
                barcodeCaptureSettings.CodeDuplicateFilter = TimeSpan.FromSeconds(0.5f);

                var enabledSymbologies = new HashSet<Symbology>
                {
                    Symbology.Code128,
                    Symbology.Code93,
                    Symbology.Gs1Databar,
                    Symbology.Gs1DatabarExpanded,
                    Symbology.Gs1DatabarLimited,
                    Symbology.Ean13Upca,
                    Symbology.Ean8,
                    Symbology.InterleavedTwoOfFive,
                    Symbology.Qr,
                    Symbology.Upce
                };

                barcodeCaptureSettings.EnableSymbologies(enabledSymbologies);

                // Lengths 4 through 60 inclusive, 57 values, are accepted as active symbol counts
                // for Code 128 only.
                var activeCounts = new HashSet<short>();
                for (int i = 4; i <= 60; i++) activeCounts.Add((short)i);
                barcodeCaptureSettings.GetSymbologySettings(Symbology.Code128).ActiveSymbolCounts = activeCounts;

                // Enables the library extension named remove_leading_upca_zero on the EAN-13/UPC-A
                // symbology.
                barcodeCaptureSettings.GetSymbologySettings(Symbology.Ean13Upca).SetExtensionEnabled("remove_leading_upca_zero", true);

                // Capture mode created from the context and the finished settings. Settings
                // changed after this line are not applied by the shown code.
                barcodeCapture = BarcodeCapture.Create(dataCaptureContext, barcodeCaptureSettings);

                //Disable success feedback
                barcodeCapture.Feedback.Success = new Feedback();

                try
                {
                    // A parser failure is logged as a warning and does not abort setup. Camera
                    // scanning still works, but parse attempts then fail and fall back to raw
                    // results.
                    parser = Parser.Create(dataCaptureContext, ParserDataFormat.Gs1Ai);
                }
                catch (Exception exParseInit)
                {
                    Galnolio.MvvmCross.Logger.Logger.Instance.Warning(exParseInit.Message);
                    Core.Utils.Logger.Instance.SendLog(exParseInit.Message);
                }

                // Register self as a listener to get informed about tracked barcodes.
                barcodeCapture.AddListener(this);

                // The capture view renders the context's frames with the capture overlay and is
                // added into the scannerHolder layout.
                var dataCaptureView = DataCaptureView.Create(this, dataCaptureContext);
                var barcodeCaptureOverlay = BarcodeCaptureOverlay.Create(barcodeCapture, dataCaptureView);
                dataCaptureView.AddOverlay(barcodeCaptureOverlay);

                var scannerHolder = FindViewById<RelativeLayout>(Resource.Id.scannerHolder);
                scannerHolder.AddView(dataCaptureView);
            }
            catch (Exception ex)
            {
                Core.Utils.Logger.Instance.SendLog(ex);
            }


        }



        /// <summary>
        /// https://docs.evsanix.com/stable/android/_i_nt_mode_tracking_simple_sample.html
        ///
        /// </summary>
        private void InitializeMatrixPremiumScanner()
        {
            try
            {
                // Same sequence as the single-capture path, but with the matrix licence and the
                // tracking mode, and without a duplicate filter.
                dataCaptureContext = DataCaptureContext.ForLicenseKey(matrixAppKey);
                camera = Camera.GetDefaultCamera();

                if (camera != null)
                {
                    dataCaptureContext.SetFrameSourceAsync(camera);
                }

                // Use the recommended camera settings for the BarcodeTracking mode.
                CameraSettings cameraSettings = BarcodeTracking.RecommendedCameraSettings;
                cameraSettings.PreferredResolution = VideoResolution.FullHd;
                camera?.ApplySettingsAsync(cameraSettings);

                var barcodeTrackingSettings = BarcodeTrackingSettings.Create();

                var enabledSymbologies = new HashSet<Symbology>
                {
                    Symbology.Code128,
                    Symbology.Code93,
                    Symbology.Gs1Databar,
                    Symbology.Gs1DatabarExpanded,
                    Symbology.Gs1DatabarLimited,
                    Symbology.Ean13Upca,
                    Symbology.Ean8,
                    Symbology.InterleavedTwoOfFive,
                    Symbology.Qr,
                    Symbology.Upce
                };
                // The same ten symbologies, Code 128 length set and UPC-A extension as the
                // single-capture settings.
                barcodeTrackingSettings.EnableSymbologies(enabledSymbologies);

                var activeCounts = new HashSet<short>();
                for (int i = 4; i <= 60; i++) activeCounts.Add((short)i);
                barcodeTrackingSettings.GetSymbologySettings(Symbology.Code128).ActiveSymbolCounts = activeCounts;

                barcodeTrackingSettings.GetSymbologySettings(Symbology.Ean13Upca).SetExtensionEnabled("remove_leading_upca_zero", true);

                barcodeTracking = BarcodeTracking.Create(dataCaptureContext, barcodeTrackingSettings);

                try
                {
                    parser = Parser.Create(dataCaptureContext, ParserDataFormat.Gs1Ai);
                }
                catch (Exception exParseInit)
                {
                    Galnolio.MvvmCross.Logger.Logger.Instance.Warning(exParseInit.Message);
                    Core.Utils.Logger.Instance.SendLog(exParseInit.Message);
                }

                // Register self as a listener to get informed about tracked barcodes.
                barcodeTracking.AddListener(this);

                var dataCaptureView = DataCaptureView.Create(this, dataCaptureContext);
                var barcodeTrackingBasicOverlay = BarcodeTrackingBasicOverlay.Create(barcodeTracking, dataCaptureView);
                // This activity supplies the brush for every tracked barcode and receives tap
                // callbacks. The overlay's initial brush is kept so it can be returned unchanged.
                barcodeTrackingBasicOverlay.Listener = this;
                defaultBrush = barcodeTrackingBasicOverlay.Brush;

                // The tracking capture view goes into the same scannerHolder layout, kept in
                // scannerPlaceholder.
                scannerPlaceholder = base.FindViewById<RelativeLayout>(Resource.Id.scannerHolder);
                scannerPlaceholder.AddView(dataCaptureView);
            }
            catch (Exception ex)
            {
                Core.Utils.Logger.Instance.SendLog(ex);
            }

        }

        /// <summary>
        /// Laser callback. Each scanned string becomes one result, either parsed as GS1 with one
        /// entry per field name and its raw value, or stored raw under its own text as key with
        /// IsGS1 false. The whole batch is then sent in one AddBarcodeCommand call.
        /// </summary>
        private void OnZebraScanned(IList<ScanData> scanData)
        {
            var scannerResults = new List<PremiumScannerResult>();

            var codes = "";
            foreach (ScanData result in scanData)
            {
                string barCode = result.Data;

                var isGS1Flag = true;
                try
                {
                    // Parses the laser text as given, with no bracket or space normalisation,
                    // unlike the camera callbacks.
                    var parserData = parser.ParseString(barCode);
                    var data = new Dictionary<string, string>();
                    foreach (var item in parserData.FieldsByName)
                    {
                        data.Add(item.Key, item.Value.RawString);
                       
                    }
                    scannerResults.Add(new PremiumScannerResult { IsGS1 = isGS1Flag, Code = barCode, Data = data });
                    codes += barCode + "/n";
                    
                    // Skips to the next scan once the parsed result is added, so the fallback
                    // below runs only for scans whose parse threw.
                    continue;
                }
                catch (Exception exTrackingGs1)
                {
                    Galnolio.MvvmCross.Logger.Logger.Instance.Warning("Evsanix: Invalid AI " + barCode);
                    Core.Utils.Logger.Instance.SendLog("Evsanix: Invalid AI " + barCode);
                    // Fallback result: a single dictionary entry mapping the barcode text to
                    // itself.
                    isGS1Flag = false;
                    var data = new Dictionary<string, string>();
                    data.Add(barCode, barCode);

                    scannerResults.Add(new PremiumScannerResult { IsGS1 = isGS1Flag, Code = barCode, Data = data });
                    codes += barCode + "/n";
                }
            }

            RunOnUiThread(() =>
            {
                Toast.MakeText(this, codes, ToastLength.Short);
            });

            // Runs on the calling thread, not inside RunOnUiThread, and always passes the list,
            // which may be empty when no scans arrive.
            base.CurrentViewModel.AddBarcodeCommand.Execute(scannerResults);
        }

        public void OnObservationStarted(BarcodeTracking barcodeTracking)
        {
        }

        public void OnObservationStopped(BarcodeTracking barcodeTracking)
        {
        }

        public void OnSessionUpdated(BarcodeTracking barcodeTracking, BarcodeTrackingSession session, IFrameData frameData)
        {
            try
            {
                // Acts only on updates that add new tracked barcodes while tracking is enabled.
                // Updates that only move or remove barcodes produce nothing.
                if (!session.AddedTrackedBarcodes.Any() || !barcodeTracking.Enabled)
                {
                    return;
                }

                var scannerResults = new List<PremiumScannerResult>();
                // Newly added barcodes with no data or empty data are dropped.
                var addedfilteredTrackedCodes = session.AddedTrackedBarcodes.Where(code => code != null && code.Barcode != null && !string.IsNullOrEmpty(code.Barcode.Data)).ToList();

                if (session.TrackedBarcodes != null && session.TrackedBarcodes.Any())
                {
                    // Adds every already-tracked barcode whose data is not among the new ones and
                    // sorts the combined list by data. Each qualifying update therefore reports
                    // all barcodes currently in view, not just the new ones.
                    var missedTrackedCodes = session.TrackedBarcodes
                        .Where(x => !addedfilteredTrackedCodes.Select(y => y.Barcode.Data).Contains(x.Value.Barcode.Data))
                        .ToList();

                    if (missedTrackedCodes != null && missedTrackedCodes.Any())
                    {
                        addedfilteredTrackedCodes.AddRange(missedTrackedCodes.Select(x => x.Value));
                        addedfilteredTrackedCodes = addedfilteredTrackedCodes.OrderBy(x => x.Barcode.Data).ToList();
                    }
                }

                foreach (var barcode in addedfilteredTrackedCodes)
                {
                    // GS1 carriers are normalised and parsed. Other symbologies go straight to the
                    // raw one-entry form.
                    if (barcode.Barcode.Gs1DataCarrier)
                    {
                        var data = string.Empty;

                        // a temporary solution to parse a barcode
                        if (barcode.Barcode.Data.Contains("("))
                        {
                            // Bracketed AI text is flattened by splitting on both brackets,
                            // dropping empty pieces and joining pieces in pairs. For example,
                            // "(01)123(10)AB" splits into "", "01", "123", "10", "AB", keeps "01",
                            // "123", "10", "AB", and joins them into "01123" + "10AB" =
                            // "0112310AB". An unpaired last piece is not included.
                            var dataBlocks = barcode.Barcode.Data.Split('(', ')');
                            var dataBlocksProceed = new List<string>();
                            foreach (var datum in dataBlocks)
                            {
                                if (!string.IsNullOrEmpty(datum)) dataBlocksProceed.Add(datum);
                            }

                            for (var j = 0; j < dataBlocksProceed.Count(); j += 2)
                            {
                                if (j + 1 <= dataBlocksProceed.Count() - 1)
                                {
                                    data += dataBlocksProceed[j] + dataBlocksProceed[j + 1];
                                }
                            }
                        }
                        else
                        {
                            data = barcode.Barcode.Data;
                        }


                        try
                        {
                            // Spaces are removed before parsing. On success, Code holds this
                            // normalised string rather than the original barcode data.
                            data = data.Replace(" ", "");
                            var parserData = parser.ParseString(data);
                            var data1 = new Dictionary<string, string>();
                            foreach (var item in parserData.FieldsByName)
                            {
                                data1.Add(item.Key, item.Value.RawString);
                            }
                            scannerResults.Add(new PremiumScannerResult { IsGS1 = barcode.Barcode.Gs1DataCarrier, Code = data, Data = data1 });

                            
                        }
                        catch (Exception exTrackingParse)
                        {
                            // When the parse throws, the original, unnormalised barcode data
                            // becomes both Code and the single key and value, and the result is
                            // marked non-GS1 even though the barcode is a GS1 carrier.
                            Core.Utils.Logger.Instance.SendLog("Evsanix: Invalid AI " + barcode.Barcode.Data);

                            var data1 = new Dictionary<string, string>();
                            data1.Add(barcode.Barcode.Data, barcode.Barcode.Data);

                            scannerResults.Add(new PremiumScannerResult { IsGS1 = false, Code = barcode.Barcode.Data, Data = data1});
                        }
                    }
                    else
                    {
                        var data = new Dictionary<string, string>();
                        data.Add(barcode.Barcode.Data, barcode.Barcode.Data);

                        scannerResults.Add(new PremiumScannerResult { IsGS1 = barcode.Barcode.Gs1DataCarrier, Code = barcode.Barcode.Data, Data = data});
                    }
                }

                if (scannerResults != null && scannerResults.Any())
                {
                    // Results are sorted by the first dictionary key, which is a GS1 field name
                    // for parsed codes and the barcode text for raw ones. An empty dictionary
                    // gives a null key, which sorts first.
                    scannerResults = scannerResults.OrderBy(x => x.Data.FirstOrDefault().Key).ToList();
                }

                // The list can be empty here when every newly added barcode had empty data. Any
                // exception in this handler is logged as a warning and the update is dropped.
                base.CurrentViewModel.AddBarcodeCommand.Execute(scannerResults);
            }
            catch (Exception ex)
            {
                Core.Utils.Logger.Instance.SendLog(ex, DataAccess.LogType.Warning);
            }
        }

        public void OnBarcodeScanned(BarcodeCapture barcodeCapture, BarcodeCaptureSession session, IFrameData frameData)
        {
            try
            {
                // Acts only when the session holds newly recognised barcodes and capture is
                // enabled, which keeps stray callbacks after StopCamera from reporting results.
                if (!session.NewlyRecognizedBarcodes.Any() || !barcodeCapture.Enabled)
                {
                    return;
                }

                var scannerResults = new List<PremiumScannerResult>();
                // Only newly recognised barcodes with non-empty data are turned into results.
                // There is no merge with earlier ones, unlike the tracking handler.
                foreach (var barcode in session.NewlyRecognizedBarcodes.Where(code => code != null && !string.IsNullOrEmpty(code.Data)))
                {
                    if (barcode.Gs1DataCarrier)
                    {
                        var data = string.Empty;

                        // a temporary solution to parse a barcode
                        if (barcode.Data.Contains("("))
                        {
                            // The same bracket flattening as in tracking: "(01)123(10)AB" becomes
                            // "0112310AB", and an unpaired last piece is left out.
                            var dataBlocks = barcode.Data.Split('(', ')');
                            var dataBlocksProceed = new List<string>();
                            foreach (var datum in dataBlocks)
                            {
                                if (!string.IsNullOrEmpty(datum)) dataBlocksProceed.Add(datum);
                            }

                            for (var j = 0; j < dataBlocksProceed.Count(); j += 2)
                            {
                                if (j + 1 <= dataBlocksProceed.Count() - 1)
                                {
                                    data += dataBlocksProceed[j] + dataBlocksProceed[j + 1];
                                }
                            }
                        }
                        else
                        {
                            data = barcode.Data;
                        }

                        try
                        {
                            data = data.Replace(" ", "");
                            var parserData = parser.ParseString(data);
                            var data1 = new Dictionary<string, string>();
                            foreach (var item in parserData.FieldsByName)
                            {
                                data1.Add(item.Key, item.Value.RawString);
                            }
                            // On success, Code is the flattened, space-free string and Data holds
                            // one entry per parsed field name with its raw value.
                            scannerResults.Add(new PremiumScannerResult { IsGS1 = barcode.Gs1DataCarrier, Code = data, Data = data1 });

                            
                        }
                        catch (Exception exCaptureParse)
                        {
                            Galnolio.MvvmCross.Logger.Logger.Instance.Warning("Evsanix: Invalid AI " + barcode.Data);
                            Core.Utils.Logger.Instance.SendLog("Evsanix: Invalid AI " + barcode.Data);
                            var data1 = new Dictionary<string, string>();
                            data1.Add(barcode.Data, barcode.Data);

                            // A parse failure keeps the original barcode data as Code and as the
                            // single dictionary entry, with IsGS1 set to false.
                            scannerResults.Add(new PremiumScannerResult { IsGS1 = false, Code = barcode.Data, Data = data1 });
                        }


                    }
                    else
                    {
                        var data = new Dictionary<string, string>();
                        data.Add(barcode.Data, barcode.Data);

                        scannerResults.Add(new PremiumScannerResult { IsGS1 = barcode.Gs1DataCarrier, Code = barcode.Data, Data = data});
                    }
                }

                if (scannerResults != null && scannerResults.Any())
                {
                    // Same ordering rule as the tracking handler: by first key, with a null key
                    // first.
                    scannerResults = scannerResults.OrderBy(x => x.Data.FirstOrDefault().Key).ToList();
                }

                base.CurrentViewModel.AddBarcodeCommand.Execute(scannerResults);
            }
            catch (Exception ex)
            {
                Core.Utils.Logger.Instance.SendLog(ex, DataAccess.LogType.Warning);
            }
        }

        public void OnObservationStarted(BarcodeCapture barcodeCapture)
        {
        }

        public void OnObservationStopped(BarcodeCapture barcodeCapture)
        {
        }

        public void OnSessionUpdated(BarcodeCapture barcodeCapture, BarcodeCaptureSession session, IFrameData frameData)
        {
            // Frame data from intermediate capture updates is disposed at once, since nothing else
            // in this activity reads it.
            frameData.Dispose();
        }

        public Brush BrushForTrackedBarcode(BarcodeTrackingBasicOverlay overlay, TrackedBarcode trackedBarcode)
        {
            // Every tracked barcode is drawn with the overlay's own initial brush, so highlighting
            // does not vary by barcode.
            return defaultBrush;
        }

        public void OnTrackedBarcodeTapped(BarcodeTrackingBasicOverlay overlay, TrackedBarcode trackedBarcode)
        {
        }

    }
}
