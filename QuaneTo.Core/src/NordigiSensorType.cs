namespace QuaneTo.Core
{
    /// <summary>
    /// Where a sensor takes its reading.
    /// </summary>
    public enum NordigiSensorType
    {
        Standard,
        External,
        // The reading format names the download uses for the same two kinds of sensor.
        Old = Standard,
        New = External
    }
}
