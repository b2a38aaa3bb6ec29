namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Tabs of the main screen; the tab list comes from the server config by name. The Android
    /// main screen takes a tab's number as the place of its button in the bottom bar, so its tabs
    /// come first, in the bar's order.
    /// </summary>
    public enum Tabs
    {
        Issues,
        Calendar,
        Temperature,
        Events,
        PurchaseOrders,
        Chat,
        Procedures,
        Contacts,
        FullPlan,
        Procedure,
        HighlightedEvents,
        TemperatureSensors,
        Menu,
        ProductionOrders,
        SalesOrders,
        None
    }
}
