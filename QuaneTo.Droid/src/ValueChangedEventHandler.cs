/*
 * Delegate type for handlers that receive a changed boolean value.
 */
namespace QuaneTo.Droid
{
    public delegate void ValueChangedEventHandler(bool value);
}
