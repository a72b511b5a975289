/*
 * Collection helpers that treat a null item source, list or predicate, or an out-of-range index,
 * as nothing to add or nothing found instead of throwing; AddRange checks its target collection
 * with Guard.
 */
using GemBox.Email;
using System;
using System.Collections.Generic;

internal static class CollectionExtensions2
{
    public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T>? items)
    {
        Guard.ThrowIfNull(collection, nameof(collection));

        if (items is null)
            return;

        // List<T> takes the whole sequence in one call; any other collection gets one Add per
        // item.
        if (collection is List<T> list)
        {
            list.AddRange(items);
            return;
        }

        foreach (var item in items)
            collection.Add(item);
    }

    public static T GetAtOrDefault<T>(this IList<T>? list, int index, T defaultValue)
    {
        // Example: on a three-item list, index 3 or -1 returns defaultValue.
        if (list is null || index < 0 || index >= list.Count)
            return defaultValue;
        else
            return list[index];
    }

    public static bool TryGetAt<T>(this IList<T>? list, int index, out T value)
    {
        if (list is null || index < 0 || index >= list.Count)
        {
            value = default!;
            return false;
        }
        else
        {
            value = list[index];
            return true;
        }
    }

    public static bool TryFindFirst<T>(this IList<T>? list, Func<T, bool> predicate, out T value)
    {
        value = default!;

        if (list is null || predicate is null)
            return false;

        foreach (var item in list)
        {
            if (predicate(item))
            {
                value = item;
                return true;
            }
        }

        return false;
    }
}
