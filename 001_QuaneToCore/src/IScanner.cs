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
		Task<AdvancedScannerResult> ScanZXing(ScanOption? option);
		Task<AdvancedScannerResult> ScanZXing(ScanOption? option, string typedBarcode, bool autoSubmit);
		Task<AdvancedScannerResult> ScanZebra(ScanOption? option);
		Task<AdvancedScannerResult> ScanZebra(ScanOption? option, string typedBarcode, bool autoSubmit);
	}
}
