/*
 * Null-tolerant helpers for collections and lists: a bulk add, bounds-checked reads and a
 * first-match search. Each returns a default or false instead of throwing on a missing list or a
 * bad index.
 */
using System;
using System.Collections.Generic;

internal static class CollectionExtensions
    {
      public static void AddAll<T>(this ICollection<T> collection, IEnumerable<T> items) {
        ArgumentGuard.ThrowIfNull(collection, StringTable.GetLabel(-535785936));
        // A null source is a no-op, while a null target collection throws above.
        if (items == null)
          return;
        if (collection is List<T> objList)
          objList.AddRange(items);
        else {
          foreach (T obj in items)
            collection.Add(obj);
        }
      }

      public static T GetOrDefault<T>(this IList<T> list, int index, T defaultValue) {
        // Example: for a list of 3 items, index 3 or -1 returns defaultValue and index 2 returns
        // the last item.
        if (list == null || index < 0 || index >= list.Count)
          return defaultValue;
        return list[index];
      }

      public static bool TryGetAt<T>(this IList<T> list, int index, out T value) {
        if (list == null || index < 0 || index >= list.Count) {
          value = default (T);
          return false;
        }
        value = list[index];
        return true;
      }

      public static bool TryFind<T>(this IList<T> list, Func<T, bool> predicate, out T value) {
        value = default (T);
        if (list == null || predicate == null)
          return false;
        foreach (var obj in list)
        {
          if (predicate(obj))
          {
            value = obj;
            return true;
          }
        }
        return false;
      }
    }
