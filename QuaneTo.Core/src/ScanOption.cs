/*
 * Two scan kinds, barcode or QR code, numbered 0 and 1.
 */
namespace QuaneTo.Core
{
    public enum ScanOption
    {
        BARCODE,
        QRCODE
    }
}
