// Stand-in for the Symbol EMDK barcode binding (Symbol.XamarinEMDK.Barcode): the barcode manager, the
// laser scanner and its configuration, and the scan data it delivers. A read takes what the laser
// sees from the person at the host (Android.App.HostInput). The scanner is only handed out by an
// opened EMDK manager, which the stand-in EMDK never opens (see EMDKManager).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Runtime;

namespace Symbol.XamarinEMDK.Barcode
{
    public enum ScannerResults
    {
        Success,
        Failure,
        Cancel,
    }

    [Register("com/symbol/emdk/barcode/BarcodeManager", DoNotGenerateAcw = true)]
    public sealed partial class BarcodeManager : Java.Lang.Object
    {
        Scanner scanner;

        internal BarcodeManager()
        {
        }

        public Scanner GetDevice(DeviceIdentifier deviceIdentifier)
        {
            return scanner ?? (scanner = new Scanner());
        }

        internal void Release()
        {
            if (scanner != null && scanner.IsEnabled)
            {
                scanner.Disable();
            }
            scanner = null;
        }

        public enum DeviceIdentifier
        {
            Default,
        }
    }

    [Register("com/symbol/emdk/barcode/Scanner", DoNotGenerateAcw = true)]
    public sealed partial class Scanner : Java.Lang.Object
    {
        ScannerConfig config = new ScannerConfig();

        internal Scanner()
        {
        }

        public event EventHandler<DataEventArgs> Data;

        public event EventHandler<StatusEventArgs> Status;

        public bool IsEnabled { get; private set; }

        public bool IsReadPending { get; private set; }

        public void Enable()
        {
            IsEnabled = true;
            Status?.Invoke(this, new StatusEventArgs(new StatusData(StatusData.ScannerStates.Idle)));
        }

        public void Disable()
        {
            if (!IsEnabled)
            {
                throw new ScannerException("The scanner is not enabled.");
            }
            IsEnabled = false;
            IsReadPending = false;
            Status?.Invoke(this, new StatusEventArgs(new StatusData(StatusData.ScannerStates.Disabled)));
        }

        public ScannerConfig GetConfig()
        {
            return config;
        }

        public void SetConfig(ScannerConfig config)
        {
            this.config = config;
        }

        /// <summary>One read: the laser reads what the person at the host types; an empty answer
        /// reads nothing.</summary>
        public void Read()
        {
            // Unlike EMDK, where read() returns at once and the data comes later through the Data
            // event, this stub blocks on host input, raises Data before returning, and never keeps
            // IsReadPending set after the call ends.
            if (!IsEnabled)
            {
                throw new ScannerException("The scanner is not enabled.");
            }
            if (IsReadPending)
            {
                throw new ScannerException("A read is already pending.");
            }
            IsReadPending = true;
            var text = HostInput.Read("[laser scanner] the laser reads; type the code (empty: nothing read)");
            IsReadPending = false;
            if (!string.IsNullOrEmpty(text))
            {
                var scanData = new List<ScanDataCollection.ScanData> { new ScanDataCollection.ScanData(text) };
                Data?.Invoke(this, new DataEventArgs(new ScanDataCollection(ScannerResults.Success, scanData)));
            }
        }

        public partial class DataEventArgs : EventArgs
        {
            public DataEventArgs(ScanDataCollection p0)
            {
                P0 = p0;
            }

            public ScanDataCollection P0 { get; }
        }

        public partial class StatusEventArgs : EventArgs
        {
            public StatusEventArgs(StatusData p0)
            {
                P0 = p0;
            }

            public StatusData P0 { get; }
        }
    }

    [Register("com/symbol/emdk/barcode/ScannerException", DoNotGenerateAcw = true)]
    public partial class ScannerException : Java.Lang.Exception
    {
        public ScannerException(string message) : base(message)
        {
        }
    }

    [Register("com/symbol/emdk/barcode/ScanDataCollection", DoNotGenerateAcw = true)]
    public partial class ScanDataCollection : Java.Lang.Object
    {
        readonly IList<ScanData> scanData;

        internal ScanDataCollection(ScannerResults result, IList<ScanData> scanData)
        {
            Result = result;
            this.scanData = scanData;
        }

        public ScannerResults Result { get; }

        public IList<ScanData> GetScanData()
        {
            return scanData;
        }

        [Register("com/symbol/emdk/barcode/ScanDataCollection$ScanData", DoNotGenerateAcw = true)]
        public partial class ScanData : Java.Lang.Object
        {
            internal ScanData(string data)
            {
                Data = data;
            }

            public string Data { get; }
        }
    }

    [Register("com/symbol/emdk/barcode/StatusData", DoNotGenerateAcw = true)]
    public partial class StatusData : Java.Lang.Object
    {
        internal StatusData(ScannerStates state)
        {
            State = state;
        }

        public ScannerStates State { get; }

        public enum ScannerStates
        {
            Disabled,
            Idle,
            Waiting,
            Scanning,
            Error,
        }
    }

    [Register("com/symbol/emdk/barcode/ScannerConfig", DoNotGenerateAcw = true)]
    public partial class ScannerConfig : Java.Lang.Object
    {
        public SkipOnUnSupported SkipOnUnsupported { get; set; } = SkipOnUnSupported.None;

        public ScanParameters ScanParams { get; } = new ScanParameters();

        public ReaderParameters ReaderParams { get; } = new ReaderParameters();

        public enum SkipOnUnSupported
        {
            None,
            Param,
            All,
        }

        public partial class ScanParameters : Java.Lang.Object
        {
            public bool DecodeLEDFeedback { get; set; }
        }

        public partial class ReaderParameters : Java.Lang.Object
        {
            public ReaderSpecificParameters ReaderSpecific { get; } = new ReaderSpecificParameters();

            public partial class ReaderSpecificParameters : Java.Lang.Object
            {
                public LaserSpecificParameters LaserSpecific { get; } = new LaserSpecificParameters();

                public partial class LaserSpecificParameters : Java.Lang.Object
                {
                    public ContinuousReadParameters ContinuousRead { get; } = new ContinuousReadParameters();

                    public partial class ContinuousReadParameters : Java.Lang.Object
                    {
                        public bool IsContinuousScan { get; set; }
                    }
                }
            }
        }
    }
}
