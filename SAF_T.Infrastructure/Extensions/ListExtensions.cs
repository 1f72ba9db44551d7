/*
 * Groups and deduplicates lists of mapped records. Grouping keys on ParentID, or on ParentID and
 * AccountID joined as one string. The two RemoveDuplicates methods edit the list in place. Above
 * Generator.PerformanceRowsThreshold rows they sort a copy and compare neighbours; otherwise they
 * use a pairwise scan.
 */
using SAF_T.Core.Mapping.Base;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace SAF_T.Infrastructure.Extensions
{
    public static class ListExtensions
    {
        public static IEnumerable<IGrouping<string, T>> GroupByParentID<T>(this IEnumerable<T> list) where T : BaseStructure
            => list.GroupBy(item => item.ParentID);
        /// <summary>
        /// The key is plain string concatenation, so ParentID "P1" with AccountID "4011" groups
        /// under "P14011".
        /// </summary>
        public static IEnumerable<IGrouping<string, T>> GroupByParentIDAndAccountId<T>(this IEnumerable<T> list) where T : BaseStructureWithAccountID
            => list.GroupBy(item => item.ParentID + item.AccountID);

        public static void RemoveDuplicates<T>(this List<T> items) where T : IBaseElement<T>
        {
            if (items.Count > Generator.PerformanceRowsThreshold)
            {
                // The list is sorted by key so that equal-key items sit next to each other, which
                // the adjacent comparison in RemoveDuplicatesEfficient relies on.
                var sorted = items.OrderBy(item => item.KeySelector(item)).ToArray();

                RemoveDuplicatesEfficient(items, sorted);
            }
            else
            {
                RemoveDuplicatesSlow(items);
            }
        }
        public static void RemoveDuplicatesWithSecondaryKey<T>(this List<T> items) where T : IBaseElementWithSecondaryKey<T>
        {
            if (items.Count > Generator.PerformanceRowsThreshold)
            {
                var sorted = items.OrderBy(item => item.KeySelector(item)).ThenBy(item => item.SecondaryKeySelector(item)).ToArray();
                RemoveDuplicatesEfficient(items, sorted);
            }
            else
            {
                RemoveDuplicatesSlow(items);
            }
        }

        /// <summary>
        /// Walks the sorted copy and collects every item whose key matches its predecessor, so the
        /// first of each run in sorted order is kept. Except then filters the original list,
        /// keeping its original order.
        /// </summary>
        private static void RemoveDuplicatesEfficient<T>(List<T> items, T[] sortedItems) where T : IBaseElement<T>
        {
            var duplicates = new List<T>();
            T last = sortedItems[0];
            for (var i = 1; i < sortedItems.Count(); i++)
            {
                if (last.HasSameKey(sortedItems[i]))
                {
                    duplicates.Add(sortedItems[i]);
                }
                last = sortedItems[i];
            }

            var withoutDuplicates = items.Except(duplicates).ToList();

            items.Clear();
            items.AddRange(withoutDuplicates);
        }
        /// <summary>
        /// For each position, removes every later item with the same key, so the earliest
        /// occurrence wins. Keys A,B,A,C,B become A,B,C,B after i=0 and A,B,C after i=1.
        /// </summary>
        private static void RemoveDuplicatesSlow<T>(List<T> items) where T : IBaseElement<T>
        {
            for (var i = 0; i < items.Count; i++)
            {
                var duplicates = new List<T>();
                var node = items[i];
                for (var j = i + 1; j < items.Count; j++)
                {
                    if (node.HasSameKey(items[j]))
                    {
                        duplicates.Add(items[j]);
                    }
                }
                duplicates.ForEach(item => items.Remove(item));
            }
        }
    }
}
