using Newtonsoft.Json;
using System;

namespace QuaneTo.Core
{
    /// <summary>
    /// Static class that implements the clone method.
    /// </summary>
    public static class CloneMethod
    {
        /// <summary>
        /// Object clone.
        /// </summary>
        /// <typeparam name="T">The object type.</typeparam>
        /// <param name="source">The object to clone.</param>
        /// <returns>The cloned object.</returns>
        public static T Clone<T>(this T source)
        {
            // Deep copy made by a JSON round trip with Newtonsoft defaults. Only members that get
            // serialized are copied, and private state may be lost.
            T objectToClone = default(T);

            if (ReferenceEquals(source, null))
            {
                return default(T);
            }

            try
            {
                objectToClone = JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
            }
            catch (Exception)
            {
                // If serialization fails, default(T) is returned instead of an exception, so
                // callers cannot tell a failure from a null source.
                return objectToClone;

            }

            return objectToClone;
        }
    }
}
