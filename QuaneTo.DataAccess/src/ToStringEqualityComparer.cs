using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Two items are equal when their ToString texts are.
    /// </summary>
    public class ToStringEqualityComparer<T> : IEqualityComparer<T>
    {
        public bool Equals(T x, T y)
        {
            return x?.ToString() == y?.ToString();
        }

        public int GetHashCode(T obj)
        {
            return obj?.ToString()?.GetHashCode() ?? 0;
        }
    }
}
