/*
 * Wraps the Zebra EMDK barcode API. The constructor requests the EMDK manager, which arrives later
 * through OnOpened; OnOpened stores it and sets up the scanner. Each successful scan passes its
 * data list to the callback. The scanner is set to continuous reading, and the Idle status
 * resubmits a read so scanning keeps going. StartLaser and StopLaser build and tear down the
 * barcode manager and scanner, while OnClosed and OnDestroy release the EMDK manager itself.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Symbol.XamarinEMDK;
using Symbol.XamarinEMDK.Barcode;

namespace QuaneTo.Droid
{
    public class ZebraScanner: Java.Lang.Object, EMDKManager.IEMDKListener
    {
        private Activity activity;
        private Action<IList<ScanDataCollection.ScanData>> onScannedAction;

        public ZebraScanner(Activity activity, Action<IList<ScanDataCollection.ScanData>> onScannedAction)
        {
            this.activity = activity;
            this.onScannedAction = onScannedAction;
            // This call returns at once; the usable manager is delivered later through OnOpened.
            var result = EMDKManager.GetEMDKManager(Application.Context, this);
            var statusCode = result.StatusCode;
            var check = statusCode == EMDKResults.STATUS_CODE.Success;
        }

        EMDKManager emdkManager = null;
        BarcodeManager barcodeManager = null;
        Scanner scanner = null;
        private bool isInitialized;

        /// <summary>
        /// Only the EMDK manager reference is released and cleared here; barcodeManager and scanner
        /// keep their values.
        /// </summary>
        public void OnClosed()
        {
            if (emdkManager != null)
            {
                emdkManager.Release();
                emdkManager = null;
            }
        }

        public void OnOpened(EMDKManager p0)
        {
            emdkManager = p0;
            InitScanner();
        }

        /// <summary>
        /// Does the same release as OnClosed, for the host to call when it is torn down.
        /// </summary>
        public void OnDestroy()
        {
            if (emdkManager != null)
            {
                // Release the barcode manager resources
                emdkManager.Release();
                emdkManager = null;
            }

        }

        /// <summary>
        /// After StopLaser has cleared barcodeManager, this builds everything again; while the
        /// scanner is already set up, it does nothing.
        /// </summary>
        public void StartLaser()
        {
            InitScanner();
        }

        public void StopLaser()
        {
            DeinitScanner();
        }

        /// <summary>
        /// Does nothing until OnOpened has stored a manager, or while barcodeManager already
        /// exists. That second check keeps handlers from being attached twice.
        /// </summary>
        private void InitScanner()
        {
            try
            {
                if (emdkManager != null)
                {
                    if (barcodeManager == null)
                    {
                        // Get the feature object such as BarcodeManager object for accessing the feature.
                        barcodeManager = (BarcodeManager)emdkManager.GetInstance(EMDKManager.FEATURE_TYPE.Barcode);

                        if (barcodeManager != null)
                        {
                            // Default scanner for Data Collection
                            scanner = barcodeManager.GetDevice(BarcodeManager.DeviceIdentifier.Default);

                            // Add data listener
                            scanner.Data += ScannerData;
                            // Add status listener
                            scanner.Status += ScannerStatus;

                            scanner.Enable();

                            // Config changes take effect only when they are written back with
                            // SetConfig.
                            ScannerConfig config = scanner.GetConfig();
                            config.SkipOnUnsupported = ScannerConfig.SkipOnUnSupported.None;
                            config.ScanParams.DecodeLEDFeedback = true;
                            // Continuous read keeps the laser scanning after each decode instead
                            // of stopping.
                            config.ReaderParams.ReaderSpecific.LaserSpecific.ContinuousRead.IsContinuousScan = true;
                            scanner.SetConfig(config);

                            // Set before the first Read so that ScannerStatus will resubmit reads
                            // when the scanner goes idle.
                            isInitialized = true;

                            // Submit a new read.
                            if (scanner.IsEnabled && !scanner.IsReadPending)
                                scanner.Read();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any setup failure is logged and everything is torn down, which leaves
                // barcodeManager null so a later StartLaser tries again.
                Android.Util.Log.Error("ZebraScanner", e.ToString());
                DeinitScanner();
            }
        }

        /// <summary>
        /// Runs only while the EMDK manager is open; otherwise the fields keep their values.
        /// </summary>
        private void DeinitScanner()
        {
            // De-initialize scanner

            if (emdkManager != null)
            {
                if (scanner != null)
                {
                    try
                    {
                        // Handlers are detached before Disable so that no data or status callbacks
                        // arrive during teardown.
                        scanner.Data -= ScannerData;
                        scanner.Status -= ScannerStatus;
                        scanner.Disable();
                        isInitialized = false;
                    }
                    catch (ScannerException e)
                    {
                        // do nothing.
                    }
                }

                if (barcodeManager != null)
                {
                    // Releases only the barcode feature; the EMDK manager stays open so a later
                    // InitScanner can use it.
                    emdkManager.Release(EMDKManager.FEATURE_TYPE.Barcode);
                }

                barcodeManager = null;
                scanner = null;
            }
        }

        /// <summary>
        /// A null collection or a non-success result is ignored, and the callback gets only
        /// successful scan data.
        /// </summary>
        void ScannerData(object sender, Scanner.DataEventArgs e)
        {
            ScanDataCollection scanDataCollection = e.P0;

            if ((scanDataCollection != null) && (scanDataCollection.Result == ScannerResults.Success))
            {
                // Get scan results
                var scanData = scanDataCollection.GetScanData();
                if (this.onScannedAction != null)
                {
                    this.onScannedAction(scanData);
                }
            }
        }

        /// <summary>
        /// Idle means the last read has finished. A new read is submitted only while the scanner is
        /// enabled, has no read pending and is still initialized.
        /// </summary>
        void ScannerStatus(object sender, Scanner.StatusEventArgs e)
        {
            StatusData.ScannerStates state = e.P0.State;

            if (state == StatusData.ScannerStates.Idle)
            {
                try
                {
                    if (scanner.IsEnabled && !scanner.IsReadPending && isInitialized)
                    {
                        // Submit a new read.
                        scanner.Read();
                    }
                }
                catch (ScannerException ex)
                {
                }
            }
        }

    }
}
