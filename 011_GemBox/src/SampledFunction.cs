/*
 * Holds a sample table as a ushort[] or uint[] and writes it through a SlotAccessor, recording its
 * byte length before the elements. CreateFrom returns awrk(). Private helpers rebuild offset
 * tables: CopyUsedOffsets walks a FunctionGraph from one node and copies the end offsets of
 * reachable entries into a patch array. CompactOffsets then packs that patch so that unreached
 * entries take zero length.
 */
using System;
using System.Collections.Generic;

internal sealed class SampledFunction : BinaryRecord
{
    /// <summary>
    /// Only ushort[] and uint[] are written; any other array, or null, writes no data.
    /// </summary>
    internal Array Values;

    public SampledFunction()
    {
    }

    internal static BinaryRecord Create()
    {
        return new SampledFunction();
    }

    public override uint __n3908a7880dbac16f1a4dca73()
    {
        return 1819239265U;
    }

    protected override bool __nd64b7d58e8dd77208ccad098()
    {
        return true;
    }

    public override IEnumerable<uint> GetSignatures()
    {
        yield return 1751474532U;

        yield return 1835104368U;
    }

    internal override uint __n4566adbcecd4dc6d93a4fb75(SlotAccessor @value, out uint? result)
    {
        switch (Values)
        {
            case ushort[] array16:
                // The byte length is the element count times 2; for example, 3 values give 6.
                @value.SetUpper((uint)(array16.Length << 1));

                for (int i = 0; i < array16.Length; i++)
                    @value.SetUShortAlias(array16[i]);

                break;
            case uint[] array32:
                // Each element takes four bytes here; for example, 3 values give 12.
                @value.SetUpper((uint)(array32.Length << 2));

                for (int j = 0; j < array32.Length; j++)
                    @value.SetUIntAlias(array32[j]);

                break;
        }

        result = default;
        return @value.GetUpper();
    }

    internal override BinaryRecord CreateFrom(ICollection<ushort> ids)
    {
        return awrk();
    }

    internal override void Restore(BinaryRecord source, ICollection<ushort> ids) { }

    private static void CopyUsedOffsets(int index, ushort[] shape32, ushort[] patch32, FunctionGraph fb)
    {
        // An entry that already holds a nonzero value counts as copied, which stops repeat visits
        // to shared nodes.
        if (patch32[index + 1] > 0)
        {
            return;
        }

        patch32[index + 1] = shape32[index + 1];
        FunctionGraph.GraphNode node = fb.vzb[index];
        // Only nodes with a negative vzm have children. Their indices lie in fb.vzc from vzr up to
        // but not including vzs, and each child is copied recursively.
        if (node.vzm < 0)
        {
            for (int i = node.vzr; i < node.vzs; i++)
            {
                CopyUsedOffsets((int)fb.vzc[i], shape32, patch32, fb);
            }
        }
    }

    private static void CopyUsedOffsets(int index, uint[] shape32, uint[] patch32, FunctionGraph fb)
    {
        if (patch32[index + 1] > 0)
        {
            return;
        }

        patch32[index + 1] = shape32[index + 1];
        FunctionGraph.GraphNode node = fb.vzb[index];
        if (node.vzm < 0)
        {
            for (int i = node.vzr; i < node.vzs; i++)
            {
                CopyUsedOffsets((int)fb.vzc[i], shape32, patch32, fb);
            }
        }
    }

    private static ushort[] CompactOffsets(ushort[] originalOffset, ushort[] loc32)
    {
        ushort offset = 0;
        int lastUsed = 1;
        // Each used entry keeps its original length (end minus start) but is placed right after
        // the previous used entry, and unused entries get zero length. Example: originalOffset
        // [0,4,10,16] with loc32 [0,4,0,16] becomes [0,4,4,10].
        for (int i = 1; i < loc32.Length; i++)
        {
            ushort next = loc32[i];
            if (next > 0)
            {
                loc32[i - 1] = offset;
                offset = (ushort)(offset + (next - originalOffset[i - 1]));
                loc32[i] = offset;
                lastUsed = i;
            }
            else
            {
                loc32[i - 1] = (loc32[i] = offset);
            }
        }

        // Entries after the last used one are dropped.
        lastUsed++;
        if (lastUsed < loc32.Length)
        {
            Array.Resize(ref loc32, lastUsed);
        }

        return loc32;
    }

    private static Array CompactOffsets(uint[] originalOffset, uint[] loc32)
    {
        uint offset = 0U;
        int lastUsed = 1;
        for (int i = 1; i < loc32.Length; i++)
        {
            uint next = loc32[i];
            if (next > 0)
            {
                loc32[i - 1] = offset;
                offset += next - originalOffset[i - 1];
                // Each used entry's end is rounded up to an even value, so the halved form below
                // is exact.
                if ((offset & 1U) != 0U)
                {
                    offset++;
                }

                loc32[i] = offset;
                lastUsed = i;
            }
            else
            {
                loc32[i - 1] = (loc32[i] = offset);
            }
        }

        // If the final offset halved fits in 16 bits, a ushort[] of halved offsets is returned
        // instead. For example, 131070 halves to 65535 and fits, while 131072 does not.
        if (loc32[lastUsed] >> 1 <= 65535u)
        {
            var newLoc16 = new ushort[lastUsed + 1];
            for (int j = 0; j < newLoc16.Length; j++)
            {
                newLoc16[j] = (ushort)(loc32[j] >> 1);
            }

            return newLoc16;
        }

        lastUsed++;
        if (lastUsed < loc32.Length)
        {
            Array.Resize(ref loc32, lastUsed);
        }

        return loc32;
    }
}
