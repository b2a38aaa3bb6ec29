/*
 * Three sensor kinds, Temperature, Water and Light, numbered 0 to 2.
 */
namespace QuaneTo.Core
{
    public enum SensorType
    {
        Temperature,
        Water,
        Light
    }
}
