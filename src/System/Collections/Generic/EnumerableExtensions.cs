/*
 * List helper that appends a value only when it is not null and returns the same list for
 * chaining.
 */
using System;

namespace System.Collections.Generic
{
    public static class EnumerableExtensions
    {
        public static List<T> AddIfNotNull<T>(this List<T> list, T value)
        {
            if (list == null)
            {
                throw new ArgumentNullException(nameof(list));
            }
            // For non-nullable value types this test is always true, so every value is added.
            if(value != null)
            {
                list.Add(value);
            }

            return list;
            
        }
    }
}
