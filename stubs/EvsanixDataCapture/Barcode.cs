// Stand-in for the Evsanix data capture SDK's barcode parts (Evsanix.DataCapture.Barcode.*): barcode
// capture and barcode tracking with their settings, sessions, listeners and overlays, and the barcode
// data. A mode recognizes codes only on a licensed context; the stand-in's licence check always
// refuses (see DataCaptureContext.ForLicenseKey), so no session is ever reported to a listener.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Evsanix.DataCapture.Barcode.Data;
using Evsanix.DataCapture.Barcode.Tracking.Data;
using Evsanix.DataCapture.Core.Capture;
using Evsanix.DataCapture.Core.Data;
using Evsanix.DataCapture.Core.Source;
using Evsanix.DataCapture.Core.UI;
using Evsanix.DataCapture.Core.UI.Style;

namespace Evsanix.DataCapture.Barcode.Data
{
    public enum Symbology
    {
        Ean13Upca,
        Upce,
        Ean8,
        Code93,
        Code128,
        InterleavedTwoOfFive,
        Qr,
        Gs1Databar,
        Gs1DatabarExpanded,
        Gs1DatabarLimited,
    }

    /// <summary>A recognized code.</summary>
    [Register("com/evsanix/datacapture/barcode/data/Barcode", DoNotGenerateAcw = true)]
    public partial class Barcode : Java.Lang.Object
    {
        internal Barcode(Symbology symbology, string data, bool gs1DataCarrier)
        {
            Symbology = symbology;
            Data = data;
            Gs1DataCarrier = gs1DataCarrier;
        }

        internal Symbology Symbology { get; }

        public string Data { get; }

        public bool Gs1DataCarrier { get; }
    }

    /// <summary>How one symbology is read: which lengths count and which extensions are on.</summary>
    [Register("com/evsanix/datacapture/barcode/data/SymbologySettings", DoNotGenerateAcw = true)]
    public partial class SymbologySettings : Java.Lang.Object
    {
        readonly HashSet<string> enabledExtensions = new HashSet<string>();

        internal SymbologySettings(Symbology symbology)
        {
            Symbology = symbology;
        }

        internal Symbology Symbology { get; }

        internal bool Enabled { get; set; }

        public ICollection<short> ActiveSymbolCounts { get; set; } = new HashSet<short>();

        public void SetExtensionEnabled(string extension, bool enabled)
        {
            if (enabled)
            {
                enabledExtensions.Add(extension);
            }
            else
            {
                enabledExtensions.Remove(extension);
            }
        }
    }

    /// <summary>The symbology settings a capture mode's settings keep.</summary>
    internal sealed class SymbologySettingsTable
    {
        readonly Dictionary<Symbology, SymbologySettings> symbologies = new Dictionary<Symbology, SymbologySettings>();

        public void EnableSymbologies(ICollection<Symbology> symbologies)
        {
            foreach (var symbology in symbologies)
            {
                GetSymbologySettings(symbology).Enabled = true;
            }
        }

        public SymbologySettings GetSymbologySettings(Symbology symbology)
        {
            if (!symbologies.TryGetValue(symbology, out var settings))
            {
                settings = new SymbologySettings(symbology);
                symbologies.Add(symbology, settings);
            }
            return settings;
        }
    }
}

namespace Evsanix.DataCapture.Barcode.Capture
{
    [Register("com/evsanix/datacapture/barcode/capture/BarcodeCaptureSettings", DoNotGenerateAcw = true)]
    public partial class BarcodeCaptureSettings : Java.Lang.Object
    {
        readonly SymbologySettingsTable symbologies = new SymbologySettingsTable();

        BarcodeCaptureSettings()
        {
        }

        public void EnableSymbologies(ICollection<Symbology> symbologies)
        {
            this.symbologies.EnableSymbologies(symbologies);
        }

        public SymbologySettings GetSymbologySettings(Symbology symbology)
        {
            return symbologies.GetSymbologySettings(symbology);
        }

        /// <summary>The same code is not reported again within this time.</summary>
        public TimeSpan CodeDuplicateFilter { get; set; }

        public static BarcodeCaptureSettings Create()
        {
            return new BarcodeCaptureSettings();
        }
    }

    [Register("com/evsanix/datacapture/barcode/capture/BarcodeCaptureFeedback", DoNotGenerateAcw = true)]
    public partial class BarcodeCaptureFeedback : Java.Lang.Object
    {
        public Core.Common.Feedback.Feedback Success { get; set; } = new Core.Common.Feedback.Feedback();
    }

