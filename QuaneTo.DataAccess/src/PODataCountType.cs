namespace QuaneTo.DataAccess
{
    /// <summary>
    /// How order lines are counted, from the server config. The other spellings name the same
    /// two ways of counting.
    /// </summary>
    public enum PODataCountType
    {
        ByPallets,
        ByQuantity,
        Item,
        ByPallet = ByPallets,
        Pallet = ByPallets,
        Pallets = ByPallets,
        Quantity = ByQuantity,
        QTY = ByQuantity
    }
}
