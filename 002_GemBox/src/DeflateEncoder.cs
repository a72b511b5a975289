/*
 * Builds length-limited Huffman codes for a block, turns their code lengths into the DEFLATE
 * code-length alphabet, and builds bit-reversed two-level lookup tables for decoding.
 * BuildBlockCodes runs the encoder steps in order. MarkShortRuns smooths the symbol weights in
 * place, BuildHuffmanLengths derives code lengths from them, and AssignCodes converts those
 * lengths into canonical codes stored bit-reversed. EncodeCodeLengths then run-length codes the
 * lengths with the repeat symbols 16, 17 and 18. BuildDecodeTable works separately from a lengths
 * array: it fills a root table plus sub-tables for longer codes, and returns 0 when the set of
 * lengths is invalid.
 */
using System;
using System.Runtime.CompilerServices;

static class DeflateEncoder
{
    /// <summary>
    /// Each entry is its index with its four bits reversed; for example, index 1 (0001) holds 8
    /// (1000). ReverseBits uses it a nibble at a time.
    /// </summary>
    static readonly byte[] ReversedNibbles = { 0, 8, 4, 12, 2, 10, 6, 14, 1, 9, 5, 13, 3, 11, 7, 15 };

    /// <summary>
    /// The Scratch tag gives the symbol count, its byte array receives the code lengths and its
    /// short array the reversed codes. weights is changed in place by MarkShortRuns before lengths
    /// are built, so a caller that still needs the raw counts must keep its own copy.
    /// </summary>
    public static void BuildBlockCodes(uint[] weights, int maxBits, bool[] marks, SortKey[] tree, Scratch lengths)
    {
        int count = lengths.GetTag();
        // marks must start false and the depths of unused symbols must be 0, because the steps
        // below only ever set marks and only write depths for symbols with non-zero weight.
        marks.AsSpan().Clear();
        lengths.GetBytes().AsSpan(0, count).Clear();
        MarkShortRuns(count, marks, weights);
        BuildHuffmanLengths(tree, weights, count, maxBits, lengths.GetBytes());
        AssignCodes(lengths);
    }

    // Optimize for long runs of a single level.
    public static void MarkShortRuns(int length, bool[] marks, uint[] counts)
    {
        // Find the last non-zero value
        for (; length >= 0; length--)
        {
            // Leaves length as one past the last non-zero count; an all-zero input returns with
            // nothing marked or changed.
            if (length == 0)
            {
                return;
            }

            if (counts[length - 1] != 0)
            {
                break;
            }
        }

        int stride = 0;
        uint symbol = counts[0];
        for (int i = 0; i < length + 1; i++)
        {
            // i == length acts as a sentinel that closes the final run; counts[i] is never read at
            // that index.
            if (i == length || counts[i] != symbol)
            {
                if ((symbol == 0 && stride >= 5) || (symbol != 0 && stride >= 7))
                {
                    for (int k = 0; k < stride; k++)
                    {
                        // Marks the stride entries just before i, which are exactly the run that
                        // has just ended.
                        marks[i - k - 1] = true;
                    }
                }

                stride = 1;
                if (i != length)
                {
                    symbol = counts[i];
                }
            }
            else
            {
                stride++;
            }
        }

        stride = 0;
        uint limit = counts[0];
        uint sum = 0;
        for (int i = 0; i < length + 1; i++)
        {
            // A group ends at the sentinel, at a marked entry, right after a marked entry, or when
            // the value is 4 or more away from limit. Marked entries therefore form groups of one
            // and are never rewritten.
            if (i == length || marks[i] || (i != 0 && marks[i - 1]) ||
                !IsClose((int)counts[i], (int)limit))
            {
                if (stride >= 4 || (stride >= 3 && sum == 0))
                {
                    // Rounded average of the group, raised to at least 1 so a group holding some
                    // weight keeps a non-zero count; an all-zero group stays 0.
                    uint count = (uint)((sum + (stride / 2)) / stride);
                    if (count < 1)
                    {
                        count = 1;
                    }

                    if (sum == 0)
                    {
                        count = 0;
                    }

                    for (int k = 0; k < stride; k++)
                    {
                        counts[i - k - 1] = count;
                    }
                }

                stride = 0;
                sum = 0;
                // The next limit is the rounded average of the next four counts when four remain;
                // otherwise it is the current count, and 0 past the end.
                if (i < (length - 3))
                {
                    limit = (counts[i] + counts[i + 1] + counts[i + 2] + counts[i + 3] + 2) / 4;
                }
                else if (i < length)
                {
                    limit = counts[i];
                }
                else
                {
                    limit = 0;
                }
            }

            stride++;
            if (i != length)
            {
                sum += counts[i];
                // From the fourth member on, the limit tracks the group's running rounded average,
                // so values that drift slowly can still join the group.
                if (stride >= 4)
                {
                    limit = (uint)((sum + (stride / 2)) / stride);
                }
            }
        }
    }

