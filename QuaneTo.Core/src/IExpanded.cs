/*
 * One read-write flag for whether an item is shown expanded.
 */
namespace QuaneTo.Core
{
    public interface IExpanded
    {
        bool Expanded { get; set; }
    }
}
