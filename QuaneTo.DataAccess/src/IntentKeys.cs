namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Presentation bundle keys for showing a view model inside a tab.
    /// </summary>
    public enum IntentKeys
    {
        Tab,
        ShowInTab
    }
}
