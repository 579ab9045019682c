using System;
using System.Collections.Generic;
using System.Linq;

namespace TELTATRO.CoreKit
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Whether items hold one that equals says is item.
        /// </summary>
        public static bool Contains<T>(this IEnumerable<T> items, T item, Func<T, T, bool> equals)
        {
            return items.Any(other => equals(other, item));
        }
    }
}
