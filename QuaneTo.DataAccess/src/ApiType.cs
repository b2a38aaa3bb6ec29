namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Backend environment, stored as its integer under SettingsKeys.ApiType. Prod, API1 and
    /// Ellevo are the names some screens use for Production; Local is this machine's stand-in
    /// server.
    /// </summary>
    public enum ApiType
    {
        Development,
        PreProduction,
        Production,
        Local,
        Prod = Production,
        API1 = Production,
        Ellevo = Production
    }
}