    /// <summary>
    /// Builds a Huffman tree over the non-zero weights and writes each symbol's depth into depths;
    /// symbols of weight 0 are left untouched. tree holds the sorted working list in its first
    /// nonZero slots and, from index nonZero on, the pool that keeps merged children, so it needs
    /// at least 3*nonZero-2 entries. If the deepest code exceeds maxBits, weights below minWeight
    /// are raised to it and the tree is rebuilt.
    /// </summary>
    public static void BuildHuffmanLengths(SortKey[] tree, uint[] weights, int count, int maxBits, byte[] depths)
    {
        int nonZero = 0;
        for (int i = 0; i < count; i++)
        {
            if (weights[i] != 0)
            {
                nonZero++;
            }
        }

        if (nonZero == 0)
        {
            return;
        }

        Span<SortKey> pool = tree.AsSpan(nonZero);
        uint minWeight = 1;
        while (true)
        {
            int n = nonZero;
            int k = 0;
            for (int i = 0; i < count; i++)
            {
                if (weights[i] != 0)
                {
                    uint weight = weights[i] < minWeight ? minWeight : weights[i];
                    tree[k].SetPriority((int)weight);
                    tree[k].SetIndex(i);
                    tree[k].SetRow(-1);
                    tree[k].SetColumn(-1);
                    k++;
                }
            }

            // The merge below takes the last two entries as the pair to combine and inserts each
            // sum before the first entry that is not heavier, so it assumes SortKey.Compare yields
            // descending priority.
            Span<SortKey> sorted = tree.AsSpan(0, n);
            sorted.Sort(SortKey.Compare);
            if (n > 1)
            {
                int poolCount = 0;
                // Each pass moves the last two entries into the pool and shrinks n by 2, and the
                // loop's n++ accounts for the merged node. n therefore falls by one per pass until
                // only the root remains at tree[0].
                for (; n > 1; n++)
                {
                    pool[poolCount++] = tree[n - 1];
                    pool[poolCount++] = tree[n - 2];
                    int sum = pool[poolCount - 1].GetPriority() + pool[poolCount - 2].GetPriority();
                    n -= 2;
                    int position;
                    for (position = 0; position < n; position++)
                    {
                        if (tree[position].GetPriority() <= sum)
                        {
                            break;
                        }
                    }

                    int start = position + 1;
                    int moved = n - position;
                    // Move tokens up
                    for (int j = start + moved - 1; j >= start; j--)
                    {
                        tree[j] = tree[j - 1];
                    }

                    // And insert the new token
                    tree[position].SetPriority(sum);
                    tree[position].SetIndex(-1);
                    // Row and column index the two children in the pool. A leaf keeps -1 in row,
                    // which is how AssignDepths tells leaves from merged nodes.
                    tree[position].SetRow(poolCount - 1);
                    tree[position].SetColumn(poolCount - 2);
                }

                AssignDepths(tree, pool, depths, 0);
            }
            else if (n == 1)
            {
                // A single used symbol gets length 1, because a length of 0 marks a symbol as
                // unused everywhere else in this class.
                depths[tree[0].GetIndex()] = 1;
            }

            // Entries left from an earlier attempt all belong to non-zero weights and are
            // rewritten on every pass, so this maximum reflects the latest tree.
            int max = depths[0];
            for (int i = 1; i < count; i++)
            {
                if (max < depths[i])
                {
                    max = depths[i];
                }
            }

            if (max <= maxBits)
            {
                break;
            }

            // Example with maxBits 2: weights [1,1,2,4] give depths [3,3,2,1]; the retry with
            // minWeight 2 uses [2,2,2,4] and gives depth 2 for every symbol.
            minWeight *= 2;
        }
    }

