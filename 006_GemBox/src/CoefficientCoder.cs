/*
 * Holds one block of 16 coefficients together with the probability and cost tables chosen for it.
 * It either records the block's symbols into adaptive bit models (EncodeBlock) or estimates its
 * bit cost (MeasureBlockCost). Load must run first, to pick the tables by block index and clear
 * the coefficients. SetCoefficients then supplies the values and the last non-zero position that
 * both passes rely on. The component index also serves as the coefficient position at which each
 * pass starts.
 */
#pragma warning disable 1591

using System;
using System.Runtime.CompilerServices;

internal sealed class CoefficientCoder
{
    private int componentIndex;
    private int lastNonZeroIndex;
    private int blockIndex;
    private TripleSlotStore[] dcTables;
    private SlotTriple[] acTables;
    private SlotContainer[] runTables;
    /// <summary>
    /// Reused for every block: Load clears it and SetCoefficients overwrites it.
    /// </summary>
    private readonly short[] coefficients = new short[16];

    public int GetComponentIndex()
    {
        return componentIndex;
    }

    public void SetComponentIndex(int value)
    {
        componentIndex = value;
    }

    public int GetLastNonZeroIndex()
    {
        return lastNonZeroIndex;
    }

    public void SetLastNonZeroIndex(int value)
    {
        lastNonZeroIndex = value;
    }

    public int GetBlockIndex()
    {
        return blockIndex;
    }

    public void SetBlockIndex(int value)
    {
        blockIndex = value;
    }

    public short[] GetCoefficients()
    {
        return coefficients;
    }

    public TripleSlotStore[] GetDcTables()
    {
        return dcTables;
    }

    public void SetDcTables(TripleSlotStore[] value)
    {
        dcTables = value;
    }

    public SlotTriple[] GetAcTables()
    {
        return acTables;
    }

    public void SetAcTables(SlotTriple[] value)
    {
        acTables = value;
    }

    public SlotContainer[] GetRunTables()
    {
        return runTables;
    }

    public void SetRunTables(SlotContainer[] value)
    {
        runTables = value;
    }

    public void Load(int component, int block, ScanSource source)
    {
        SetComponentIndex(component);
        SetBlockIndex(block);
        // All three table sets are indexed by the same block index, so they stay matched to one
        // another.
        SetDcTables(source.GetDcTableSets()[GetBlockIndex()]);
        SetAcTables(source.GetAcTableSets()[GetBlockIndex()]);
        SetRunTables(source.GetRunTableSets()[GetBlockIndex()]);
        GetCoefficients().AsSpan().Clear();
    }

    public void SetCoefficients(Span<short> values)
    {
        // Scans backwards for the last non-zero value, and an all-zero block leaves -1, which both
        // passes treat as empty. Example: non-zero values at positions 0 and 5 give 5. values must
        // hold at least 16 entries.
        SetLastNonZeroIndex(-1);
        for (int i = 15; i >= 0; i--)
        {
            if (values[i] != 0)
            {
                SetLastNonZeroIndex(i);
                break;
            }
        }
        values.Slice(0, 16).CopyTo(GetCoefficients());
    }

