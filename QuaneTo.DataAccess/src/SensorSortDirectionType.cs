namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Sort direction of the sensor list, sent by name in lower case.
    /// </summary>
    public enum SensorSortDirectionType
    {
        ASC,
        DESC
    }
}
