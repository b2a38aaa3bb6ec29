/*
 * Builds IEqualityComparer instances from two delegates, so collections can compare values by
 * caller-chosen rules without a dedicated class.
 */
using System;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public static class EqualityComparerFactory
    {
        /// <summary>
        /// Both delegates are required; the caller must keep them consistent, so values that equals
        /// treats as equal get the same hash code.
        /// </summary>
        public static IEqualityComparer<T> Create<T>(Func<T, int> getHashCode, Func<T, T, bool> equals)
        {
            if (getHashCode == null)
                throw new ArgumentNullException(nameof(getHashCode));
            if (equals == null)
                throw new ArgumentNullException(nameof(equals));
            return new Comparer<T>(getHashCode, equals);
        }

        /// <summary>
        /// Forwards each call unchanged to the stored delegates.
        /// </summary>
        private class Comparer<T> : IEqualityComparer<T>
        {
            private readonly Func<T, int> _getHashCode;
            private readonly Func<T, T, bool> _equals;

            public Comparer(Func<T, int> getHashCode, Func<T, T, bool> equals)
            {
                _getHashCode = getHashCode;
                _equals = equals;
            }
            public bool Equals(T x, T y)
            {
                return _equals(x, y);
            }
            public int GetHashCode(T obj)
            {
                return _getHashCode(obj);
            }
        }

    }
}
