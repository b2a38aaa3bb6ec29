namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Kind of data whose last update is checked (sent by name) and saved per organisation. The
    /// Pascal-case names are the view models' names for the same values.
    /// </summary>
    public enum LastUpdateType
    {
        all,
        controllocationobjectquestion,
        requiredProcessSettings,
        purchaseOrder,
        despatchAdvice,
        MasterData = all,
        SettingsMasterData = requiredProcessSettings,
        PurchaseOrder = purchaseOrder,
        DespAdv = despatchAdvice
    }
}
