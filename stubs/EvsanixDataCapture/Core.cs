// Stand-in for the Evsanix data capture SDK's core (Evsanix.DataCapture.Core.*): the data capture
// context with its licence check, the camera as frame source, the capture view and overlays, feedback
// and brushes. The licence check always refuses, whatever key is given: the context comes back as
// the SDK hands it out, but unlicensed, and a mode on an unlicensed context recognizes nothing, so
// the camera delivers no frame and no listener is ever called. No key is held here.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using Evsanix.DataCapture.Core.Common.Async;
using Evsanix.DataCapture.Core.Source;
using Evsanix.DataCapture.Core.UI;

namespace Evsanix.DataCapture.Core.Capture
{
    /// <summary>A capture mode (barcode capture, barcode tracking) added to a context.</summary>
    public partial interface IDataCaptureMode : IJavaObject
    {
    }

    [Register("com/evsanix/datacapture/core/capture/DataCaptureContext", DoNotGenerateAcw = true)]
    public sealed partial class DataCaptureContext : Java.Lang.Object
    {
        readonly List<IDataCaptureMode> modes = new List<IDataCaptureMode>();

        DataCaptureContext()
        {
        }

        /// <summary>Whether the licence was accepted: never, here.</summary>
        internal bool IsLicensed => false;

        internal IFrameSource FrameSource { get; private set; }

        /// <summary>The licence check: refused for every key (a missing key too).</summary>
        public static DataCaptureContext ForLicenseKey(string licenseKey)
        {
            AndroidSystem.Screen.WriteLine("[Evsanix] the licence key is refused: no code will be recognized");
            return new DataCaptureContext();
        }

        public Task SetFrameSourceAsync(IFrameSource frameSource)
        {
            FrameSource = frameSource;
            return Task.CompletedTask;
        }

        internal void AddMode(IDataCaptureMode mode)
        {
            if (!modes.Contains(mode))
            {
                modes.Add(mode);
            }
        }

        public void RemoveMode(IDataCaptureMode mode)
        {
            modes.Remove(mode);
        }
    }
}

namespace Evsanix.DataCapture.Core.Common.Async
{
    /// <summary>What runs when an asynchronous call (a camera switching state) is done.</summary>
    public partial interface ICallback : IJavaObject
    {
        void Run(bool result);
    }
}

namespace Evsanix.DataCapture.Core.Common.Feedback
{
    [Register("com/evsanix/datacapture/core/common/feedback/Vibration", DoNotGenerateAcw = true)]
    public partial class Vibration : Java.Lang.Object
    {
    }

    [Register("com/evsanix/datacapture/core/common/feedback/Sound", DoNotGenerateAcw = true)]
    public partial class Sound : Java.Lang.Object
    {
    }

    /// <summary>What a recognition gives the user; with neither vibration nor sound, nothing.</summary>
    [Register("com/evsanix/datacapture/core/common/feedback/Feedback", DoNotGenerateAcw = true)]
    public partial class Feedback : Java.Lang.Object
    {
        public Feedback()
        {
        }

        public Feedback(Vibration vibration, Sound sound)
        {
            Vibration = vibration;
            Sound = sound;
        }

        internal Vibration Vibration { get; }

        internal Sound Sound { get; }
    }
}

namespace Evsanix.DataCapture.Core.Data
{
    /// <summary>A camera frame handed to a listener; disposing releases it.</summary>
    public partial interface IFrameData : IJavaObject, IDisposable
    {
    }
}

namespace Evsanix.DataCapture.Core.Source
{
    public enum FrameSourceState
    {
        Off,
        On,
        Starting,
        Stopping,
    }

    public enum TorchState
    {
        Off,
        On,
        Auto,
    }

    public enum VideoResolution
    {
        Auto,
        Hd,
        FullHd,
        Uhd4k,
    }

    public partial interface IFrameSource : IJavaObject
    {
    }

    [Register("com/evsanix/datacapture/core/source/CameraSettings", DoNotGenerateAcw = true)]
    public partial class CameraSettings : Java.Lang.Object
    {
        public VideoResolution PreferredResolution { get; set; } = VideoResolution.Auto;
    }

    /// <summary>The device's camera, the frame source of a context. Its frames go only to modes of a
    /// licensed context; none is licensed here, so it delivers none.</summary>
    [Register("com/evsanix/datacapture/core/source/Camera", DoNotGenerateAcw = true)]
    public sealed partial class Camera : Java.Lang.Object, IFrameSource
    {
        static readonly Camera defaultCamera = new Camera();

        Camera()
        {
        }

        internal FrameSourceState CurrentState { get; private set; } = FrameSourceState.Off;

        internal CameraSettings Settings { get; private set; } = new CameraSettings();

        public TorchState DesiredTorchState { get; set; } = TorchState.Off;

        public static Camera GetDefaultCamera()
        {
            return defaultCamera;
        }

        public Task ApplySettingsAsync(CameraSettings settings)
        {
            Settings = settings;
            return Task.CompletedTask;
        }

        public void SwitchToDesiredState(FrameSourceState state, ICallback whenDone = null)
        {
            CurrentState = state == FrameSourceState.On || state == FrameSourceState.Starting ? FrameSourceState.On : FrameSourceState.Off;
            whenDone?.Run(true);
        }

        public Task<bool> SwitchToDesiredStateAsync(FrameSourceState state)
        {
            SwitchToDesiredState(state);
            return Task.FromResult(true);
        }
    }
}

namespace Evsanix.DataCapture.Core.UI
{
    /// <summary>What a capture view draws over the camera picture.</summary>
    public partial interface IDataCaptureOverlay : IJavaObject
    {
    }

    /// <summary>The camera picture of a context with its overlays, a view of the screen.</summary>
    [Register("com/evsanix/datacapture/core/ui/DataCaptureView", DoNotGenerateAcw = true)]
    public partial class DataCaptureView : RelativeLayout
    {
        readonly List<IDataCaptureOverlay> overlays = new List<IDataCaptureOverlay>();

        DataCaptureView(Context context, Capture.DataCaptureContext dataCaptureContext) : base(context)
        {
            DataCaptureContext = dataCaptureContext;
        }

        internal Capture.DataCaptureContext DataCaptureContext { get; }

        public static DataCaptureView Create(Context context, Capture.DataCaptureContext dataCaptureContext)
        {
            return new DataCaptureView(context, dataCaptureContext);
        }

        public void AddOverlay(IDataCaptureOverlay overlay)
        {
            if (!overlays.Contains(overlay))
            {
                overlays.Add(overlay);
            }
        }
    }
}

namespace Evsanix.DataCapture.Core.UI.Style
{
    [Register("com/evsanix/datacapture/core/ui/style/Brush", DoNotGenerateAcw = true)]
    public partial class Brush : Java.Lang.Object
    {
    }
}
