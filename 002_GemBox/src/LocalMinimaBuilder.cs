/*
 * Builds a ring of linked vertices for each input path and records every local minimum found while
 * walking each ring. Local maxima and open-path ends are flagged on the vertices.
 * BoundsBuildLocalMinima creates vertices, closes each ring and classifies turning points by
 * changes in Y direction, and AddLocalMinimum registers a vertex at most once. Both lists are
 * passed in by the caller and are only appended to.
 */
using System.Collections.Generic;

internal static class LocalMinimaBuilder
{
    internal static void AddLocalMinimum(ListNode vertex, ClipKind kind, bool isOpen, List<LocalMinima> minimaList)
    {

        // The LocalMin flag makes registration idempotent: a vertex reached twice yields a single
        // LocalMinima.
        if ((vertex.Owner & ItemOwner.LocalMin) != 0)
        {
            return;
        }

        vertex.Owner |= ItemOwner.LocalMin;
        LocalMinima localMinima = new LocalMinima(vertex, kind, isOpen);
        minimaList.Add(localMinima);
    }

    internal static void BuildLocalMinima(DashPattern2 paths, ClipKind kind, bool isOpen, List<LocalMinima> minimaList, List<ListNode> vertexList)
    {
        // Counting points first lets the vertex list grow once. Consecutive duplicates are skipped
        // later, so this count is an upper bound.
        int count = 0;
        foreach (PointList3 path in paths)
        {
            count += path.Count;
        }

        vertexList.Capacity = vertexList.Count + count;
        foreach (PointList3 path in paths)
        {
            ListNode first = null;
            ListNode last = null;
            // Each new node is given the node added before it, and that earlier node's Previous is
            // set to the new one. Walking Previous therefore follows input order.
            foreach (ItemValue point in path)
            {
                if (first == null)
                {
                    first = new ListNode(point, ItemOwner.None, null);
                    vertexList.Add(first);
                    last = first;
                }
                else
                {
                    // A point equal to the last kept one is dropped, so (1,1),(1,1),(2,3) keeps
                    // two vertices.
                    if (last.Value != point)
                    {
                        ListNode next = new ListNode(point, ItemOwner.None, last);
                        vertexList.Add(next);
                        last.Previous = next;
                        last = next;
                    }
                }
            }

            if (last != null && last.Next != null)
            {
                // For a closed path, a final point equal to the first is stepped back over via
                // Next, so the ring does not hold the start twice.
                if (!isOpen && last.Value == first.Value)
                {
                    last = last.Next;
                }

                // Linking the two ends makes a ring, so every later walk ends when it returns to
                // first.
                last.Previous = first;
                first.Next = last;
                if (isOpen || !(last.Previous == last))
                {
                    bool ascending;
                    bool startAscending;
                    if (isOpen)
                    {
                        // For an open path, the start is classified by the first later vertex
                        // whose Y differs. If that Y is not greater, the start is registered as a
                        // local minimum; otherwise it is flagged LocalMax. Both cases replace its
                        // flags with OpenStart.
                        ListNode node = first.Previous;
                        while (node != first && node.Value.Y == first.Value.Y)
                        {
                            node = node.Previous;
                        }

                        ascending = node.Value.Y <= first.Value.Y;
                        if (ascending)
                        {
                            first.Owner = ItemOwner.OpenStart;
                            AddLocalMinimum(first, kind, true, minimaList);
                        }
                        else
                        {
                            first.Owner = ItemOwner.OpenStart | ItemOwner.LocalMax;
                        }
                    }
                    else
                    {
                        // For a closed path, the starting direction comes from the first vertex
                        // along Next whose Y differs from first's.
                        last = first.Next;
                        while (last != first && last.Value.Y == first.Value.Y)
                        {
                            last = last.Next;
                        }

                        // Every vertex shares one Y, so this flat closed path produces no minima
                        // and is skipped.
                        if (last == first)
                        {
                            continue;
                        }

                        ascending = last.Value.Y > first.Value.Y;
                    }

                    startAscending = ascending;
                    last = first;
                    ListNode current = first.Previous;
                    while (current != first)
                    {
                        // Larger Y counts as lower here. Starting ascending with Ys 0, 5, 2, the Y
                        // 0 vertex is flagged LocalMax when Y rises to 5. The Y 5 vertex becomes a
                        // local minimum when Y then falls to 2.
                        if (current.Value.Y > last.Value.Y & ascending)
                        {
                            last.Owner |= ItemOwner.LocalMax;
                            ascending = false;
                        }
                        else if (current.Value.Y < last.Value.Y && !ascending)
                        {
                            ascending = true;
                            AddLocalMinimum(last, kind, isOpen, minimaList);
                        }

                        last = current;
                        current = current.Previous;
                    }

                    // An open path's last vertex gets OpenEnd and closes the final run. If the
                    // walk is still ascending it is a maximum; otherwise it is a minimum.
                    if (isOpen)
                    {
                        last.Owner |= ItemOwner.OpenEnd;
                        if (ascending)
                        {
                            last.Owner |= ItemOwner.LocalMax;
                        }
                        else
                        {
                            AddLocalMinimum(last, kind, isOpen, minimaList);
                        }
                    }
                    else
                    {
                        // If the direction at the end of the walk differs from the starting one,
                        // the last vertex visited gets the missing turn. It becomes a minimum when
                        // the walk started ascending, otherwise a maximum.
                        if (ascending != startAscending)
                        {
                            if (startAscending)
                            {
                                AddLocalMinimum(last, kind, false, minimaList);
                            }
                            else
                            {
                                last.Owner |= ItemOwner.LocalMax;
                            }
                        }
                    }
                }
            }
        }
    }
}
