/*
 * Expands an expression's resolved item set into a list of KeyTracker groups, each with a table of
 * count entries that point at other groups. As a worklist, it marks the first unloaded group
 * loaded. For each index j it merges the item sets of that group's IndexedValue2 elements whose
 * Index() is j. The merged set is matched against existing groups through SetOps.ausv or appended
 * as a new group, and its position is stored in GetCounts()[j]. The loop stops once every group
 * from index 1 on is loaded; index 0 holds an empty set and is never expanded.
 */
using System.Collections.Generic;

internal static class GroupPartitioner
{
    internal static readonly dwx sharedFactory = new dwx();

    public static IEnumerable<KeyTracker> Partition(IExpression expression, int count)
    {
        CompositeItem composite = new CompositeItem(expression, sharedFactory);
        composite.Resolve();
        KeyTracker empty = new KeyTracker(new HashSet<Element2>(), count);
        KeyTracker initial = new KeyTracker(composite.GetCombinedSet(), count);
        List<KeyTracker> groups = new List<KeyTracker>
        {
            empty,
            initial
        };
        while (true)
        {
            KeyTracker current = null;
            for (int i = 1; i < groups.Count; i++)
            {
                if (!groups[i].IsLoaded())
                {
                    current = groups[i];
                    break;
                }
            }
            if (current == null)
            {
                break;
            }
            current.SetLoaded(true);
            for (int j = 0; j < count; j++)
            {
                HashSet<Element2> items = new HashSet<Element2>();
                foreach (Element2 element in current.GetItems())
                {
                    IndexedValue2 indexed = element as IndexedValue2;
                    if (indexed != null && indexed.Index() == j) {
                        SetOps.ausu(items, element.GetItemSet());
                    }
                }
                // An index with no matching elements leaves GetCounts()[j] untouched.
                if (items.Count != 0)
                {
                    int found = -1;
                    for (int k = 0; k < groups.Count; k++)
                    {
                        if (SetOps.ausv(items, groups[k].GetItems()))
                        {
                            found = k;
                            break;
                        }
                    }
                    if (found == -1)
                    {
                        groups.Add(new KeyTracker(items, count));
                        found = groups.Count - 1;
                    }
                    current.GetCounts()[j] = found;
                }
            }
        }
        return groups;
    }
}
