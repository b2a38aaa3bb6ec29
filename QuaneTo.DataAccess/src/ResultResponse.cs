/*
 * Wraps a single Results value of type T, bound by property name.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ResultResponse<T>
    {
        public T Results { get; set; }
    }
}
