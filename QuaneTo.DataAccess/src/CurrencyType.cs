namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Currency of a product price; no currency is named in the code, so only the default.
    /// </summary>
    public enum CurrencyType
    {
        None
    }
}
