/*
 * Partitions a graph's nodes into groups with a worklist, then returns them as ReferenceCollector
 * objects. The graph is wrapped in a GraphBuilder and validated first. The list starts with an
 * empty group at index 0 and a root group at index 1. Each unprocessed group is flagged, and for
 * every layer the children of its cluster nodes on that layer form a set. That set is matched to
 * an existing group or appended as a new one, and the group's index goes into the current group's
 * per-layer counts. The loop ends once no unflagged group remains.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Diagnostics.Tracing;

internal static class ClusterBuilder
{
    internal static readonly PlaceholderPart defaultFactory =
        new();

    public static IEnumerable<ReferenceCollector> BuildGroups(Graph graph, int layerCount)
    {
        graph = new GraphBuilder(graph, defaultFactory);
        graph.Validate();
        var emptyGroup = new ReferenceCollector(new HashSet<INode2>(), layerCount);
        var rootGroup = new ReferenceCollector(graph.__ne19156403af3331114ac205c(), layerCount);
        var groups = new List<ReferenceCollector> { emptyGroup, rootGroup };
        while (true)

        {
            // Scanning starts at 1, so the empty group at index 0 is never expanded. Groups
            // appended later are picked up by later passes.
            ReferenceCollector current = null;
            for (var g = 1; g < groups.Count; g++)

            {
                if (!groups[g].GetFlagged())

                {
                    current = groups[g];
                    break;
                }
            }

            if (current == null)

            {
                break;
            }

            // Flagging before expansion keeps a group from being expanded twice, even when it is
            // matched again as a child set.
            current.SetFlagged(true);
            for (var layer = 0; layer < layerCount; layer++)

            {
                var children = new HashSet<INode2>();
                foreach (var node in current.GetItems())

                {
                    if (node is ClusterNode cluster && cluster.auat() == layer)

                    {
                        SetHelper.nbd(children, node.GetChildren());
                    }
                }

                // A layer with no children leaves that layer's count entry as it was.
                if (children.Count == 0)

                {
                    continue;
                }

                // The search covers index 0 as well, so a child set matched to the empty group can
                // record 0.
                var index = -1;
                for (var m = 0; m < groups.Count; m++)

                {
                    if (SetHelper.nbe(
                            children, groups[m]
                                .GetItems()))

                    {
                        index = m;
                        break;
                    }
                }

                if (index == -1)

                {
                    groups.Add(new ReferenceCollector(children, layerCount));
                    index = groups.Count - 1;
                }

                // For example, if the children on layer 2 match groups[3], counts[2] becomes 3.
                current.GetCounts()[layer] = index;
            }
        }

        return groups;
    }
}
