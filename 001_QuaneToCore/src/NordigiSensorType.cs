namespace QuaneTo.Core
{
    /// <summary>
    /// Where a sensor takes its reading.
    /// </summary>
    public enum NordigiSensorType
    {
        Standard,
        External
    }
}
