/*
 * Keeps a grid of bit-cost models of 4 by 8 cells, each with three contexts of eleven state bytes.
 * The state bytes are seeded from EncodingTables.InitialStates, and every cost is taken from
 * MathHelpers2.BitCost with a state byte as its argument. UpdateStates reads the packed statistics
 * and sets each state either to its seed or to a value computed from those statistics, whichever
 * costs less. If any state changes, it marks the model dirty. Rebuild then recomputes the width
 * tables from the states, and only while dirty. ResetStates clears the statistics, and ComputeCost
 * derives lastByte and the adjusted flag from pendingCount.
 */
using System;

sealed class BitModel
{
    /// <summary>
    /// Three bytes, all set to 255 by the constructor; no other member of this class writes them.
    /// </summary>
    private readonly byte[] tail;

    /// <summary>
    /// Indexed [0..3][0..7]; each set holds three BitState contexts whose eleven state bytes are
    /// passed as the state argument to MathHelpers2.BitCost.
    /// </summary>
    private readonly EncoderContextSet[][] primaryStates;

    /// <summary>
    /// Same 4 by 8 shape as primaryStates; each cell holds three rows of eleven packed totals, read
    /// by UpdateStates and zeroed by ResetStates.
    /// </summary>
    private readonly StatisticsSet[][] secondaryStates;

    /// <summary>
    /// Cost tables derived from primaryStates by Rebuild, which writes entries 0 to 67 of each of
    /// the three slots.
    /// </summary>
    private readonly SlotTriple[][] primaryTables;

    /// <summary>
    /// A 4 by 16 grid that Rebuild fills with copies of primary tables, chosen per column through
    /// FormatSignatures.Indices.
    /// </summary>
    private readonly SlotTriple[][] secondaryTables;

    /// <summary>
    /// Set by ComputeCost to 255 times the share of the area that pendingCount does not cover.
    /// </summary>
    private byte lastByte;

    /// <summary>
    /// True when lastByte is below 250; ComputeCost then adds the per-bit and fixed costs to its
    /// result.
    /// </summary>
    private bool adjusted;
    private int pendingCount;

    /// <summary>
    /// Set by UpdateStates when any state changes and cleared only by Rebuild, so several updates
    /// can share one rebuild.
    /// </summary>
    private bool dirty;

    public BitModel()
    {
        // Starting dirty makes the first Rebuild compute the tables from the seeded states instead
        // of returning at once.
        SetDirty(true);
        SetAdjusted(false);

        tail = new byte[3];
        primaryStates = new EncoderContextSet[4][];

        for (int oy = 0; oy < GetPrimaryStates().Length; oy++)
        {
            GetPrimaryStates()[oy] = new EncoderContextSet[8];
            for (int key = 0; key < GetPrimaryStates()[oy].Length; key++)
            {
                GetPrimaryStates()[oy][key] = new EncoderContextSet();
            }
        }

        secondaryStates = new StatisticsSet[4][];

        for (int oy = 0; oy < GetPrimaryStates().Length; oy++)
        {
            GetSecondaryStates()[oy] = new StatisticsSet[8];
            for (int key = 0; key < GetSecondaryStates()[oy].Length; key++)
            {
                GetSecondaryStates()[oy][key] = new StatisticsSet();
            }
        }

        primaryTables = new SlotTriple[4][];

        for (int oy = 0; oy < GetPrimaryTables().Length; oy++)
        {
            GetPrimaryTables()[oy] = new SlotTriple[8];
            for (int key = 0; key < GetPrimaryTables()[oy].Length; key++)
            {
                GetPrimaryTables()[oy][key] = new SlotTriple();
            }
        }

        secondaryTables = new SlotTriple[4][];

        for (int oy = 0; oy < GetSecondaryTables().Length; oy++)
        {
            // Secondary rows have 16 columns against 8 primary ones, so several columns may copy
            // the same primary table.
            GetSecondaryTables()[oy] = new SlotTriple[16];
            for (int key = 0; key < GetSecondaryTables()[oy].Length; key++)
            {
                GetSecondaryTables()[oy][key] = new SlotTriple();
            }
        }

        GetTail().AsSpan().Fill(255);

        // Only the primary states are seeded; the statistics start at zero and the width tables
        // stay empty until Rebuild.
        for (int oy = 0; oy < 4; oy++)
        {
            for (int key = 0; key < 8; key++)
            {
                for (int lcv = 0; lcv < 3; lcv++)
                {
                    BitState bits = this.GetPrimaryStates()[oy][key].GetContexts()[lcv];
                    for (int z = 0; z < 11; z++)
                    {
                        bits.GetStates()[z] = EncodingTables.InitialStates[oy, key, lcv, z];
                    }
                }
            }
        }
    }

