/*
 * Small sequence helpers: run an action on each item, a stable insertion sort by a before-test, a
 * random pick, and the first match.
 */
using System;
using System.Collections.Generic;

namespace TimeManagerEngine
{
    public static class LinqExtensions
    {
        public static void Do<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }

        // isBefore(a, b) tells whether a goes before b; equal items keep their order.
        public static List<T> SortBy<T>(this IEnumerable<T> source, Func<T, T, bool> isBefore, bool descending = false)
        {
            var list = new List<T>();
            foreach (var item in source)
            {
                int i = list.Count;
                // Steps back past every item the new one goes before (or, when descending, after).
                // Equal items therefore stay behind earlier ones. For example, ascending 3, 1, 2
                // gives [3], then [1, 3], then [1, 2, 3].
                while (i > 0 && (descending ? isBefore(list[i - 1], item) : isBefore(item, list[i - 1])))
                    i--;
                list.Insert(i, item);
            }
            return list;
        }

        public static T RandomElement<T>(this IList<T> source)
        {
            // Unity's int Range leaves out its max, so the index stays within 0 to Count - 1.
            return source[UnityEngine.Random.Range(0, source.Count)];
        }

        public static T FirstOrDefault<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            foreach (var item in source)
                if (predicate(item))
                    return item;
            return default(T);
        }
    }
}
