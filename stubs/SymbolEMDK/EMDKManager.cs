// Stand-in for the Symbol EMDK manager binding (Symbol.XamarinEMDK.EMDKManager, EMDKResults): opening
// the EMDK is its licence and initialisation check, and here it always refuses: GetEMDKManager answers
// a failure status and the listener is never handed a manager, so no feature (barcode scanner) can be
// had, whatever the app or device.
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Symbol.XamarinEMDK
{
    [Register("com/symbol/emdk/EMDKResults", DoNotGenerateAcw = true)]
    public partial class EMDKResults : Java.Lang.Object
    {
        internal EMDKResults(STATUS_CODE statusCode)
        {
            StatusCode = statusCode;
        }

        public STATUS_CODE StatusCode { get; }

        public enum STATUS_CODE
        {
            Success,
            Failure,
        }
    }

    [Register("com/symbol/emdk/EMDKManager", DoNotGenerateAcw = true)]
    public sealed partial class EMDKManager : Java.Lang.Object
    {
        readonly Barcode.BarcodeManager barcodeManager = new Barcode.BarcodeManager();

        EMDKManager()
        {
        }

        /// <summary>Always refused: the status is Failure and listener.OnOpened is never called.</summary>
        public static EMDKResults GetEMDKManager(Context context, IEMDKListener listener)
        {
            AndroidSystem.Screen.WriteLine("[EMDK] the EMDK service refused to open: no licensed EMDK on this device");
            return new EMDKResults(EMDKResults.STATUS_CODE.Failure);
        }

        public Java.Lang.Object GetInstance(FEATURE_TYPE featureType)
        {
            return featureType == FEATURE_TYPE.Barcode ? barcodeManager : null;
        }

        public void Release(FEATURE_TYPE featureType)
        {
            if (featureType == FEATURE_TYPE.Barcode)
            {
                barcodeManager.Release();
            }
        }

        public void Release()
        {
            barcodeManager.Release();
        }

        public enum FEATURE_TYPE
        {
            Barcode,
        }

        [Register("com/symbol/emdk/EMDKManager$EMDKListener", "", "Symbol.XamarinEMDK.EMDKManager/IEMDKListenerInvoker")]
        public partial interface IEMDKListener : IJavaObject
        {
            void OnOpened(EMDKManager p0);

            void OnClosed();
        }
    }
}