    public byte[] GetTail()
    {
        return this.tail;
    }

    public byte GetLastByte()
    {
        return this.lastByte;
    }

    public void SetLastByte(byte value)
    {
        this.lastByte = value;
    }

    public bool IsAdjusted()
    {
        return this.adjusted;
    }

    public void SetAdjusted(bool value)
    {
        this.adjusted = value;
    }

    public EncoderContextSet[][] GetPrimaryStates()
    {
        return this.primaryStates;
    }

    public StatisticsSet[][] GetSecondaryStates()
    {
        return this.secondaryStates;
    }

    public SlotTriple[][] GetPrimaryTables()
    {
        return this.primaryTables;
    }

    public SlotTriple[][] GetSecondaryTables()
    {
        return this.secondaryTables;
    }

    public int GetPendingCount()
    {
        return this.pendingCount;
    }

    public void SetPendingCount(int value)
    {
        this.pendingCount = value;
    }

    public bool IsDirty()
    {
        return this.dirty;
    }

    public void SetDirty(bool value)
    {
        this.dirty = value;
    }

    /// <summary>
    /// Width 0 costs a 0 bit under state 1; widths 1 to 67 cost a 1 bit under state 1 plus the path
    /// cost of that index. For contexts 1 and 2, each width also includes the cost of a 1 bit under
    /// state 0.
    /// </summary>
    public void Rebuild()
    {
        if (!IsDirty()) return;

        for (int oy = 0; oy < 4; oy++)
        {
            for (int key = 0; key < 8; key++)
            {
                for (int lcv = 0; lcv < 3; lcv++)
                {
                    BitState bits = GetPrimaryStates()[oy][key].GetContexts()[lcv];
                    CharacterTable d = GetPrimaryTables()[oy][key].GetSlots()[lcv];
                    // Context 0 pays no leading bit, so its extra cost is 0.
                    int idx = lcv > 0 ? MathHelpers2.BitCost(1, bits.GetStates()[0]) : 0;
                    int idx2 = MathHelpers2.BitCost(1, bits.GetStates()[1]) + idx;
                    d.GetWidths()[0] = (ushort)(MathHelpers2.BitCost(0, bits.GetStates()[1]) + idx);

                    for (int z = 1; z <= 67; z++)
                    {
                        d.GetWidths()[z] = (ushort)(idx2 + SumPathCost(z, bits.GetStates()));
                    }
                }
            }
            // This runs after all eight primary columns of row oy are rebuilt, so each copy takes
            // fresh widths.
            for (int key = 0; key < 16; key++)
            {
                for (int lcv = 0; lcv < 3; lcv++)
                {
                    CharacterTable d = GetSecondaryTables()[oy][key].GetSlots()[lcv];
                    GetPrimaryTables()[oy][FormatSignatures.Indices[key]].GetSlots()[lcv].GetWidths().CopyTo(d.GetWidths().AsSpan());
                }
            }
        }

        this.SetDirty(false);
    }

