/*
 * One method, HasValueChanged, reporting whether the implementer's value changed.
 */
namespace QuaneTo.Core
{
    public interface IValueChangeTracker
    {
        bool HasValueChanged();
    }
}
