/*
 * Two chart kinds, temperature and humidity, numbered 0 and 1.
 */
namespace QuaneTo.Core
{
    public enum ChartType
    {
        Temperature,
        Humidity
    }
}