    /// <summary>
    /// Splits the lengths into runs of equal values and hands each run to EncodeZeroRun or
    /// EncodeValueRun, returning the number of entries written. No run produces more entries than
    /// it has lengths, so entries needs at most one slot per symbol.
    /// </summary>
    public static int EncodeCodeLengths(Scratch lengths, CodeLengthEntry[] entries)
    {
        int count = lengths.GetTag();
        int previous = 8;
        int index = 0;
        int written = 0;
        while (index < count)
        {
            int value = lengths.GetBytes()[index];
            int end = index + 1;
            while (end < count && lengths.GetBytes()[end] == value)
            {
                end++;
            }

            int repeat = end - index;
            if (value == 0)
            {
                written += EncodeZeroRun(repeat, entries.AsSpan(written));
            }
            else
            {
                written += EncodeValueRun(repeat, entries.AsSpan(written), value, previous);
                previous = value;
            }

            index += repeat;
        }

        return written;
    }

    /// <summary>
    /// Fills table with a root of 2^rootBits entries indexed by bit-reversed code, plus one
    /// sub-table for each root prefix shared by codes longer than rootBits. It returns the total
    /// number of entries used. It returns 0 when a length exceeds 15, when all lengths are 0, when
    /// a length has too many symbols, or when the lengths oversubscribe the code space. In each
    /// entry, sequence holds the bits consumed (in a root link, rootBits plus the sub-table width)
    /// and checksum holds the symbol (in a link, the offset). table must have room for the returned
    /// total.
    /// </summary>
    public static int BuildDecodeTable(Span<Block> table, int rootBits, int[] codeLengths, int symbolCount)
    {
        int length;
        int symbol;
        int remaining;
        int[] counts;
        int key;
        int step;
        int totalSize;
        int tableSize;
        int[] offsets;
        int[] sorted = new int[symbolCount];
        int low;
        int tableBits;
        int count;
        int tableOffset;
        int mask;
        Block entry;

        totalSize = 1 << rootBits;
        counts = new int[16];
        offsets = new int[16];

        for (symbol = 0; symbol < symbolCount; symbol++)
        {
            int bits = codeLengths[symbol];
            if (bits > 15)
            {
                // Too large length.
                return 0;
            }

            counts[bits]++;
        }

        // No symbol has a code, so there is nothing to decode.
        if (counts[0] == symbolCount)
        {
            return 0;
        }

        // Sort symbols by length, by symbol order within each length.
        offsets[1] = 0;
        // Turns counts into starting offsets, so symbols are grouped by length and kept in symbol
        // order within each length; length 0 is left out, so unused symbols are never placed.
        for (length = 1; length < 15; length++)
        {
            int lengthCount = counts[length];
            if (lengthCount > (1 << length))
            {
                // Too many symbols of this length.
                return 0;
            }

            offsets[length + 1] = offsets[length] + lengthCount;
        }

        for (symbol = 0; symbol < symbolCount; symbol++)
        {
            int bits = codeLengths[symbol];
            if (bits > 0)
            {
                sorted[offsets[bits]++] = symbol;
            }
        }

        // offsets[15] has been advanced past every placed symbol, so it now equals the number of
        // symbols that have a code. With exactly one such symbol, the whole root is filled with it
        // and 0 bits are consumed.
        if (offsets[15] == 1)
        {
            // Special case: One node.
            entry = default;
            entry.SetSequence(0);
            entry.SetChecksum((uint)sorted[0]);
            ReplicateEntry(table, 1, totalSize, entry);

            return totalSize;
        }

        low = -1;
        mask = totalSize - 1;
        key = 0;
        // remaining counts the free code slots at the current length: it doubles for each extra
        // bit and drops by each code placed, so a value below zero means the lengths oversubscribe
        // the code space (Kraft's inequality).
        remaining = 1;
        tableBits = rootBits;
        tableSize = 1 << tableBits;
        symbol = 0;
        length = 1;
        step = 2;
        // Codes no longer than rootBits go straight into the root. A code of length L fills every
        // 2^L-th slot from its reversed key, since the bits after it do not matter. For rootBits
        // 3, a 1-bit code with key 0 fills slots 0, 2, 4 and 6.
        while (length <= rootBits)
        {
            count = counts[length];
            remaining <<= 1;
            remaining -= counts[length];
            if (remaining < 0)
            {
                return 0;
            }

            while (count > 0)
            {
                entry = default;
                entry.SetSequence(length);
                entry.SetChecksum((uint)sorted[symbol++]);
                ReplicateEntry(table.Slice(key), step, tableSize, entry);
                // Keys advance as a bit-reversed counter; for 3-bit codes the order is 0, 4, 2, 6,
                // 1, 5, 3, 7.
                key = NextReversedKey(key, length);
                count--;
            }

            counts[length] = count;
            length++;
            step <<= 1;
        }

        // Sub-tables are laid out one after another behind the root. current starts at the root,
        // so the first Slice(tableSize) skips exactly the root.
        Span<Block> current = table;
        tableOffset = 0;
        length = rootBits + 1;
        step = 2;
        while (length <= 15)
        {
            remaining <<= 1;
            remaining -= counts[length];
            if (remaining < 0)
            {
                return 0;
            }

            while (counts[length] > 0)
            {
                // A new low rootBits prefix means the previous sub-table is complete. Codes
                // sharing a prefix arrive together because the reversed counter changes the high
                // key bits first.
                if ((key & mask) != low)
                {
                    // Start a new sub-table
                    current = current.Slice(tableSize);
                    tableOffset += tableSize;
                    tableBits = NextTableBits(counts, length, rootBits);
                    tableSize = 1 << tableBits;
                    totalSize += tableSize;
                    low = key & mask;
                    entry = default;
                    entry.SetSequence(tableBits + rootBits);
                    // The link stores the sub-table offset minus low, so slot index low plus this
                    // value equals tableOffset.
                    entry.SetChecksum((uint)(tableOffset - low));
                    table[low] = entry;
                }

                entry = default;
                // Sub-table entries store only the bits beyond the root. They are indexed by the
                // key bits above rootBits and repeated every 2^(length-rootBits) slots.
                entry.SetSequence(length - rootBits);
                entry.SetChecksum((uint)sorted[symbol++]);
                ReplicateEntry(current.Slice(key >> rootBits), step, tableSize, entry);
                key = NextReversedKey(key, length);
                counts[length]--;
            }

            length++;
            step <<= 1;
        }

        return totalSize;
    }