    /// <summary>What one frame recognized.</summary>
    [Register("com/evsanix/datacapture/barcode/capture/BarcodeCaptureSession", DoNotGenerateAcw = true)]
    public partial class BarcodeCaptureSession : Java.Lang.Object
    {
        internal BarcodeCaptureSession(IList<Data.Barcode> newlyRecognizedBarcodes)
        {
            NewlyRecognizedBarcodes = newlyRecognizedBarcodes;
        }

        public IList<Data.Barcode> NewlyRecognizedBarcodes { get; }
    }

    [Register("com/evsanix/datacapture/barcode/capture/BarcodeCaptureListener", "", "Evsanix.DataCapture.Barcode.Capture.IBarcodeCaptureListenerInvoker")]
    public partial interface IBarcodeCaptureListener : IJavaObject
    {
        void OnBarcodeScanned(BarcodeCapture barcodeCapture, BarcodeCaptureSession session, IFrameData frameData);

        void OnObservationStarted(BarcodeCapture barcodeCapture);

        void OnObservationStopped(BarcodeCapture barcodeCapture);

        void OnSessionUpdated(BarcodeCapture barcodeCapture, BarcodeCaptureSession session, IFrameData frameData);
    }

    /// <summary>Single-code capture, a mode of a context.</summary>
    [Register("com/evsanix/datacapture/barcode/capture/BarcodeCapture", DoNotGenerateAcw = true)]
    public sealed partial class BarcodeCapture : Java.Lang.Object, IDataCaptureMode
    {
        readonly List<IBarcodeCaptureListener> listeners = new List<IBarcodeCaptureListener>();

        BarcodeCapture(DataCaptureContext context, BarcodeCaptureSettings settings)
        {
            Context = context;
            Settings = settings;
        }

        internal DataCaptureContext Context { get; }

        internal BarcodeCaptureSettings Settings { get; }

        public bool Enabled { get; set; } = true;

        public BarcodeCaptureFeedback Feedback { get; set; } = new BarcodeCaptureFeedback();

        public static CameraSettings RecommendedCameraSettings => new CameraSettings { PreferredResolution = VideoResolution.Hd };

        /// <summary>Adds the mode to the context (with a context, as the SDK does).</summary>
        public static BarcodeCapture Create(DataCaptureContext context, BarcodeCaptureSettings settings)
        {
            var capture = new BarcodeCapture(context, settings);
            context?.AddMode(capture);
            return capture;
        }

        public void AddListener(IBarcodeCaptureListener listener)
        {
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
                listener.OnObservationStarted(this);
            }
        }

        public void RemoveListener(IBarcodeCaptureListener listener)
        {
            if (listeners.Remove(listener))
            {
                listener.OnObservationStopped(this);
            }
        }
    }
}

namespace Evsanix.DataCapture.Barcode.UI.Overlay
{
    /// <summary>Draws the codes a barcode capture recognizes over its view's camera picture.</summary>
    [Register("com/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlay", DoNotGenerateAcw = true)]
    public sealed partial class BarcodeCaptureOverlay : Java.Lang.Object, IDataCaptureOverlay
    {
        BarcodeCaptureOverlay(Capture.BarcodeCapture barcodeCapture)
        {
            BarcodeCapture = barcodeCapture;
        }

        internal Capture.BarcodeCapture BarcodeCapture { get; }

        /// <summary>With a view, the overlay is added to it.</summary>
        public static BarcodeCaptureOverlay Create(Capture.BarcodeCapture barcodeCapture, DataCaptureView view)
        {
            var overlay = new BarcodeCaptureOverlay(barcodeCapture);
            view?.AddOverlay(overlay);
            return overlay;
        }
    }
}

namespace Evsanix.DataCapture.Barcode.Tracking.Data
{
    /// <summary>A code followed from frame to frame.</summary>
    [Register("com/evsanix/datacapture/barcode/tracking/data/TrackedBarcode", DoNotGenerateAcw = true)]
    public partial class TrackedBarcode : Java.Lang.Object
    {
        internal TrackedBarcode(int identifier, Barcode.Data.Barcode barcode)
        {
            Identifier = identifier;
            Barcode = barcode;
        }

        internal int Identifier { get; }

        public Barcode.Data.Barcode Barcode { get; }
    }
}

namespace Evsanix.DataCapture.Barcode.Tracking.Capture
{
    [Register("com/evsanix/datacapture/barcode/tracking/capture/BarcodeTrackingSettings", DoNotGenerateAcw = true)]
    public partial class BarcodeTrackingSettings : Java.Lang.Object
    {
        readonly SymbologySettingsTable symbologies = new SymbologySettingsTable();

        BarcodeTrackingSettings()
        {
        }

        public void EnableSymbologies(ICollection<Symbology> symbologies)
        {
            this.symbologies.EnableSymbologies(symbologies);
        }

