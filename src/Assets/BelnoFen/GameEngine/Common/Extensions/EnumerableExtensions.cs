using System.Collections.Generic;
using System.Linq;

namespace Assets.BelnoFen.GameEngine.Common.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The items' strings joined with the separator, e.g. [1, 2, 3] and ";" give "1;2;3".
        /// </summary>
        public static string GetJoinedString<T>(this IEnumerable<T> items, string separator)
        {
            return string.Join(separator, items);
        }

        /// <summary>
        /// One item drawn at random; default (null for classes) when there are none.
        /// </summary>
        public static T TakeByRandom<T>(this IEnumerable<T> items)
        {
            var list = items.ToList();
            if (list.Count == 0)
            {
                return default(T);
            }

            return list[Utils.Random.Range(0, list.Count)];
        }
    }
}
