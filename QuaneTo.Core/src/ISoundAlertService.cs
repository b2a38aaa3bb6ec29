/*
 * One parameterless method, Beep, for a sound alert.
 */
namespace QuaneTo.Core
{
    public interface ISoundAlertService
    {
        void Beep();
    }
}
