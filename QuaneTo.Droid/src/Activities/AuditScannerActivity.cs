/*
 * Runs a portrait camera screen that recognises barcodes with the Evsanix data capture library and
 * passes them to AuditScannerViewModel. OnCreate inflates the layout, wires the torch button and
 * builds the capture context, camera, barcode settings, optional GS1 parser and preview view.
 * OnResume and OnPause start and stop the camera and the list-view focus hook, and OnDestroy
 * detaches the capture mode. Recognised barcodes arrive in OnBarcodeScanned, which turns each into
 * a PremiumScannerResult, sends the batch to AddBarcodeCommand and pauses recognition for 1.5
 * seconds. The barcodeCapture, camera and parser fields are shared by the setup, lifecycle and
 * callback code.
 */
using Android;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.Core;
using QuaneTo.Core.Utils;
using QuaneTo.DataAccess;
using QuaneTo.Droid;
using MvvmCross.Binding.Droid.Views;
using Evsanix.DataCapture.Barcode.Capture;
using Evsanix.DataCapture.Barcode.Data;
using Evsanix.DataCapture.Barcode.UI.Overlay;
using Evsanix.DataCapture.Core.Capture;
using Evsanix.DataCapture.Core.Common.Async;
using Evsanix.DataCapture.Core.Data;
using Evsanix.DataCapture.Core.Source;
using Evsanix.DataCapture.Core.UI;
using Evsanix.DataCapture.Parser;
using ProjectViewModelBase = Galnolio.MvvmCross.Core.BaseViewModel;

