/*
 * Lets several items be appended in one call that returns the list, so calls can chain.
 */
using System.Collections.Generic;

namespace QuaveRia
{
    public static class WAExtensions
    {
        public static List<T> Add<T>(this List<T> list, params T[] items)
        {
            list.AddRange(items);
            return list;
        }
    }
}
