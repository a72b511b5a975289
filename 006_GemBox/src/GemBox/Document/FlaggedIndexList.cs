/*
 * Keeps a caller-supplied span of integer entries, each packing an input index with begin and end
 * flags. AddMarked appends flagged begins, and MarkDeleted flags an existing entry as ending. Each
 * evaluation call evaluates the referenced line equations at one scale and writes the values into
 * the caller's output span. It then drops ended entries, clears the begin flag from the rest and
 * sorts the output. Compact drops ended entries without evaluating. The struct only writes into
 * the spans it is given, so those spans must be large enough for every write.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

#pragma warning disable IDE0130
namespace GemBox.Document;
#pragma warning restore IDE0130

/// <summary>
/// List of flagged indices that is better suited for zero-allocation scenarios.
/// </summary>
internal ref partial struct FlaggedIndexList
{
    // NOTE: Each item is split between high and low bits:
    // - High 2 bits store item flags.
    // - Low 30 bits store item index.
    private const int IndexMask = 0x3FFFFFFF;
    /// <summary>
    /// Bit 30 marks an entry as a begin. It is cleared once the entry is rewritten as a bare index.
    /// </summary>
    private const int AddedFlag = 1 << 30;
    /// <summary>
    /// int.MinValue is bit 31 alone, marking an entry for removal.
    /// </summary>
    private const int RemovedFlag = int.MinValue;
    /// <summary>
    /// Small offset that nudges values up or down by direction so that equal values sort apart.
    /// Apply subtracts it again before output.
    /// </summary>
    private const float Threshold = 0.0001f;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int count;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly System.Span<int> items;

    public FlaggedIndexList(System.Span<int> items) : this()
    {
        this.items = items;
    }

    public int GetCount()
    {
        return count;
    }

    public void AddMarked(int index)
    {
        // Nothing checks capacity beyond the span itself, so adding past items.Length throws
        // IndexOutOfRangeException.
        items[count++] = index | AddedFlag;
    }

    public void MarkDeleted(int index)
    {
        var queue = GetQueue();

        for (int i = 0; i < queue.Length; i++)
        {
            // The whole stored value, flags included, is compared with index, and only the first
            // exact match receives the removal bit.
            if (queue[i] == index)
            {
                queue[i] |= RemovedFlag;
                return;
            }
        }

        // Reached only when no entry equals index.
        throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865257020));
    }

    public void Compact()
    {
        var removed = 0;
        var queue = GetQueue();

        for (int i = 0; i < queue.Length; i++)
        {
            var item = queue[i];
            var index = GetIndex(item);

            if (IsMarkedForRemoval(item))
            {
                removed++;
            }
            else
            {
                // Survivors shift left over removed slots and lose both flags. Example: [3|begin,
                // 5|removed, 7] becomes [3, 7] with count 2.
                queue[i - removed] = index;
            }
        }

        count -= removed;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Span<float> EvaluateTo(
        float scale,
        Span<LineEquation> inputs,
        Span<float> areas)
    {
        // This local shadows the field and counts values written to areas, while this.count below
        // adjusts the number of entries.
        var count = 0;
        var removed = 0;

        var queue = GetQueue();

        for (int i = 0; i < queue.Length; i++)
        {
            var item = queue[i];

            var page = GetIndex(item);
            ref var input = ref inputs[page];

            var value = input.Evaluate(scale);

            // The begin flag is tested first, so an entry carrying both flags is treated as a
            // begin and kept.
            if (IsAreaInput(item))
            {
                // Begin.
                WriteArea(value, input.GetSegmentKind(), areas, ref count);
            }
            else if (IsMarkedForRemoval(item))
            {
                // End.
                WriteArea(value, input.GetAlignment(), areas, ref count);

                removed++;
                continue;
            }
            else
            {
                // Simple point.
                areas[count++] = value;
            }

            // Kept entries are stored as bare indices, so a begin is evaluated as a simple point
            // on later calls.
            queue[i - removed] = page;
        }

        this.count -= removed;

        areas = areas.Slice(0, count);

        // NOTE: We need to sort output values, as begin and end ones might be interlaced.
        SpanSorter.Sort(areas);

        return areas;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Span<float> EvaluateWithDirections(
        float scale,
        Span<LineEquation> inputs,
        Span<float> areas,
        Span<CornerDirection> kinds)
    {
        var index = 0;
        var removed = 0;

        var queue = GetQueue();

        for (int i = 0; i < queue.Length; i++)
        {
            var item = queue[i];

            var page = GetIndex(item);
            ref var input = ref inputs[page];

            // Direction comes from the equation, not from the flags, and picks the sign of
            // Threshold for single values.
            var isUp = input.IsAscending();
            var value = input.Evaluate(scale);

            if (IsAreaInput(item))
            {
                // Begin.
                WriteArea(value, input.GetSegmentKind(), isUp, areas, kinds, ref index);
            }
            else if (IsMarkedForRemoval(item))
            {
                // End.
                WriteArea(value, input.GetAlignment(), isUp, areas, kinds, ref index);

                removed++;
                continue;
            }
            else
            {
                // Simple point.
                if (isUp)
                {
                    kinds[index] = CornerDirection.Up;
                    areas[index++] = value + Threshold;
                }
                else
                {
                    kinds[index] = CornerDirection.Down;
                    areas[index++] = value - Threshold;
                }
            }

            queue[i - removed] = page;
        }

        this.count -= removed;

        areas = areas.Slice(0, index);
        kinds = kinds.Slice(0, index);

        SpanSorter.Sort<CornerDirection>(areas, kinds);

        // Apply removes the Threshold offsets and filters the sorted values by their running
        // direction depth.
        return Apply(areas, kinds);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static Span<float> Apply(Span<float> areas, Span<CornerDirection> kinds)
    {
        // removed counts dropped slots; each kept value is written removed places to the left of
        // where it was read.
        var removed = 0;
        var currentCornerCount = 0;

        for (int i = 0; i < kinds.Length; i++)
        {
            var kind = kinds[i];

            // Dummy entries only hold a sorted place and are always dropped.
            if (kind == CornerDirection.CornerDummy)
            {
                removed++;
                continue;
            }

            if (kind == CornerDirection.Corner)
            {
                // A corner is written twice, closing with direction -1 and then reopening with +1.
                // The removed-- in between makes the second kept write land one slot after the
                // first.
                Write(areas, i, -1, areas[i], ref currentCornerCount, ref removed);
                removed--;
                Write(areas, i, 1, areas[i], ref currentCornerCount, ref removed);

                continue;
            }

            var direction = kind == CornerDirection.Up ? 1 : -1;
            // Undoes the offset added on input: an Up value 5 stored as 5.0001 comes back to about
            // 5.
            var value = areas[i] + Threshold * direction * -1;

            Write(areas, i, direction, value, ref currentCornerCount, ref removed);
        }

        return areas.Slice(0, areas.Length - removed);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void Write(Span<float> areas, int index, int direction, float value, ref int currentCornerCount, ref int removed)
    {
        // A value is kept when it opens from depth zero, or when a Down brings depth from 1 to 0
        // or an Up brings it from -1 to 0. Other values are dropped. Example: Up, Up, Down, Down
        // keeps only the first Up and the last Down.
        var keep = currentCornerCount is 0 && direction is not 0 || currentCornerCount * direction == -1;
        currentCornerCount += direction;

        if (keep)
        {
            areas[index - removed] = value;
        }
        else
        {
            removed++;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void WriteArea(float value, int count, Span<float> areas, ref int index)
    {
        // count is the segment kind or alignment: 2 or more writes the value twice, 1 writes it
        // once, and 0 or less writes nothing.
        if (count > 1)
        {
            areas[index++] = value;
        }
        if (count > 0)
        {
            areas[index++] = value;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void WriteArea(float value, int count, bool isUp, Span<float> areas, Span<CornerDirection> kinds, ref int index)
    {
        // Only exact counts 1 and 2 write anything. A corner is preceded by a dummy at value -
        // Threshold, which sorts below the corner value.
        if (count is 2)
        {
            kinds[index] = CornerDirection.CornerDummy;
            areas[index++] = value - Threshold;

            kinds[index] = CornerDirection.Corner;
            areas[index++] = value;
        }
        else if (count is 1)
        {
            if (isUp)
            {
                kinds[index] = CornerDirection.Up;
                areas[index++] = value + Threshold;
            }
            else
            {
                kinds[index] = CornerDirection.Down;
                areas[index++] = value - Threshold;
            }
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int GetIndex(int item)
    {
        // Strips both flags, leaving the low 30 bits as the index.
        return item & IndexMask;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool IsAreaInput(int item)
    {
        return (item & AddedFlag) is AddedFlag;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool IsMarkedForRemoval(int item)
    {
        return (item & RemovedFlag) is RemovedFlag;
    }
}