    /// <summary>
    /// Returns the summed cost of the chosen states: the selector bit under the Stability byte,
    /// plus 2048 for each state replaced by its computed value.
    /// </summary>
    public int UpdateStates()
    {
        int oy, key, lcv, z, size;
        size = 0;

        bool changed = false;
        for (oy = 0; oy < 4; oy++)
        {
            for (key = 0; key < 8; key++)
            {
                for (lcv = 0; lcv < 3; lcv++)
                {
                    for (z = 0; z < 11; z++)
                    {
                        int total = (Int32)this.GetSecondaryStates()[oy][key].GetStatistics()[lcv].GetTotals()[z];
                        // A total packs the bit count in its low 16 bits and the sample count in
                        // the next 16. For example, 0x00640019 gives n_bits 25 and n_samp 100, so
                        // ComputeState yields 255 - 6375/100 = 192.
                        int n_bits = total & 0xffff;
                        int n_samp = ((int)((ulong)total >> 16)) & 0xffff;
                        int stable = EncodingTables.Stability[oy, key, lcv, z];
                        int huffp = EncodingTables.InitialStates[oy, key, lcv, z];
                        int nhuffp = ComputeState(n_bits, n_samp);
                        int bavg = EstimateCost(n_bits, n_samp, huffp) + MathHelpers2.BitCost(0, (byte)stable);
                        // The computed state carries an extra 2048 in its cost, so it replaces the
                        // seed only when it saves more than that plus the difference in selector
                        // cost.
                        int b_percent = EstimateCost(n_bits, n_samp, nhuffp) + MathHelpers2.BitCost(1, (byte)stable) + 2048;
                        bool use_huffp = (bavg > b_percent);

                        size += MathHelpers2.BitCost(use_huffp ? 1 : 0, (byte)stable);
                        if (use_huffp)
                        {
                            changed |= this.GetPrimaryStates()[oy][key].GetContexts()[lcv].GetStates()[z] != (byte)nhuffp;
                            this.GetPrimaryStates()[oy][key].GetContexts()[lcv].GetStates()[z] = (byte)nhuffp;
                            size += 2048;

                        }
                        else
                        {
                            changed |= this.GetPrimaryStates()[oy][key].GetContexts()[lcv].GetStates()[z] != (byte)huffp;
                            this.GetPrimaryStates()[oy][key].GetContexts()[lcv].GetStates()[z] = (byte)huffp;
                        }
                    }
                }
            }
        }
        // Dirty is set when any state differs from its previous value, and stays set until Rebuild.
        this.SetDirty(IsDirty() || changed);
        return size;
    }

    /// <summary>
    /// For an 8 by 8 area with 16 pending, the ratio is (48*255)/64 = 191, which is below 250, so
    /// adjusted is true. The result is then 256 + 16*BitCost(1,191) + 48*BitCost(0,191) + 2048. A
    /// ratio of 250 or more returns 256 alone.
    /// </summary>
    public int ComputeCost(int BHEIGHT, int BWIDTH)
    {
        int total = BHEIGHT * BWIDTH;
        var current_huf_size = GetPendingCount();
        SetLastByte((byte)ComputeRatio(current_huf_size, total));
        SetAdjusted((GetLastByte() < 250));
        int size = 256;
        if (IsAdjusted())
        {
            size += current_huf_size * MathHelpers2.BitCost(1, GetLastByte()) + (total - current_huf_size) * MathHelpers2.BitCost(0, GetLastByte());
            size += 2048;
        }
        return size;
    }

    /// <summary>
    /// Clears only the statistics; states, tables and the dirty flag are left as they are.
    /// </summary>
    public void ResetStates()
    {
        for (int oy = 0; oy < 4; oy++)
        {
            for (int key = 0; key < 8; key++)
            {
                for (int lcv = 0; lcv < 3; lcv++)
                {
                    for (int z = 0; z < 11; z++)
                    {
                        this.GetSecondaryStates()[oy][key].GetStatistics()[lcv].GetTotals()[z] = 0;
                    }
                }
            }
        }
    }

    private static int ComputeRatio(long n, long d)
    {
        // A zero denominator returns 255 instead of dividing.
        return (int)(d != 0 ? ((d - n) * 255) / d : 255);
    }

    /// <summary>
    /// Each set bit i of count adds the cost of bit i of pmask under state 2 + i. For example,
    /// count 0b101 with pmask 0b100 gives BitCost(0, bits[2]) + BitCost(1, bits[4]).
    /// </summary>
    private static int SumPathCost(int z, System.Span<byte> bits)
    {
        int count = EncodingTables.MaskPairs[(z) - 1][0];
        int pmask = EncodingTables.MaskPairs[(z) - 1][1];
        int l = 0;
        int key = 2;
        while (count != 0)
        {
            if ((count & 1) != 0) { l += MathHelpers2.BitCost((pmask & 1), bits[key]); }
            pmask >>= 1;
            count >>= 1;
            key++;
        }
        return l;
    }

    private static int ComputeState(int n_bits, int n_samp)
    {
        // No recorded bits maps to 255 without dividing, which also covers a zero sample count.
        if (n_bits == 0) { return 255; }
        return (255 - ((n_bits * 255) / n_samp) );
    }

    /// <summary>
    /// The cost of n_bits ones and n_samp - n_bits zeros, all under the single state ptm.
    /// </summary>
    private static int EstimateCost(int n_bits, int n_samp, int ptm)
    {
        return ((n_bits * MathHelpers2.BitCost(1, (byte)ptm)) + ((n_samp - n_bits) * MathHelpers2.BitCost(0, (byte)ptm)));
    }
}