        public SymbologySettings GetSymbologySettings(Symbology symbology)
        {
            return symbologies.GetSymbologySettings(symbology);
        }

        public static BarcodeTrackingSettings Create()
        {
            return new BarcodeTrackingSettings();
        }
    }

    /// <summary>The codes tracked in one frame: those newly added and all, by identifier.</summary>
    [Register("com/evsanix/datacapture/barcode/tracking/capture/BarcodeTrackingSession", DoNotGenerateAcw = true)]
    public partial class BarcodeTrackingSession : Java.Lang.Object
    {
        internal BarcodeTrackingSession(IList<TrackedBarcode> addedTrackedBarcodes, IDictionary<int, TrackedBarcode> trackedBarcodes)
        {
            AddedTrackedBarcodes = addedTrackedBarcodes;
            TrackedBarcodes = trackedBarcodes;
        }

        public IList<TrackedBarcode> AddedTrackedBarcodes { get; }

        public IDictionary<int, TrackedBarcode> TrackedBarcodes { get; }
    }

    [Register("com/evsanix/datacapture/barcode/tracking/capture/BarcodeTrackingListener", "", "Evsanix.DataCapture.Barcode.Tracking.Capture.IBarcodeTrackingListenerInvoker")]
    public partial interface IBarcodeTrackingListener : IJavaObject
    {
        void OnObservationStarted(BarcodeTracking barcodeTracking);

        void OnObservationStopped(BarcodeTracking barcodeTracking);

        void OnSessionUpdated(BarcodeTracking barcodeTracking, BarcodeTrackingSession session, IFrameData frameData);
    }

    /// <summary>Multi-code tracking, a mode of a context.</summary>
    [Register("com/evsanix/datacapture/barcode/tracking/capture/BarcodeTracking", DoNotGenerateAcw = true)]
    public sealed partial class BarcodeTracking : Java.Lang.Object, IDataCaptureMode
    {
        readonly List<IBarcodeTrackingListener> listeners = new List<IBarcodeTrackingListener>();

        BarcodeTracking(DataCaptureContext context, BarcodeTrackingSettings settings)
        {
            Context = context;
            Settings = settings;
        }

        internal DataCaptureContext Context { get; }

        internal BarcodeTrackingSettings Settings { get; }

        public bool Enabled { get; set; } = true;

        public static CameraSettings RecommendedCameraSettings => new CameraSettings { PreferredResolution = VideoResolution.Hd };

        public static BarcodeTracking Create(DataCaptureContext context, BarcodeTrackingSettings settings)
        {
            var tracking = new BarcodeTracking(context, settings);
            context?.AddMode(tracking);
            return tracking;
        }

        public void AddListener(IBarcodeTrackingListener listener)
        {
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
                listener.OnObservationStarted(this);
            }
        }
    }
}

namespace Evsanix.DataCapture.Barcode.Tracking.UI.Overlay
{
    [Register("com/evsanix/datacapture/barcode/tracking/ui/overlay/BarcodeTrackingBasicOverlayListener", "", "Evsanix.DataCapture.Barcode.Tracking.UI.Overlay.IBarcodeTrackingBasicOverlayListenerInvoker")]
    public partial interface IBarcodeTrackingBasicOverlayListener : IJavaObject
    {
        Brush BrushForTrackedBarcode(BarcodeTrackingBasicOverlay overlay, TrackedBarcode trackedBarcode);

        void OnTrackedBarcodeTapped(BarcodeTrackingBasicOverlay overlay, TrackedBarcode trackedBarcode);
    }

    /// <summary>Draws each tracked code with a brush (the listener's, else the default).</summary>
    [Register("com/evsanix/datacapture/barcode/tracking/ui/overlay/BarcodeTrackingBasicOverlay", DoNotGenerateAcw = true)]
    public sealed partial class BarcodeTrackingBasicOverlay : Java.Lang.Object, IDataCaptureOverlay
    {
        BarcodeTrackingBasicOverlay(Tracking.Capture.BarcodeTracking barcodeTracking)
        {
            BarcodeTracking = barcodeTracking;
        }

        internal Tracking.Capture.BarcodeTracking BarcodeTracking { get; }

        public IBarcodeTrackingBasicOverlayListener Listener { get; set; }

        public Brush Brush { get; set; } = new Brush();

        public static BarcodeTrackingBasicOverlay Create(Tracking.Capture.BarcodeTracking barcodeTracking, DataCaptureView view)
        {
            var overlay = new BarcodeTrackingBasicOverlay(barcodeTracking);
            view?.AddOverlay(overlay);
            return overlay;
        }
    }
}
