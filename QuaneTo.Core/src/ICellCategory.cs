/*
 * A category-bound cell exposing its value, required and read-only flags, validation and change
 * tracking.
 */
using QuaneTo.DataAccess;

namespace QuaneTo.Core
{
    public interface ICellCategory : IValidate, IValueChangeTracker
    {
        string Value { get; }
        bool IsRequired { get; }
        Category Category { get; }
        bool IsReadonly { get; }
    }
}
