namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Sort field of the sensor list, sent by name.
    /// </summary>
    public enum SensorSortExprType
    {
        DisplayName,
        SensorDeviceID
    }
}