    // RLE encoding for a series of code lengths
    static int EncodeZeroRun(int repeat, Span<CodeLengthEntry> entries)
    {
        // Emits zeros as code 17 for 3 to 10 zeros (extra bits = count-3), as code 18 for 11 to
        // 138 zeros (extra = count-11), and as literal 0s for runs under 3. Example: 150 zeros
        // give 18/127 for 138 zeros, then 18/1 for the remaining 12; 140 zeros give 18/127 plus
        // two literal 0s.
        int written = 0;
        for (; repeat >= 1; repeat -= 138)
        {
            if (repeat < 3)
            {
                for (int i = 0; i < repeat; i++)
                {
                    entries[written].SetCode(0);
                    entries[written].SetExtraBits(0);
                    written++;
                }

                break;
            }

            if (repeat < 11)
            {
                entries[written].SetCode(17);
                entries[written].SetExtraBits((byte)(repeat - 3));
                written++;
                break;
            }

            if (repeat < 139)
            {
                entries[written].SetCode(18);
                entries[written].SetExtraBits((byte)(repeat - 11));
                written++;
                break;
            }

            entries[written].SetCode(18);
            entries[written].SetExtraBits(127);
            written++;
        }

        return written;
    }

    /// <summary>
    /// Emits a literal first when value differs from previous, then covers the rest with code 16
    /// (repeat 3 to 6 times, extra = count-3), using literals for fewer than 3. Example: value 5,
    /// previous 0 and a run of 10 give literal 5, then 16/3 for six copies, then 16/0 for three.
    /// </summary>
    static int EncodeValueRun(int repeat, Span<CodeLengthEntry> entries, int value, int previous)
    {
        int written = 0;

        if (value != previous)
        {
            entries[written].SetCode((byte)value);
            entries[written].SetExtraBits(0);
            written++;
            repeat--;
        }

        while (repeat >= 1)
        {
            if (repeat < 3)
            {
                for (int i = 0; i < repeat; i++)
                {
                    entries[written].SetCode((byte)value);
                    entries[written].SetExtraBits(0);
                    written++;
                }

                break;
            }

            if (repeat < 7)
            {
                entries[written].SetCode(16);
                entries[written].SetExtraBits((byte)(repeat - 3));
                written++;
                break;
            }

            entries[written].SetCode(16);
            entries[written].SetExtraBits(3);
            written++;
            repeat -= 6;
        }

        return written;
    }

