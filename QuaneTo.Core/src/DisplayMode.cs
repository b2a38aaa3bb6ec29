/*
 * Two display modes, by process or by location, numbered 0 and 1.
 */
namespace QuaneTo.Core
{
    public enum DisplayMode
    {
        Process,
        Location
    }
}
