/// <summary>
/// Keeps a list of segment indices in a caller-supplied span, using bit 30 of each entry to flag a
/// newly added index and bit 31 to flag one due for removal, with the low 30 bits holding the
/// index. Add and MarkForRemoval only set flags; ResolveOffsets or EvaluateWithDirections then
/// evaluate each active segment at a position, emit values according to the flags, drop marked
/// entries and clear the flags on the rest, so each call sees the list as left by the previous one.
/// RemoveMarked compacts without evaluating. Being a ref struct, it can live only on the stack.
/// </summary>
internal ref struct FlaggedIndexBuffer
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int count;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly System.Span<int> Items;

    public FlaggedIndexBuffer(System.Span<int> items)
    {
        this.count = 0;
        this.Items = items;
    }

    public int GetCount() => this.count;
    private System.Span<int> GetActive() => this.Items[..this.count];

    /// <summary>
    /// The index must fit in 30 bits, since the higher bits are flags, and Items must have a free
    /// slot, or the write throws IndexOutOfRangeException.
    /// </summary>
    public void Add(int index)
    {
        this.Items[this.count++] = index | (1 << 30);
    }

    /// <summary>
    /// Compares against the stored entry exactly, flags included; only the first match gets bit 31,
    /// and no match throws ArgumentOutOfRangeException.
    /// </summary>
    public void MarkForRemoval(int index)
    {
        var active = this.GetActive();
        for (int i = 0; i < active.Length; i++)
        {
            if (active[i] == index)
            {
                active[i] |= 1 << 31;
                return;
            }
        }

        throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898440240));
    }

    /// <summary>
    /// Compacts in place: each unmarked entry shifts left by the number of marked ones seen so far
    /// and is rewritten without flags, so an added flag is cleared too. Example: [3, 5 marked, 7]
    /// becomes [3, 7] with count 2.
    /// </summary>
    public void RemoveMarked()
    {
        int removed = 0;
        var active = this.GetActive();
        for (int i = 0; i < active.Length; i++)
        {
            int entry = active[i];
            int index = GetIndex(entry);
            if (IsMarked(entry))
            {
                removed++;
                continue;
            }

            active[i - removed] = index;
        }

        this.count -= removed;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public System.Span<float> ResolveOffsets(float position, System.Span<Segment> segments, System.Span<float> output)
    {
        int i, written = 0, removed = 0;
        var active = this.GetActive();
        for (i = 0; i < active.Length; i++)
        {
            int entry = active[i];
            int index = GetIndex(entry);
            ref var segment = ref segments[index];
            float value = segment.GetValueAt(position);
            if (IsAdded(entry))
            {
                AddRepeated(value, segment.GetStartCount(), output, ref written);
            }
            else if (IsMarked(entry))
            {
                AddRepeated(value, segment.GetEndCount(), output, ref written);
                removed++;
                continue;
            }
            else
            {
                output[written++] = value;
            }

            // Writing the bare index clears the added flag, so the entry counts as ongoing on the
            // next call.
            active[i - removed] = index;
        }

        this.count -= removed;
        output = output[..written];
        FloatNormalizer.Sort(output);
        return output;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public System.Span<float> EvaluateWithDirections(float position, System.Span<Segment> segments, System.Span<float> output, System.Span<EdgeKind> kinds)
    {
        int written = 0, removed = 0, i;
        var active = this.GetActive();
        for (i = 0; i < active.Length; i++)
        {
            int entry = active[i];
            int index = GetIndex(entry);
            ref var segment = ref segments[index];
            bool ascending = segment.IsAscending();
            float value = segment.GetValueAt(position);
            if (IsAdded(entry))
            {
                AddDirectional(value, segment.GetStartCount(), ascending, output, kinds, ref written);
            }
            else if (IsMarked(entry))
            {
                AddDirectional(value, segment.GetEndCount(), ascending, output, kinds, ref written);
                removed++;
                continue;
            }
            else
            {
                if (ascending)
                {
                    kinds[written] = EdgeKind.Up;
                    output[written++] = value + 0.0001f;
                }
                else
                {
                    kinds[written] = EdgeKind.Down;
                    output[written++] = value - 0.0001f;
                }
            }
            active[i - removed] = index;
        }

        this.count -= removed;
        output = output[..written];
        kinds = kinds[..written];
        // Kinds are passed along with the values so that MergeCorners can read each value's kind
        // at its sorted position.
        FloatNormalizer.Sort(output, kinds);
        return MergeCorners(output, kinds);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static System.Span<float> MergeCorners(System.Span<float> values, System.Span<EdgeKind> kinds)
    {
        int i, skipped = 0;
        int winding = 0;
        for (i = 0; i < kinds.Length; i++)
        {
            EdgeKind kind = kinds[i];
            if (kind == EdgeKind.CornerDummy)
            {
                // A dummy adds no value but lends its slot, which the following corner takes back
                // through skipped-- so one Corner can keep two values.
                skipped++;
            }
            else if (kind == EdgeKind.Corner)
            {
                // A corner acts as a down step then an up step at the same value: from winding 0
                // both steps are crossings and the value is kept twice, while from winding 2
                // neither is and both slots are dropped.
                Emit(values, i, -1, values[i], ref winding, ref skipped);
                skipped--;
                Emit(values, i, 1, values[i], ref winding, ref skipped);
            }
            else
            {
                int step = kind == EdgeKind.Up ? 1 : -1;
                // Undoes the nudge: an Up value stored as v+0.0001 becomes v+0.0001-0.0001 = v.
                float value = values[i] + 0.0001f * step * -1;
                Emit(values, i, step, value, ref winding, ref skipped);
            }
        }

        return values[..(values.Length - skipped)];
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static void Emit(System.Span<float> values, int index, int step, float value, ref int winding, ref int skipped)
    {
        // A step is kept when winding is 0 before it, or when winding is +1 or -1 and the step
        // goes the other way, back to 0. Example: winding 1 with step -1 is a crossing, winding 1
        // with step +1 is not.
        bool crossing = winding == 0 && step != 0 || winding * step == -1;
        winding += step;
        if (crossing)
        {
            values[index - skipped] = value;
            return;
        }

        skipped++;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static void AddRepeated(float value, int repeat, System.Span<float> output, ref int written)
    {
        // Counts above 2 still emit only two values, and zero or negative counts emit none.
        if (repeat > 1)
            output[written++] = value;
        if (repeat > 0)
            output[written++] = value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static void AddDirectional(float value, int repeat, bool ascending, System.Span<float> output, System.Span<EdgeKind> kinds, ref int written)
    {
        // Repeat 2 writes a CornerDummy at value-0.0001 and then a Corner at value, so the dummy
        // sorts first; repeat 1 writes one nudged Up or Down entry, and any other count writes
        // nothing, whereas AddRepeated emits two for any count above 1.
        if (repeat == 2)
        {
            kinds[written] = EdgeKind.CornerDummy;
            output[written++] = value - 0.0001f;

            kinds[written] = EdgeKind.Corner;
            output[written++] = value;
            return;
        }

        if (repeat == 1)
        {
            if (ascending)
            {
                kinds[written] = EdgeKind.Up;
                output[written++] = value + 0.0001f;
            }
            else
            {
                kinds[written] = EdgeKind.Down;
                output[written++] = value - 0.0001f;
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static int GetIndex(int entry) => entry & 0x3F_FF_FF_FF;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static bool IsAdded(int entry) => (entry & (1 << 30)) == 1 << 30;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static bool IsMarked(int entry) => (entry & (1 << 31)) == 1 << 31;
}
