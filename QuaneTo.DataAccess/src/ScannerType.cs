namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Scan trigger of the premium scanner, from the configs "SSCC", "GTIN" and "ALL". The
    /// *Scanner names and Auto are the scanner screen's names for the same values.
    /// </summary>
    public enum ScannerType
    {
        SSCC,
        GTIN,
        ALL,
        SSCCScanner = SSCC,
        GTINScanner = GTIN,
        Auto = ALL
    }
}