    /// <summary>
    /// Assigns canonical codes: the codes of each length start just after those of the previous
    /// length, shifted left one bit, and symbols take consecutive codes in index order. Example:
    /// lengths [2,1,3,3] give codes 10, 0, 110 and 111, stored reversed as 1, 0, 3 and 7.
    /// </summary>
    static void AssignCodes(Scratch lengths)
    {
        uint[] nextCode = new uint[16];
        int[] counts = new int[16];
        uint code;
        int count = lengths.GetTag();
        for (int i = 0; i < count; i++)
        {
            int length = lengths.GetBytes()[i];
            counts[length]++;
        }

        // Unused symbols must not take code space before the 1-bit codes.
        counts[0] = 0;
        nextCode[0] = 0;
        code = 0;
        for (int bits = 1; bits <= 15; bits++)
        {
            // Shift binds looser than +, so this computes (counts[bits-1] + code) << 1.
            code = (uint)counts[bits - 1] + code << 1;
            nextCode[bits] = code;
        }

        for (int i = 0; i < count; i++)
        {
            int length = lengths.GetBytes()[i];
            // Length-0 symbols get 0, since ReverseBits with 0 bits returns 0.
            lengths.GetShorts()[i] = (short)ReverseBits(length, nextCode[length]++);
        }
    }

    /// <summary>
    /// A non-negative row marks a merged node whose children sit at pool[row] and pool[column], one
    /// level deeper. Otherwise the node is a leaf, and its depth becomes the code length of symbol
    /// GetIndex. Recursion depth equals tree depth.
    /// </summary>
    static void AssignDepths(Span<SortKey> node, Span<SortKey> pool, byte[] depths, int depth)
    {
        if (node[0].GetRow() >= 0)
        {
            AssignDepths(pool.Slice(node[0].GetRow()), pool, depths, depth + 1);
            AssignDepths(pool.Slice(node[0].GetColumn()), pool, depths, depth + 1);
            return;
        }

        depths[node[0].GetIndex()] = (byte)depth; // Code length to send
    }

    // Reverse a string of bits
    static uint ReverseBits(int bits, uint code)
    {
        // Reverses code into a 16-bit window one nibble at a time, then shifts it down, so bits
        // must be at most 16. Example: bits 3, code 110 gives 0x6000 after one nibble, and 0x6000
        // >> 13 = 011.
        uint result = 0;
        int shift = 0;
        while (shift < bits)
        {
            shift += 4;
            result |= (uint)ReversedNibbles[code & 15] << (16 - shift);
            code = code >> 4;
        }

        result = result >> (16 - bits);
        return result;
    }

    /// <summary>
    /// Finds the sub-table width for codes starting at length: it doubles the free slots for each
    /// extra bit and subtracts the codes of each length until the slots are used up. Example with
    /// rootBits 8: one 9-bit code and two 10-bit codes give 2-1 = 1, then 2-2 = 0, so the width is
    /// 2 bits and the table has 4 entries.
    /// </summary>
    static int NextTableBits(int[] counts, int length, int rootBits)
    {
        int left = 1 << (length - rootBits);
        while (length < 15)
        {
            left -= counts[length];
            if (left <= 0)
            {
                break;
            }

            length++;
            left = left << 1;
        }

        return length - rootBits;
    }

    /// <summary>
    /// Writes entry at end-step, end-2*step and so on down to index 0, so end must be a multiple of
    /// step; callers slice the span so that index 0 is the key.
    /// </summary>
    static void ReplicateEntry(Span<Block> table, int step, int end, Block entry)
    {
        do
        {
            end -= step;
            table[end] = entry;
        }
        while (end > 0);
    }

    /// <summary>
    /// Finds the highest clear bit below 2^length, keeps the bits under it and sets it, clearing
    /// the set bits above. Example for length 3: 4 (100) becomes 2 (010), and 3 (011) becomes 7
    /// (111).
    /// </summary>
    static int NextReversedKey(int key, int length)
    {
        int step = 1 << (length - 1);
        while ((key & step) != 0)
        {
            step >>= 1;
        }

        if (step == 0)
        {
            return key;
        }

        return (key & (step - 1)) + step;
    }

    /// <summary>
    /// Values count as close when they differ by at most 3.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static bool IsClose(int first, int second)
    {
        return Math.Abs(first - second) < 4;
    }
}