namespace QuaneTo.Droid.Activities
{
    [Activity(Label = "AuditScannerActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AuditScannerActivity : BasicActivity<AuditScannerViewModel>, IBarcodeCaptureListener
    {
        /// <summary>
        /// Key passed to DataCaptureContext.ForLicenseKey when the capture context is created.
        /// </summary>
        private const string premiumAppKey = "YOUR_EVSANIX_LICENSE_KEY";

        private BarcodeCapture barcodeCapture;
        private DataCaptureContext dataCaptureContext;
        private Evsanix.DataCapture.Core.Source.Camera camera;
        /// <summary>
        /// GS1 AI parser. It stays null if Parser.Create throws during setup.
        /// </summary>
        private Parser parser;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Any setup failure is written to the local logger and sent with SendLog. The activity
            // stays open instead of closing.
            try
            {
                SetContentView(Resource.Layout.audit_scanner);

                //set flag for keep screen on
                Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                //torch button
                FrameLayout btnLight = (FrameLayout)FindViewById(Resource.Id.light_button_layout);
                // Flips IsLightOn on the view model and sets the camera torch to match, so the
                // flag and the torch state always toggle together.
                btnLight.Click += (s, e) =>
                {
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
                InitializeScanner();
            }
            catch (Exception ex)
            {
                Galnolio.MvvmCross.Logger.Logger.Instance.Error(ex.ToString());
                Logger.Instance.SendLog(ex);
            }
        }

        /// <summary>
        /// Runs when the list view gets a new child. It focuses the first view with the barcode
        /// text id inside the list and opens the keyboard. The cursor goes to the end of the text:
        /// "12345" gives selection 5, and null text gives 0.
        /// </summary>
        private void PremiumScannerListView_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            var listView = sender as MvxListView;
            var focusableText = listView.FindViewById<FocusableEditText>(Resource.Id.premium_scanner_item_barcode_code_text);
            if (focusableText != null)
            {
                focusableText.RequestFocusWithKeyboard();
                int position = focusableText.Text == null ? 0 : focusableText.Text.Length;
                focusableText.SetSelection(position);
            }
        }
        /// <summary>
        /// The view model resumes first, then the focus hook is attached and the camera started.
        /// OnPause undoes these steps in reverse.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            CurrentViewModel.OnResume();
            FindViewById<MvxListView>(Resource.Id.premium_scanner_list_view).ChildViewAdded += PremiumScannerListView_ChildViewAdded;
            StartCamera();
        }
        protected override void OnPause()
        {
            // The keyboard is hidden before pausing so it does not stay open over the next screen.
            ActivityHelper.HideSoftKeyboard(this);
            FindViewById<MvxListView>(Resource.Id.premium_scanner_list_view).ChildViewAdded -= PremiumScannerListView_ChildViewAdded;
            CurrentViewModel.OnSuspend();
            StopCamera();
            // The base OnPause runs last, after the camera and capture mode are switched off.
            base.OnPause();
        }
        protected override void OnDestroy()
        {
            // Detaches this listener and removes the capture mode from the context, so no scan
            // callbacks reach a destroyed activity.
            barcodeCapture.RemoveListener(this);
            dataCaptureContext.RemoveMode(barcodeCapture);
            base.OnDestroy();
        }
        public override void OnBackPressed()
        {
            // The base method is not called. Leaving the screen is handled entirely by the view
            // model's BackCommand.
            CurrentViewModel.BackCommand.Execute();
        }

        #region Camera public
        private void StartCamera()
        {
            // Without camera permission, neither the capture mode nor the camera is switched on.
            if (AndroidPermissionChecker.CheckIfUserGrantPermission(this, Manifest.Permission.Camera))
            {
                barcodeCapture.Enabled = true;
                camera.SwitchToDesiredState(FrameSourceState.On);
            }
        }
        private void StopCamera()
        {
            GC.Collect();
            barcodeCapture.Enabled = false;
            camera.SwitchToDesiredState(FrameSourceState.Off);
        }
        #endregion

        private void InitializeScanner()
        {
            try
            {
                // Create data capture context using your license key.
                dataCaptureContext = DataCaptureContext.ForLicenseKey(premiumAppKey);

                // Use the recommended camera settings for the BarcodeCapture mode.
                camera = Camera.GetDefaultCamera();
                // GetDefaultCamera can return null when there is no camera. In that case no frame
                // source is set, and the settings call below is skipped through the
                // null-conditional operator.
                if (camera != null)
                {
                    dataCaptureContext.SetFrameSourceAsync(camera);
                }
                var cameraSettings = BarcodeCapture.RecommendedCameraSettings;
                cameraSettings.PreferredResolution = VideoResolution.FullHd;
                camera?.ApplySettingsAsync(cameraSettings);

                // The barcode capturing process is configured through barcode capture settings
                // which are then applied to the barcode capture instance that manages barcode recognition.
                var barcodeCaptureSettings = BarcodeCaptureSettings.Create();

                // The same code is not reported again within one second of being recognised.
                barcodeCaptureSettings.CodeDuplicateFilter = TimeSpan.FromSeconds(1);

                barcodeCaptureSettings.EnableSymbologies(new HashSet<Symbology>
            {
                Symbology.Code128, Symbology.Code93, Symbology.Gs1Databar,Symbology.Gs1DatabarExpanded, Symbology.Gs1DatabarLimited, Symbology.Ean13Upca, Symbology.Ean8, Symbology.InterleavedTwoOfFive, Symbology.Qr, Symbology.Upce
            });
                var activeCodeFormat = new HashSet<short>();
                // Allows Code128 codes of 4 to 60 symbols inclusive, which is 57 lengths.
                for (var index = 4; index <= 60; index += 1)
                {
                    activeCodeFormat.Add((short)index);
                }
                barcodeCaptureSettings.GetSymbologySettings(Symbology.Code128).ActiveSymbolCounts = activeCodeFormat;

                var ean13UpcaSymbologySettings = barcodeCaptureSettings.GetSymbologySettings(Symbology.Ean13Upca);
                ean13UpcaSymbologySettings.SetExtensionEnabled("remove_leading_upca_zero", true);

                // Create new barcode capture mode with the settings from above.
                barcodeCapture = BarcodeCapture.Create(dataCaptureContext, barcodeCaptureSettings);

                //Disable sounds and other feedbacks
                barcodeCapture.Feedback.Success = new Evsanix.DataCapture.Core.Common.Feedback.Feedback(null, null);

                // Parser creation failure is only logged as a warning. Scanning continues, and GS1
                // parsing then falls into the catch in OnBarcodeScanned.
                try
                {
                    parser = Parser.Create(dataCaptureContext, ParserDataFormat.Gs1Ai);
                }
                catch (Exception ex)
                {
                    Galnolio.MvvmCross.Logger.Logger.Instance.Warning(ex.Message);
                    Logger.Instance.SendLog(ex.Message, null, LogType.Warning);
                }

                // Register self as a listener to get informed whenever a new barcode got recognized.
                barcodeCapture.AddListener(this);

                // To visualize the on-going barcode capturing process on screen, setup a data capture view that renders the
                // camera preview. The view must be connected to the data capture context.
                var dataCaptureView = DataCaptureView.Create(this, dataCaptureContext);

                // Add a barcode capture overlay to the data capture view to render the location of captured barcodes on top of
                // the video preview.
                var barcodeCaptureOverlay = BarcodeCaptureOverlay.Create(barcodeCapture, dataCaptureView);

                // Add our data capture view to our layout
                var dataCaptureViewLayout = FindViewById<RelativeLayout>(Resource.Id.data_capture_view);
                // The preview is placed inside the RelativeLayout with the data_capture_view id
                // from audit_scanner.
                dataCaptureViewLayout.AddView(dataCaptureView);
            }
            catch (Exception ex)
            {
                Logger.Instance.SendLog(ex);
            }
        }

        public async void OnBarcodeScanned(BarcodeCapture barcodeCapture, BarcodeCaptureSession session, IFrameData frameData)
        {
            // Ignores empty sessions and any frames that arrive while capture is disabled, for
            // example during the 1.5-second pause below.
            if (!session.NewlyRecognizedBarcodes.Any() || barcodeCapture.Enabled == false)
            {
                return;
            }

            // Pause further processing while the result is being shown.
            barcodeCapture.Enabled = false;

            var result = new List<PremiumScannerResult>();
            foreach (var barcode in session.NewlyRecognizedBarcodes)
            {
                // GS1 data comes in two forms: the human-readable form with AIs in parentheses, or
                // a plain string used as-is.
                if(barcode.Gs1DataCarrier)  //GS1
                {
                    var aiCode = string.Empty;
                    if(barcode.Data.Contains("("))
                    {
                        // Splitting on both parentheses and dropping empty parts leaves AI and
                        // value pairs. For example, "(01)12345678901231(10)AB" becomes
                        // ["01","12345678901231","10","AB"].
                        var parsedBarcode = barcode.Data.Split(new char[] { '(', ')' });
                        var aiList = new List<string>();
                        foreach(var s in parsedBarcode)
                        {
                            if(!string.IsNullOrEmpty(s))
                            {
                                aiList.Add(s);
                            }
                        }
                        // Joins each AI with the value that follows it, so the example above
                        // becomes "011234567890123110AB".
                        for (int i = 0; i < aiList.Count(); i+=2)
                        {
                            // A last element with no partner is skipped: ["01","X","10"] yields
                            // "01X".
                            if ((i+1) <= aiList.Count() - 1)
                            {
                                aiCode = aiCode + aiList[i] + aiList[i + 1];
                            }
                        }
                    }
                    else
                    {
                        aiCode = barcode.Data;
                    }
                    try
                    {
                        // Spaces are removed before parsing. When the parser is null, the call
                        // below throws, and the exception is caught and logged with the raw
                        // barcode data.
                        aiCode = aiCode.Replace(" ", "");
                        var parseData = parser.ParseString(aiCode);
                        var data = new Dictionary<string, string>();
                        foreach(var p in parseData.FieldsByName)
                        {
                            // Each parsed field's name maps to its raw string in the result's
                            // Data.
                            data.Add(p.Key, p.Value.RawString);
                        }
                        result.Add(new PremiumScannerResult() { IsGS1 = barcode.Gs1DataCarrier, Code = aiCode, Data = data });
                    }
                    catch (Exception)
                    {
                        Galnolio.MvvmCross.Logger.Logger.Instance.Warning("Evsanix: Invalid AI " + barcode.Data);
                        Logger.Instance.SendLog("Evsanix: Invalid AI " + barcode.Data, null, LogType.Warning);
                   }
                    finally
                    {
                        // Runs whether or not parsing succeeded. It adds an entry whose Code is
                        // the unmodified barcode data and whose Data maps that string to itself.
                        result.Add(new PremiumScannerResult() { IsGS1 = barcode.Gs1DataCarrier, Code = barcode.Data, Data = new Dictionary<string, string> { { barcode.Data, barcode.Data } } });

                    }
                }
                else
                {
                    // Non-GS1 codes are not parsed. Data maps the code to itself.
                    result.Add(new PremiumScannerResult() { IsGS1 = barcode.Gs1DataCarrier, Code = barcode.Data, Data = new Dictionary<string, string> { { barcode.Data, barcode.Data } } });
                }
            }

            // The whole batch from this session is handed to the view model in one command call.
            CurrentViewModel.AddBarcodeCommand.Execute(result);

            // Waits 1500 ms before recognition resumes, so results are not reported back to back.
            await Task.Delay(1500);
            barcodeCapture.Enabled = true;
        }

        /// <summary>
        /// Required by IBarcodeCaptureListener. Nothing is done here.
        /// </summary>
        public void OnObservationStarted(BarcodeCapture barcodeCapture)
        {

        }

        /// <summary>
        /// Required by IBarcodeCaptureListener. Nothing is done here.
        /// </summary>
        public void OnObservationStopped(BarcodeCapture barcodeCapture)
        {

        }

        public void OnSessionUpdated(BarcodeCapture barcodeCapture, BarcodeCaptureSession session, IFrameData frameData)
        {
            // Remove current data from memory - important
            frameData.Dispose();
        }
    }
}