    public int EncodeBlock(int context)
    {
        int index = GetComponentIndex();
        BitModel model = GetAcTables()[index].GetSlots()[context];

        if (GetLastNonZeroIndex() < 0)
        {
            // An empty block records a single 0 in slot 0 and returns 0; any other block returns
            // 1.
            UpdateModel(0, model, 0);
            return 0;
        }

        while (index <= GetLastNonZeroIndex())
        {
            // Slot 0 gets a 1, meaning more coefficients follow, before each run of zeros and the
            // non-zero value that ends it.
            UpdateModel(1, model, 0);

            int value;
            // index is post-incremented, so after this loop it points one past the non-zero value.
            // Each skipped zero records a 0 in slot 1 and switches to the band model of the next
            // position.
            while ((value = GetCoefficients()[index++]) == 0)
            {
                UpdateModel(0, model, 1);
                model = GetAcTables()[FormatNames.Bands[index]].GetSlots()[0];
            }

            UpdateModel(1, model, 1);
            // True for any value outside -1..1. Value 1 gives 2 and -1 gives 0, neither of which
            // is above 2, while 2 gives 3 and -2 wraps to a large unsigned number.
            bool large = (uint)(value + 1) > 2u;
            if (UpdateModel(large ? 1 : 0, model, 2) == 0)
            {
                // A magnitude of one moves the next position to slot 1 of its band model, and a
                // larger magnitude moves it to slot 2.
                model = GetAcTables()[FormatNames.Bands[index]].GetSlots()[1];
            }
            else
            {
                value = Math.Abs(value);
                // Magnitudes are clamped to 67, which indexes the last row that LevelCodes is read
                // at.
                if (value > 67)
                {
                    value = 67;
                }

                int bits = CoefficientTables.LevelCodes[value - 1][1];
                int pattern = CoefficientTables.LevelCodes[value - 1][0];
                int bit = 0;
                // The pattern's lowest bit is shifted off first. For each remaining set bit of the
                // pattern, the matching bit of bits (mask 2 << bit) is recorded in slot 3 + bit.
                while ((pattern >>= 1) != 0)
                {
                    int mask = 2 << bit;
                    if ((pattern & 1) != 0)
                    {
                        UpdateModel((bits & mask) != 0 ? 1 : 0, model, 3 + bit);
                    }
                    bit++;
                }
                model = GetAcTables()[FormatNames.Bands[index]].GetSlots()[2];
            }
        }

        // After the last non-zero value, an end marker 0 is recorded only when positions remain,
        // so a block that ends at position 15 needs none.
        if (index < 16)
        {
            UpdateModel(0, model, 0);
        }
        return 1;
    }

    public int MeasureBlockCost(int context)
    {
        int index = GetComponentIndex();
        int probability = GetDcTables()[index].GetItems()[context].GetValues()[0];
        SlotContainer[] tables = GetRunTables();
        CostTable costs = tables[index].GetSlots()[context];
        // For context 0 the cost starts with coding a 1 under the table probability. An empty
        // block discards that and returns just the cost of a 0.
        int cost = context == 0 ? VlcCodec.BitCost(1, (byte)probability) : 0;

        if (GetLastNonZeroIndex() < 0)
        {
            return VlcCodec.BitCost(0, (byte)probability);
        }

        int level;
        while (index < GetLastNonZeroIndex())
        {
            level = Math.Abs(GetCoefficients()[index]);
            // Each level picks the context of the next cost table: 0, 1, or 2 for any level of two
            // or more. That table comes from tables[index + 1] directly, not through the band
            // mapping.
            int nextContext = level >= 2 ? 2 : level;
            cost += GetLevelCost(costs.GetCosts(), level);
            costs = tables[index + 1].GetSlots()[nextContext];
            index++;
        }

        level = Math.Abs(GetCoefficients()[index]);
        cost += GetLevelCost(costs.GetCosts(), level);
        // The end-of-block 0 is priced with the band probability of the next position, using
        // context 1 after a level of one and 2 otherwise. It is skipped at position 15.
        if (index < 15)
        {
            int band = FormatNames.Bands[index + 1];
            int nextContext = level == 1 ? 1 : 2;
            int nextProbability = GetDcTables()[band].GetItems()[nextContext].GetValues()[0];
            cost += VlcCodec.BitCost(0, (byte)nextProbability);
        }
        return cost;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int GetLevelCost(Span<ushort> costs, int level)
    {
        // The base cost is indexed by the full level, while the per-context table is clamped at
        // 67.
        return CoefficientTables.LevelBaseCosts[level] + costs[level > 67 ? 67 : level];
    }

    private int UpdateModel(int bit, BitModel model, int slot)
    {
        // Each count packs two 16-bit halves: the high half rises by one on every update, and the
        // low half rises by one on every 1 bit. Near overflow both halves are halved with
        // rounding, and the mask clears the bit shifted from the high half into the low one.
        // Example: 0xFFFE0010 becomes 0x7FFF0008. The bit is returned so callers can branch on it.
        if (model.GetCounts()[slot] >= 0xFFFE0000u)
        {
            model.GetCounts()[slot] = ((model.GetCounts()[slot] + 1u) >> 1) & 0x7FFF7FFFu;
        }
        model.GetCounts()[slot] += (uint)(0x10000 + bit);
        return bit;
    }
}
