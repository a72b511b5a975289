/*
 * Reduces an image's colors to a small palette in stages. First, color runs from colorTable are
 * spread over a grid of block nodes, empty nodes are dropped and the remaining nodes get
 * sequential palette indices. For large inputs below quality 100, nodes sharing a bucket are
 * greedily merged and the resulting index redirections are flattened. Random-pair merging then
 * cuts the count toward a target derived from quality, followed by an exhaustive pairwise pass
 * when that succeeds. Finally, each block node is assigned its closest palette entry, and that
 * entry is rebuilt from its blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class Quantizer
{
    public static void Quantize(int width, int height, acn colorTable, int quality, int paletteSize,
        int maxColorsPerNode, List<ahm> reducibleNodes, ahm finalNode, ushort[] indices)
    {
        // paletteSize acts as a shift in DoInit, grouping pixels into square blocks of side
        // 2^paletteSize with one node per block. A paletteSize of 0 gives a single node for all
        // colors.
        var nodesInRowsCount = paletteSize > 0 ? BitIndexer.avnl(width, paletteSize) : 1;
        var nodesInColumnsCount = paletteSize > 0 ? BitIndexer.avnl(height, paletteSize) : 1;
        int i;
        var nodeCount = nodesInRowsCount * nodesInColumnsCount;
        // Number of buckets in DoForm; twice this size (128 colors) is the threshold for running
        // that pass.
        const int minNodeMapSize = 64;

        var parentNodes = new ushort[nodeCount];
        var parentNodesBackup = new ushort[nodeCount];
        var nodes = new List<ahm>(nodeCount);

        for (i = 0; i < nodeCount; i++)
            nodes.Add(new ahm(maxColorsPerNode));

        DoInit(width, paletteSize, colorTable, nodes);

        // DoPostInit writes reducibleNodes[i] and indices[i] by position, so both must already
        // have at least nodeCount slots.
        var colorsCount = DoPostInit(nodes, reducibleNodes, indices);

        if (colorsCount > minNodeMapSize * 2 && quality < 100)
        {
            // This aliases parentNodes rather than copying it. The same array holds bucket numbers
            // for DoForm and is then cleared and reused by DoRedirect, so these calls must stay in
            // this order.
            var indicesBackup = parentNodes;

            var nodesMapCapacity = DoCalculateMapCapacity(nodeCount, quality);
            DoSetUniqueIndices(reducibleNodes, indicesBackup);
            DoForm(reducibleNodes, indices, parentNodesBackup, finalNode, indicesBackup, minNodeMapSize, nodesMapCapacity);
            DoRedirect(parentNodesBackup, colorsCount, parentNodes, indices);
        }

        var n = quality / 100f;
        // Maps quality to a target count along a cubic curve: 100 gives 100 colors, 50 gives 1 +
        // 0.125 × 99 = 13, and 0 gives 1.
        var desiredColorsCount = (int)(1 + (n * n * n * 99));
        // The exhaustive pass runs only if random merging reached the target or the count started
        // below it.
        if (DoCombineNodes(reducibleNodes, desiredColorsCount))
        {
            DoRemoveEmptyNodes(reducibleNodes);
            DoCombineNodes(reducibleNodes);
        }

        DoRemoveEmptyNodes(reducibleNodes);

        DoAssignIndices(nodes, reducibleNodes, indices);
    }

    private static void DoRemoveEmptyNodes(List<ahm> nodes)
    {
        // Stable in-place compaction; for example, [A, null, B] becomes [A, B] with the order
        // kept.
        var j = 0;
        for (var i = 0; i < nodes.Count; i++)
        {
            if (nodes[i] is { } node)
                nodes[j++] = node;
        }

        nodes.RemoveRange(j, nodes.Count - j);
    }

    private static void DoInit(int width, int paletteSize, acn colorTable, List<ahm> nodes)
    {
        int x = 0, y = 0, index;

        var paletteNodeCount = BitIndexer.avnl(width, paletteSize);

        foreach (var color in colorTable.ssa())
        {
            // The block is chosen from the run's starting pixel, so a run crossing a block border
            // goes wholly to the block where it starts. With paletteSize 2 and paletteNodeCount
            // 10, pixel (9, 5) maps to 1 × 10 + 2 = 12.
            index = paletteSize > 0 ? ((y >> paletteSize) * paletteNodeCount) + (x >> paletteSize) : 0;

            nodes[index].twr(color, false, 0);

            // x wraps into the following rows; with width 10, x 8 and a run of 5, x becomes 3 on
            // the next row.
            x += color.mbd();
            while (x >= width)
            {
                x -= width;
                y++;
            }
        }
    }

    private static void DoSetUniqueIndices(List<ahm> nodes, ushort[] bucketIndices)
    {
        var nodesCount = nodes.Count;
        var lookup = new gma();

        for (var i = 0; i < nodesCount; i++)
        {
            if (nodes[i] is not null)
                lookup.bjwu(nodes[i]);
        }

        // Every bjwv query runs after all bjwu calls, and null slots keep their old bucket value.
        for (var i = 0; i < nodesCount; i++)
        {
            if (nodes[i] is not null)
                bucketIndices[i] = (ushort)lookup.bjwv(nodes[i], 4);
        }
    }

    private static double DoCalculateMapCapacity(int nodeCount, int quality)
    {
        // Returns DoForm's merge factor, starting at 0.16. When quality is below 90, it is halved
        // once each for more than 256, 512 and 1024 nodes and once more for quality ≤ 50. For
        // example, 600 nodes at quality 40 give 0.16 / 8 = 0.02.
        var result = 0.16;

        if (quality < 90)
        {
            if (nodeCount > 256)
                result /= 2;

            if (nodeCount > 512)
                result /= 2;

            if (nodeCount > 1024)
                result /= 2;

            if (quality is <= 50)
                result /= 2;
        }

        return result;
    }

    private static int DoPostInit(List<ahm> nodes, List<ahm> reducibleNodes, ushort[] indices)
    {
        var nodesCount = nodes.Count;

        var distSquared = new adw();
        var bestMerge = new ValueStatistics();

        var paletteIndex = 0;
        for (var i = 0; i < nodesCount; ++i)
        {
            var node = nodes[i];
            node.twu(distSquared, bestMerge);

            // A node with all five twp() flags false counts as empty; its index becomes
            // ushort.MaxValue, which later passes skip.
            if (!node.twp()[0] && !node.twp()[1] && !node.twp()[2] &&
                !node.twp()[3] && !node.twp()[4])
            {
                nodes[i] = null;
                reducibleNodes[i] = null;
                indices[i] = ushort.MaxValue;
                continue;
            }

            reducibleNodes[i] = (ahm)(object)node.__n015fc52748ef41f36c39f572();
            // Indices go only to non-empty nodes, in node order, so they run from 0 to colorsCount
            // − 1 without gaps.
            indices[i] = (ushort)paletteIndex++;
        }

        return indices.Count(h => h != ushort.MaxValue);
    }

    private static void DoForm(List<ahm> nodes, ushort[] indices, ushort[] uniqueIndices, ahm finalNode,
        ushort[] bucketIndices, int mapSize, double mergeFactor)
    {
        // Each bucket keeps its first node in aylt (−1 when it has none) and a count of refused
        // merges in aylu.
        var nodesMap = new evg[64];
        for (var k = 0; k < mapSize; k++)
        {
            nodesMap[k].aylt = -1;
            nodesMap[k].aylu = 0;
        }

        for (var i = 0; i < nodes.Count; i++)
            uniqueIndices[i] = (ushort)i;

        var mergedIndices = new List<int>();
        var distanceSquared = new adw();
        var bestMerge = new ValueStatistics();

        for (var i = 0; i < nodes.Count; ++i)
        {
            if (nodes[i] is null)
                continue;

            var bucket = bucketIndices[i];
            int first = nodesMap[bucket].aylt;
            if (first == -1)
            {
                nodesMap[bucket].aylt = (short)i;
                continue;
            }

            // The threshold scales with the node's own twa value; a twv result below it makes the
            // node a candidate to merge into the bucket's first node.
            var error = -nodes[i].twa() * mergeFactor;

            if (nodes[first].twv(nodes[i], distanceSquared, bestMerge, error, finalNode) < error)
            {
                // && binds tighter than ||, so merging is allowed when finalNode's twn is set, or
                // when both nodes' twn equal uint.MaxValue. After 32 refusals in one bucket, the
                // merge happens regardless.
                var canMerge = finalNode.twn() != uint.MaxValue ||
                               nodes[i].twn() == uint.MaxValue && nodes[first].twn() == uint.MaxValue;
                const int maxSkips = 32;

                if (canMerge || nodesMap[bucket].aylu >= maxSkips)
                {
                    (finalNode, nodes[first]) = (nodes[first], finalNode);
                    nodes[i] = null;
                    mergedIndices.Add(i);

                    // Redirects i's palette index to first's; DoRedirect flattens these links
                    // later.
                    uniqueIndices[indices[i]] = indices[first];
                }
                else
                {
                    nodesMap[bucket].aylu++;
                }
            }
        }

        // Removing in descending order keeps the pending indices valid.
        foreach (var index in mergedIndices.OrderByDescending(h => h))
            nodes.RemoveAt(index);
    }

    private static bool DoCombineNodes(List<ahm> nodes, int desiredColorsCount)
    {
        var z = 0;
        var colorsCount = nodes.Count(h => h is not null);
        var initialColorsCount = colorsCount;
        // z counts consecutive passes without a merge. With 3 colors, maxIterations is 1 and no
        // pass runs at all.
        var maxIterations = initialColorsCount / 2;
        var distSquared = new adw();
        var bestMerge = new ValueStatistics();
        if (colorsCount < desiredColorsCount)
            return true;

        var priorityQueue = new List<GridMetrics>();
        const int maxEdges = 9;

        // Compact list of live node positions; pairs are sampled from it, and merged nodes are cut
        // out of it.
        var nodeIndices = new int[nodes.Count];
        var count = 0;
        for (var ia = 0; ia < nodes.Count; ia++)
        {
            if (nodes[ia] is not null)
                nodeIndices[count++] = ia;
        }

        // The fixed seed makes the sampled pairs, and therefore the result, repeatable.
        uint seed = 1;
        var pass = 0;
        while (pass < initialColorsCount && colorsCount >= desiredColorsCount && ++z < maxIterations)
        {
            // A new edge must beat the best queued error; with an empty queue, any negative error
            // qualifies.
            var thresh = priorityQueue.Count == 0 ? 0 : priorityQueue[0].GetScaleX();

            var half = colorsCount / 2;
            var range = (uint)((colorsCount - 1) * colorsCount);
            for (var i = 0; colorsCount >= 2 && i < half; ++i)
            {
                // Draws two distinct positions. With 4 colors the range is 12: n 7 gives x 2 and y
                // 1, while n 8 gives x 2 and y 2, which is shifted to 3 to skip x.
                var n = DoNextRandom(ref seed) % range;
                var x = (int)(n / (colorsCount - 1));
                var y = (int)(n % (colorsCount - 1));
                if (y >= x)
                    y++;

                x = nodeIndices[x];
                y = nodeIndices[y];

                var error = DoTryAdd(priorityQueue, maxEdges, nodes,
                    x, y, thresh, distSquared, bestMerge);
                if (error >= 0)
                    continue;

                thresh = error;

                if (priorityQueue.Count == maxEdges)
                    break;
            }

            if (priorityQueue.Count != 0)
            {
                // DoTryAdd stores the smaller index as the column, so index2 disappears and index1
                // receives the merge.
                var index1 = priorityQueue[0].GetColumnCount();
                var index2 = priorityQueue[0].GetRowCount();
                var nodeIndex = Array.IndexOf(nodeIndices, index2);
                nodeIndices.AsSpan(nodeIndex + 1, colorsCount - nodeIndex - 1).CopyTo(nodeIndices.AsSpan(nodeIndex));

                var node1 = nodes[index1];
                var node2 = nodes[index2];
                DoMerge(node2, node1, node1);

                node1.twb(priorityQueue[0].GetScaleY());
                nodes[index2] = null;
                colorsCount--;

                var j = 0;
                while (j < priorityQueue.Count)
                {
                    var edge = priorityQueue[j];
                    var touchesFirst = edge.GetColumnCount() == index1 || edge.GetColumnCount() == index2;
                    var touchesSecond = edge.GetRowCount() == index1 || edge.GetRowCount() == index2;
                    bool b;

                    // An edge with both ends in the merged pair is dropped by swapping in the last
                    // edge. j stays put, so the swapped-in edge is examined next.
                    if (touchesFirst && touchesSecond)
                    {
                        priorityQueue[j] = priorityQueue[priorityQueue.Count - 1];
                        priorityQueue.RemoveAt(priorityQueue.Count - 1);
                    }
                    else
                    {
                        // An edge touching one merged node is redirected to index1, reordered so
                        // column ≤ row, and re-evaluated; it is dropped if its error is no longer
                        // negative.
                        if (touchesFirst)
                        {
                            edge.SetColumnCount(index1);
                            b = true;
                        }
                        else if (touchesSecond)
                        {
                            edge.SetRowCount(index1);
                            b = true;
                        }
                        else
                        {
                            b = false;
                        }

                        if (edge.GetColumnCount() > edge.GetRowCount())
                        {
                            var temp = edge.GetRowCount();
                            edge.SetRowCount(edge.GetColumnCount());
                            edge.SetColumnCount(temp);
                        }

                        if (b)
                        {
                            DoUpdateEdgeError(nodes[edge.GetColumnCount()], nodes[edge.GetRowCount()], distSquared, bestMerge, 0, edge);
                            if (edge.GetScaleX() >= 0)
                            {
                                priorityQueue[j] = priorityQueue[priorityQueue.Count - 1];
                                priorityQueue.RemoveAt(priorityQueue.Count - 1);
                                continue;
                            }
                        }

                        // Every surviving edge passes through DoAdjustHeap, so afterwards slot 0
                        // holds the lowest error.
                        DoAdjustHeap(priorityQueue, edge);
                        j++;
                    }
                }

                z = 0;
            }

            pass++;
        }

        return colorsCount <= desiredColorsCount;
    }

    private static void DoRedirect(ushort[] src, int x, ushort[] cindices, ushort[] indices)
    {
        int j, i, cval;
        bool redone = true;
        while (redone)
        {
            redone = false;
            for (i = 0; i < x; i++)
            {
                j = src[i];
                // Follows parent links to the root while halving the path. With src [0, 0, 1, 2],
                // i 3 reaches root 0 and src[3] becomes 0; sweeps repeat until nothing changes.
                while (j != src[j])
                    j = src[j] = src[src[j]];

                if (j != src[i])
                {
                    redone = true;
                    src[i] = (ushort)j;
                }
            }
        }

        var count = 0;

        // The bucket table is no longer needed after DoForm and is cleared for renumbering.
        cindices.AsSpan().Clear();

        for (i = 0; i < indices.Length; i++)
        {
            if (indices[i] != ushort.MaxValue)
            {
                cval = src[indices[i]];
                // Roots are numbered from 1 in first-seen order, while root 0 stays 0, so roots 0,
                // 3, 3, 5 become 0, 1, 1, 2.
                if (cval > 0 && cindices[cval] == 0)
                    cindices[cval] = (ushort)++count;

                indices[i] = cindices[cval];
            }
        }
    }

    private static void DoCombineNodes(List<ahm> nodes)
    {
        // Called after DoRemoveEmptyNodes, so this count equals the list length and the loops
        // cover every node.
        var nodeCount = nodes.Count(h => h is not null);

        var queue = new List<GridMetrics>();

        // n² slots can hold every pair, so DoTryAdd never refuses an edge for lack of room.
        var prioQueueMaxSize = nodeCount * nodeCount;

        var distSquared = new adw();
        var bestMerge = new ValueStatistics();

        for (var i = 0; i < nodeCount; ++i)
        {
            if (nodes[i] is not null)
            {
                for (var j = i + 1; j < nodeCount; ++j)
                {
                    if (nodes[j] is not null)
                        DoTryAdd(queue, prioQueueMaxSize, nodes, i, j, 0.0, distSquared, bestMerge);
                }
            }
        }

        while (queue.Count > 0)
        {
            var nodeIndex1 = queue[0].GetColumnCount();
            var nodeIndex2 = queue[0].GetRowCount();

            DoMerge(nodes[nodeIndex2], nodes[nodeIndex1], nodes[nodeIndex1]);

            nodes[nodeIndex1].twb(queue[0].GetScaleY());
            nodes[nodeIndex2] = null;

            for (var h = 0; h < queue.Count;)
            {
                var edge = queue[h];
                // Edges touching either merged node are dropped, and fresh edges from index1 to
                // each live node are added below.
                if (edge.GetColumnCount() == nodeIndex1 || edge.GetRowCount() == nodeIndex1 || edge.GetColumnCount() == nodeIndex2 || edge.GetRowCount() == nodeIndex2)
                {
                    queue[h] = queue[queue.Count - 1];
                    queue.RemoveAt(queue.Count - 1);
                    continue;
                }

                DoAdjustHeap(queue, edge);
                h++;
            }

            for (var i = 0; i < nodeCount; i++)
            {
                if (i == nodeIndex1 || nodes[i] is null)
                    continue;

                DoTryAdd(queue, prioQueueMaxSize, nodes, nodeIndex1, i, 0.0, distSquared, bestMerge);
            }
        }
    }

    /// <summary>
    /// Set indices by searching for closest colors.
    /// </summary>
    private static void DoAssignIndices(List<ahm> nodes, List<ahm> reducibleNodes, ushort[] indices)
    {
        int i, j;
        var nodesCount = nodes.Count;
        var treesCount = reducibleNodes.Count;
        var distance = new adw();
        var bestMerge = new ValueStatistics();
        if (treesCount > 1)
        {
            for (i = 0; i < nodesCount; i++)
            {
                if (nodes[i] is null)
                {
                    // An empty block takes the index of the block before it.
                    indices[i] = indices[i - 1];
                    continue;
                }

                var bestIndex = 0;
                var bestDistance = double.MaxValue;
                for (j = 0; j < treesCount; j++)
                {
                    var w = reducibleNodes[j].tww(nodes[i], distance, bestMerge, bestDistance);
                    // bestDistance is passed to tww as a bound, and the first entry always becomes
                    // the starting best.
                    if (j == 0 || w < bestDistance)
                    {
                        bestDistance = w;
                        bestIndex = j;
                    }
                }

                indices[i] = (ushort)bestIndex;
            }
        }
        else
        {
            for (var k = 0; k < nodesCount; k++)
                indices[k] = 0;
        }

        // First throws on an empty list; the first entry's format is reused for every rebuilt
        // palette node.
        var format = reducibleNodes.First().tvy();

        reducibleNodes.Clear();

        for (var i2 = 0; i2 < treesCount; i2++)
            reducibleNodes.Add(new ahm(format));

        for (i = 0; i < nodesCount; i++)
        {
            if (nodes[i] is not null)
            {
                var target = indices[i];
                nodes[i].twx(reducibleNodes[target], reducibleNodes[target]);
            }
        }
    }

    private static double DoTryAdd(List<GridMetrics> queue, int maxQueueSize,
        List<ahm> nodes, int index1, int index2, double thresh, adw distanceSquared, ValueStatistics bestMerge)
    {
        var edge = new GridMetrics();
        // Returns 0 when the queue is full or the edge doesn't beat thresh; otherwise it returns
        // the edge's error, which is negative when thresh ≤ 0.
        if (queue.Count == maxQueueSize)
            return 0;

        if (index1 > index2)
            (index2, index1) = (index1, index2);

        edge.SetColumnCount(index1);
        edge.SetRowCount(index2);

        DoUpdateEdgeError(nodes[index1], nodes[index2], distanceSquared, bestMerge, thresh, edge);

        if (edge.GetScaleX() >= thresh)
            return 0;

        queue.Add(edge);
        DoAdjustHeap(queue, edge);

        return edge.GetScaleX();
    }

    private static void DoUpdateEdgeError(ahm first, ahm second, adw distanceSquared, ValueStatistics bestMerge, double errorLimit, GridMetrics edge)
    {
        // ScaleY receives twy's error for the merged pair, and ScaleX that error minus both twa
        // values; an edge is worth queuing only when ScaleX is negative.
        var num = first.twa() + second.twa();
        edge.SetScaleY(0);
        first.twy(second, distanceSquared, bestMerge, num + errorLimit, edge.GetScaleY(), out var error);
        edge.SetScaleY(error);
        edge.SetScaleX(edge.GetScaleY() - num);
    }

    private static void DoAdjustHeap(List<GridMetrics> queue, GridMetrics edge)
    {
        // Only the front is kept ordered: an edge moves to slot 0 only when its ScaleX is lower.
        if (edge.GetScaleX() < queue[0].GetScaleX())
        {
            var i = queue.IndexOf(edge);
            queue[i] = queue[0];
            queue[0] = edge;
        }
    }

    /// <summary>
    /// merges the two nodes into the target
    /// </summary>
    private static void DoMerge(ahm first, ahm second, ahm target)
    {
        first.twx(second, target);
        // twn survives only when both inputs share it; otherwise it becomes uint.MaxValue, which
        // DoForm's canMerge test checks.
        target.two(first.twn() == second.twn() ? first.twn() : uint.MaxValue);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static uint DoNextRandom(ref uint seed)
    {
        // Park–Miller MINSTD step. The ulong product avoids overflow, and starting from seed 1 the
        // values stay between 1 and 2^31 − 2.
        seed = (uint)((seed * 48271UL) % 2147483647);
        return seed;
    }
}
