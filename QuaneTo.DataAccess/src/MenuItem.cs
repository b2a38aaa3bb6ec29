namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Entries of the main menu; the enabled list comes from the server config by name.
    /// </summary>
    public enum MenuItem
    {
        Procedure,
        FullPlan,
        TempSensors,
        Scanner,
        RotationSchedule,
        PurchacheOrder,
        DispacheAdvice,
        Contacts
    }
}
