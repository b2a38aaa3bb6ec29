/*
 * Holds a settable DespatchAdvice item and exposes an Update method.
 */
using QuaneTo.DataAccess;

namespace QuaneTo.Core
{
    public interface IDespatchAdvice
    {
        DespatchAdvice Item { get; set; }
        void Update();

    }
}
