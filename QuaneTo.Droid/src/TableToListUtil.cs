using System.Collections.Generic;
using System.Linq;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Lays a table out as one list, row after row, for a grid whose span is the column count.
    /// </summary>
    public static class TableToListUtil<T>
    {
        public static List<T> Transform(List<List<T>> table)
        {
            return table?.SelectMany(row => row).ToList() ?? new List<T>();
        }
    }
}
