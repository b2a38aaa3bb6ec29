namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Input type of a category, parsed from the category's type name.
    /// </summary>
    public enum CategoryType
    {
        String,
        Number,
        Decimal,
        QrCode
    }
}
