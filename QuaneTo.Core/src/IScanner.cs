using System.Threading.Tasks;
using QuaneTo.DataAccess;

namespace QuaneTo.Core
{
	/// <summary>
	/// Abstraction over the two barcode scanning back ends; every overload yields an
	/// AdvancedScannerResult for the given scan option.
	/// </summary>
	public interface IScanner
	{
		/// <summary>
		/// Camera barcode scanning. A null option leaves the scan type to the implementation.
		/// </summary>
		Task<AdvancedScannerResult> ScanZXing(ScanOption? scanOption = null);
		Task<AdvancedScannerResult> ScanZXing(ScanOption? option, string typedBarcode, bool autoSubmit);
		Task<AdvancedScannerResult> ScanZebra(ScanOption? option);
		Task<AdvancedScannerResult> ScanZebra(ScanOption? option, string typedBarcode, bool autoSubmit);
	}
}
