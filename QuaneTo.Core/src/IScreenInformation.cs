/*
 * Exposes the screen width as a read-only whole number.
 */
namespace QuaneTo.Core
{
    public interface IScreenInformation
    {
        int ScreenWidth { get; }
    }
}
