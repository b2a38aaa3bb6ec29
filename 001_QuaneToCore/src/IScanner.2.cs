using System.Threading.Tasks;

namespace QuaneTo.Core
{
    /// <summary>
    /// Camera barcode scanning.
    /// </summary>
    public interface IScanner
    {
        /// <summary>
        /// A null option leaves the scan type to the implementation.
        /// </summary>
        Task<AdvancedScannerResult> ScanZXing(ScanOption? scanOption = null);
    }
}
