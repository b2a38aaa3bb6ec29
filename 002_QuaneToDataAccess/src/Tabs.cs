namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Tabs of the main screen; the tab list comes from the server config by name.
    /// </summary>
    public enum Tabs
    {
        Procedure,
        HighlightedEvents,
        TemperatureSensors,
        Chat,
        Menu,
        Calendar,
        PurchaseOrders,
        ProductionOrders,
        SalesOrders,
        Issues,
        Temperature,
        Events,
        Procedures,
        Contacts,
        FullPlan,
        None
    }
}
