/*
 * One read-only flag telling whether a cell category is completed.
 */
namespace QuaneTo.Core
{
    public interface ICellCategoryComplete
    {
        bool Completed { get; }
    }
}
