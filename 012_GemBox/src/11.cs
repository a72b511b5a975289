/*
 * Builds length-limited Huffman codes from symbol counts, run-length encodes their code lengths
 * into tokens, and builds two-level lookup tables for decoding from code lengths. The other
 * classes add helpers for image buffers, format detection and orientation, and for resolving font
 * sources. ComputeCodeLengths runs the encoder steps in a fixed order: clear the RLE flags, smooth
 * the counts, build depths, then assign bit-reversed canonical codes. BuildDecodeTable works on
 * its own from a code-length array and returns 0 when the lengths can't form a valid code.
 * FontCatalog resolves a source's face once, stores it on the source, and uses the static fallback
 * face when lookup fails.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

internal static class HuffmanCoder
{
    /// <summary>
    /// Bit-reversed value of each 4-bit index; for example index 1 (0001) maps to 8 (1000).
    /// ReverseBits uses it to flip a code one nibble at a time.
    /// </summary>
    private static readonly byte[] ReversedNibbles = new byte[] { 0, 8, 4, 12, 2, 10, 6, 14, 1, 9, 5, 13, 3, 11, 7, 15 };

    /// <summary>
    /// Fills the source's depth array (aelt) and code array (aelv) for the first aelr() symbols.
    /// SmoothCounts rewrites histogram in place, so the caller's counts change. Codes can only be
    /// assigned once depths exist.
    /// </summary>
    public static void ComputeCodeLengths(uint[] histogram, int maxDepth, bool[] goodForRle, HuffmanNode[] nodes, ICodeLengthSource tree)
    {
        int size = tree.aelr();
        // SmoothCounts only ever sets flags to true, so flags left from an earlier call would
        // otherwise carry into this one.
        System.MemoryExtensions.AsSpan<bool>(goodForRle).Clear();
        HuffmanCoder.SmoothCounts(size, goodForRle, histogram);
        HuffmanCoder.BuildHuffmanTree(nodes, histogram, size, maxDepth, tree.aelt());
        HuffmanCoder.ConvertBitDepthsToSymbols(tree);
    }

    /// <summary>
    /// Evens out counts so that runs of similar values become runs of equal values, which later
    /// give equal code lengths that repeat tokens can encode. goodForRle must be clear on entry and
    /// at least length long.
    /// </summary>
    public static void SmoothCounts(int length, bool[] goodForRle, uint[] counts)
    {
        // Drops trailing zero counts, so length ends just past the last nonzero count. If every
        // count is zero, the method returns without changing anything.
        for (; length >= 0; length--)
        {
            if (length == 0)
            {
                return;
            }
            if (counts[length - 1] != 0u)
            {
                break;
            }
        }
        int stride;
        uint sum;
        uint limit;
        uint symbol = counts[0];
        stride = 0;
        // First pass: flags runs that are already worth keeping, which are zero runs of 5 or more
        // and equal nonzero runs of 7 or more. The extra iteration at i == length closes the final
        // run.
        for (int i = 0; i < length + 1; i++)
        {
            if (i == length || counts[i] != symbol)
            {
                if (symbol == 0 && stride >= 5 || symbol != 0 && stride >= 7)
                {
                    // The run ends just before i, so its members are i-1 down to i-stride.
                    for (int k = 0; k < stride; k++)
                    {
                        goodForRle[i - k - 1] = true;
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
        limit = counts[0];
        sum = 0u;
        // Second pass: a stretch grows while each count stays within 3 of limit. When it breaks, a
        // long enough stretch is replaced by its rounded mean. Example: for counts 10,11,10,12,
        // limit starts at 10 and becomes (43+2)/4 = 11 at stride 4; at i == 4 all four counts are
        // set to 11.
        for (int i = 0; i < length + 1; i++)
        {
            // i == length is tested first, so counts[i] and goodForRle[i] are never read past the
            // end. Entering or leaving a flagged run also ends the stretch, so first-pass runs are
            // never averaged.
            if (i == length || goodForRle[i] || (i != 0 && goodForRle[i - 1]) || !HuffmanCoder.ValuesClose((int)counts[i], (int)limit))
            {
                // Only stretches of 4 or more, or all-zero stretches of 3 or more, are rewritten;
                // shorter ones keep their counts.
                if (stride >= 4 || (stride >= 3 && sum == 0u))
                {
                    // Adding stride/2 before dividing rounds to nearest. A nonzero mean is raised
                    // to at least 1, so no used symbol becomes unused. An all-zero stretch stays
                    // 0.
                    uint count = (uint)
                        (((long)sum + stride / 2) / stride);
                    if (count < 1u)
                    {
                        count = 1u;
                    }
                    if (sum == 0u)
                    {
                        count = 0u;
                    }
                    uint k = 0u;
                    while ((long)(ulong)k < stride)
                    {
                        counts[i - (long)(ulong)k - 1L] = count;
                        k++;
                    }
                }
                stride = 0;
                sum = 0u;
                // The next stretch starts at i. limit is reset to the rounded mean of the next
                // four counts, to counts[i] when fewer than four are left, or to 0 past the end.
                if (i < length - 3)
                {
                    limit = (counts[i]
                        + counts[i + 1]
                        + counts[i + 2]
                        + counts[i + 3] + 2u) / 4u;
                }
                else if (i < length)
                {
                    limit = counts[i];
                }
                else
                {
                    limit = 0u;
                }
            }
            // Once a stretch has 4 members, limit follows its running mean, so slow drift can
            // still be merged.
            stride++;
            if (i != length)
            {
                sum += counts[i];
                if (stride >= 4)
                {
                    limit = (uint)
                        (((long)sum + stride / 2) / stride);
                }
            }
        }
    }

    /// <summary>
    /// Writes a depth for each nonzero count into bitDepths and leaves the entries for zero counts
    /// untouched; an all-zero histogram returns with nothing written. tree holds the working list
    /// in its first nonZeroCount entries and the pool of merged children after it. The pool takes
    /// 2*(nonZeroCount-1) more entries, so tree needs 3*nonZeroCount-2 in all. If the deepest code
    /// exceeds depthLimit, small counts are raised and the tree is rebuilt.
    /// </summary>
    public static void BuildHuffmanTree(HuffmanNode[] tree, uint[] histogram, int histogramSize, int depthLimit, byte[] bitDepths)
    {
        int nonZeroCount = 0;
        int i;
        for (i = 0; i < histogramSize; i++)
        {
            if (histogram[i] != 0u)
            {
                nonZeroCount++;
            }
        }
        if (nonZeroCount == 0)
        {
            return;
        }
        // The pool starts right after the working list, in the same array.
        Span<HuffmanNode> pool = System.MemoryExtensions.AsSpan<HuffmanNode>(tree, nonZeroCount);
        uint minCount = 1u;
        while (true)
        {
            int treeSize = nonZeroCount;
            int index = 0;
            for (int k = 0; k < histogramSize; k++)
            {
                if (histogram[k] != 0u)
                {
                    // Counts below minCount are raised to it. On the first pass minCount is 1, so
                    // nothing changes.
                    uint count = ((histogram[k] < minCount) ? minCount : histogram[k]);
                    tree[index].ahfl((int)count);
                    tree[index].ahfn(k);
                    tree[index].ahfp(-1);
                    tree[index].ahfr(-1);
                    index++;
                }
            }
            Span<HuffmanNode> sorted = System.MemoryExtensions.AsSpan<HuffmanNode>(tree, 0, treeSize);
            // The comparison delegate is created once and then cached, so repeated builds reuse
            // it.
            if (HuffmanCoder.NodeOrder.NodeComparison == null)
            {
                HuffmanCoder.NodeOrder.NodeComparison = new System.Comparison<HuffmanNode>(HuffmanNode.ahfs);
            }
            // The merge loop below takes the last two entries as the smallest, so this order must
            // put larger counts first.
            System.MemoryExtensions.Sort<HuffmanNode>(sorted,
            HuffmanCoder.NodeOrder.NodeComparison);
            if (treeSize > 1)
            {
                int poolSize = 0;
                int j;
                // Each pass removes two nodes and inserts one: treeSize -= 2 in the body plus
                // ++treeSize in the header is a net drop of one. So n leaves take n-1 merges, and
                // tree[0] ends up as the root. Example: counts 5,2,1 merge 1+2 into 3 (list 5,3),
                // then 3+5 into 8, giving depth 1 for the 5 and depth 2 for the other two.
                for (; treeSize > 1; ++treeSize)
                {
                    // The two children are copied into the pool before their slots are reused; the
                    // new node refers to them by pool index.
                    pool[poolSize++] = tree[treeSize - 1];
                    pool[poolSize++] = tree[treeSize - 2];
                    int total;
                    total = pool[poolSize - 1].ahfk() + pool[poolSize - 2].ahfk();
                    treeSize -= 2;
                    int position = 0;
                    // Stops at the first entry whose count is not above total, which keeps the
                    // list descending; the new node goes before any equal counts.
                    while (position < treeSize && tree[position].ahfk() > total)
                    {
                        position++;
                    }
                    int start = position + 1;
                    int shift = treeSize - position;
                    // Shifts entries position..treeSize-1 up by one to open a slot. The slot at
                    // treeSize is free after the merge.
                    for (j = start + shift - 1; j >= start; j--)
                    {
                        tree[j] = tree[j - 1];
                    }
                    // A value of -1 marks an internal node; its child fields hold the pool indices
                    // of the merged pair.
                    tree[position].ahfl(total);
                    tree[position].ahfn(-1);
                    tree[position].ahfp(poolSize - 1);
                    tree[position].ahfr(poolSize - 2);
                }
                // Walks down from the root at tree[0] and writes each leaf's depth.
                HuffmanCoder.SetBitDepths(sorted, pool, bitDepths, 0);
            }
            else if (treeSize == 1)
            {
                // A lone used symbol gets depth 1. No merge happens in that case, so SetBitDepths
                // is not called.
                bitDepths[tree[0].ahfm()] = 1;
            }

            int maxDepth;
            // The maximum is taken over the whole histogram range, so bitDepths must not hold
            // larger leftover values at zero-count symbols.
            maxDepth = bitDepths[0];
            for (int m = 1; m < histogramSize; m++)
            {
                if (maxDepth < bitDepths[m])
                {
                    maxDepth = bitDepths[m];
                }
            }
            if (maxDepth <= depthLimit)
            {
                break;
            }
            // Each doubling of minCount flattens more small counts, which makes the tree shallower
            // on the next try.
            minCount *= 2u;
        }
    }

    /// <summary>
    /// Run-length encodes the first aelr() code lengths into tokens and returns the number of
    /// tokens written. Each token has a code (vsr) and extra bits (vst). Codes 0 to 15 are literal
    /// lengths, 16 repeats the previous nonzero length, and 17 and 18 encode zero runs. tokens
    /// needs at least aelr() entries, because no length takes more than one token.
    /// </summary>
    public static int WriteCodeLengths(ICodeLengthSource tree, bqt[] tokens)
    {
        int tokenCount;
        int i;
        int end;
        int value;
        int runLength;
        int size = tree.aelr();
        // Starts at 8, so a first run of length 8 can begin with a repeat token instead of a
        // literal.
        int previousValue = 8;
        i = 0;
        tokenCount = 0;
        while (i < size)
        {
            value = tree.aelt()[i];
            end = i + 1;
            // Extends end over the run of equal lengths that starts at i.
            while (end < size && tree.aelt()[end] == value)
            {
                end++;
            }
            runLength = end - i;
            if (value == 0)
            {
                tokenCount += HuffmanCoder.WriteZeroRuns(runLength, tokens.AsSpan(tokenCount));
            }
            else
            {
                tokenCount += HuffmanCoder.WriteValueRuns(runLength, tokens.AsSpan(tokenCount), value, previousValue);
                // Only nonzero runs update previousValue, so token 16 repeats the last nonzero
                // length even across zero runs.
                previousValue = value;
            }
            i += runLength;
        }
        return tokenCount;
    }

    /// <summary>
    /// Returns the total number of table entries, or 0 when a length exceeds 15, every length is
    /// zero, or the lengths are oversubscribed. The first 1 &lt;&lt; rootBits entries form the
    /// root, indexed by bit-reversed code keys. Codes longer than rootBits go into second-level
    /// tables appended after the root, which are reached through link entries in the root.
    /// rootTable must have room for the total.
    /// </summary>
    public static int BuildDecodeTable(System.Span<crl> rootTable, int rootBits, int[] codeLengths, int codeLengthsSize)
    {
        int symbol;
        int length;
        int numOpen;
        int[] count;
        int key;
        int step;
        int mask;
        int[] offset;
        int totalSize;
        int low;
        int tableBits;
        int tableSize;
        int[] sorted = new int[codeLengthsSize];
        totalSize = 1 << rootBits;
        count = new int[16];
        offset = new int[16];
        symbol = 0;
        // Counts the codes of each length; count[0] collects the unused symbols.
        while (symbol < codeLengthsSize)
        {
            int codeLength = codeLengths[symbol];
            if (codeLength > 15)
            {
                return 0;
            }
            count[codeLength]++;
            symbol++;
        }
        if (count[0] == codeLengthsSize)
        {
            return 0;
        }
        // offset[n] becomes the start in sorted of the symbols with length n. So sorted lists
        // symbols by length, and by symbol number within a length.
        offset[1] = 0;
        length = 1;
        while (length < 15)
        {
            int lengthCount = count[length];
            // More than 2^length codes of a single length cannot be prefix-free, so the lengths
            // are rejected.
            if (lengthCount > (1 << length))
            {
                return 0;
            }
            offset[length + 1] = offset[length] + lengthCount;
            length++;
        }
        symbol = 0;
        while (symbol < codeLengthsSize)
        {
            int codeLength = codeLengths[symbol];
            if (codeLength > 0)
            {
                // The post-increment leaves offset[n] at the start of length n+1, so after this
                // loop offset[15] equals the number of used symbols.
                sorted[offset[codeLength]++] = symbol;
            }
            symbol++;
        }
        // With exactly one used symbol, every root entry decodes to it and consumes 0 bits.
        if (offset[15] == 1)
        {
            crl single;
            single = default(crl);
            single.abrt(0);
            single.abrv((uint)sorted[0]);
            HuffmanCoder.ReplicateValue(rootTable, 1, totalSize, single);
            return totalSize;
        }
        // low is the root index whose second-level table is open. -1 matches no index, so the
        // first long code always opens a new table.
        low = -1;
        mask = totalSize - 1;
        key = 0;
        // numOpen counts the code slots still free at the current length. It doubles at each level
        // and drops by that length's count; a negative value means oversubscribed.
        numOpen = 1;
        tableBits = rootBits;
        tableSize = 1 << tableBits;
        symbol = 0;
        length = 1;
        step = 2;
        // Root level: a code of length n is written at every 2^n-th entry starting at its key, so
        // all indices whose low n bits match decode to it. Example: with rootBits 3, a 1-bit code
        // at key 0 fills entries 6, 4, 2 and 0.
        while (length <= rootBits)
        {
            int remaining = count[length];
            numOpen <<= 1;
            numOpen -= count[length];
            if (numOpen < 0)
            {
                return 0;
            }
            while (remaining > 0)
            {
                crl code;
                code = default(crl);
                code.abrt(length);
                code.abrv((uint)sorted[symbol++]);
                HuffmanCoder.ReplicateValue(rootTable.Slice(key), step, tableSize, code);
                key = HuffmanCoder.GetNextKey(key, length);
                remaining--;
            }
            count[length] = 0;
            length++;
            step <<= 1;
        }
        {
            Span<crl> table = rootTable;
            int tableOffset = 0;
            length = rootBits + 1;
            step = 2;
            // Second level: handles codes longer than rootBits, in increasing length.
            while (length <= 15)
            {
                numOpen <<= 1;
                numOpen -= count[length];
                if (numOpen < 0)
                {
                    return 0;
                }
                while (count[length] > 0)
                {
                    // When the low rootBits bits of key change, the code needs a new second-level
                    // table, which is appended after the current one.
                    if ((key & mask) != low)
                    {
                        table = table.Slice(tableSize);
                        tableOffset += tableSize;
                        // The size of the new table comes from the counts still pending at this
                        // and longer lengths.
                        tableBits = HuffmanCoder.NextTableBitSize(count, length, rootBits);
                        tableSize = 1 << tableBits;
                        totalSize += tableSize;
                        low = key & mask;
                        ref crl rootEntry = ref rootTable[low];

                        crl link;
                        link = default(crl);
                        // The link stores the table's bits plus rootBits, and the distance from
                        // the root index to the table start. Adding the index to that value gives
                        // tableOffset.
                        link.abrt(tableBits + rootBits);
                        link.abrv((uint)(tableOffset - low));
                        rootEntry = link;
                    }
                    crl code;
                    code = default(crl);
                    // Second-level entries store only the bits beyond the root. They are indexed
                    // by key >> rootBits, with step 2^(length-rootBits).
                    code.abrt(length - rootBits);
                    code.abrv((uint)sorted[symbol++]);
                    HuffmanCoder.ReplicateValue(table.Slice(key >> rootBits), step, tableSize, code);
                    key = HuffmanCoder.GetNextKey(key, length);
                    count[length]--;
                }
                length++;
                step <<= 1;
            }
            return totalSize;
        }
    }

    /// <summary>
    /// Runs under 3 become literal zeros, 3 to 10 become token 17 with run-3, and 11 to 138 become
    /// token 18 with run-11. Longer runs emit 18 with 127 (138 zeros) and loop. Example: 150 zeros
    /// give 18/127, then 18/1.
    /// </summary>
    private static int WriteZeroRuns(int repetitions, Span<bqt> tokens)
    {
        int tokenCount = 0;
        while (repetitions >= 1)
        {
            if (repetitions < 3)
            {
                for (int i = 0; i < repetitions; i++)
                {
                    tokens[tokenCount].vsr(0);
                    tokens[tokenCount].vst(0);
                    tokenCount++;
                }
                break;
            }
            if (repetitions < 11)
            {
                tokens[tokenCount].vsr(17);
                tokens[tokenCount].vst((byte)(repetitions - 3));
                tokenCount++;
                break;
            }
            if (repetitions < 139)
            {
                tokens[tokenCount].vsr(18);
                tokens[tokenCount].vst((byte)(repetitions - 11));
                tokenCount++;
                break;
            }
            tokens[tokenCount].vsr(18);
            tokens[tokenCount].vst(127);
            tokenCount++;
            repetitions -= 138;
        }
        return tokenCount;
    }

    /// <summary>
    /// Emits a literal first if value differs from previousValue. After that, 3 to 6 repeats become
    /// token 16 with repeats-3, each full 6 becomes 16/3, and 1 or 2 left over become literals.
    /// Example: 10 fives after an 8 give literal 5, 16/3, 16/0.
    /// </summary>
    private static int WriteValueRuns(int repetitions, Span<bqt> tokens, int value, int previousValue)
    {
        int tokenCount = 0;
        if (value != previousValue)
        {
            tokens[tokenCount].vsr((byte)value);
            tokens[tokenCount].vst(0);
            tokenCount++;
            repetitions--;
        }
        while (repetitions >= 1)
        {
            if (repetitions < 3)
            {
                int i;
                for (i = 0; i < repetitions; i++)
                {
                    tokens[tokenCount].vsr((byte)value);
                    tokens[tokenCount].vst(0);
                    tokenCount++;
                }
                break;
            }
            if (repetitions < 7)
            {
                tokens[tokenCount].vsr(16);
                tokens[tokenCount].vst((byte)(repetitions - 3));
                tokenCount++;
                break;
            }
            tokens[tokenCount].vsr(16);
            tokens[tokenCount].vst(3);
            tokenCount++;
            repetitions -= 6;
        }
        return tokenCount;
    }

    /// <summary>
    /// Assigns canonical codes: symbols of the same depth get consecutive codes in symbol order.
    /// Each depth's first code is the previous depth's first code plus that depth's count, shifted
    /// left by one. Codes are stored bit-reversed. Example: depths 1,2,2 give codes 0, 10 and 11,
    /// stored as 0, 1 and 3.
    /// </summary>
    private static void ConvertBitDepthsToSymbols(ICodeLengthSource tree)
    {
        int depthIndex;
        int symbol;
        int i = 0;
        uint[] nextCode = new uint[16];
        int[] depthCount = new int[16];
        int size = tree.aelr();
        for (i = 0; i < size; i++)
        {
            int depth = tree.aelt()[i];
            depthCount[depth]++;
        }
        // Unused symbols take no code space. Symbols with depth 0 still end up with code 0,
        // because ReverseBits returns 0 for zero bits.
        depthCount[0] = 0;
        nextCode[0] = 0u;
        uint code = 0u;
        for (depthIndex = 1; depthIndex <= 15; depthIndex++)
        {
            {
                int previousCount;
                previousCount = depthCount[depthIndex - 1];
                // The shift binds after the addition, so this computes (code + previousCount) <<
                // 1.
                code = (uint)((long)(ulong)code + previousCount << 1);
            }
            nextCode[depthIndex] = code;
        }
        for (symbol = 0; symbol < size; symbol++)
        {
            int depth = tree.aelt()[symbol];
            short[] codes = tree.aelv();
            int position = symbol;
            int bitCount = depth;
            uint value = nextCode[depth]++;
            codes[position] = (short)HuffmanCoder.ReverseBits(bitCount, value);
        }
    }

    /// <summary>
    /// A negative first-child index marks a leaf. An internal node sends both children one level
    /// deeper, so recursion depth equals tree depth.
    /// </summary>
    private static void SetBitDepths(Span<HuffmanNode> node, Span<HuffmanNode> pool, byte[] bitDepths, int level)
    {
        if (node[0].ahfo() < 0)
        {
            bitDepths[node[0].ahfm()] = (byte)level;
        }
        else
        {
            HuffmanCoder.SetBitDepths(pool.Slice(node[0].ahfo()), pool, bitDepths, level + 1);
            HuffmanCoder.SetBitDepths(pool.Slice(node[0].ahfq()), pool, bitDepths, level + 1);
        }
    }

    /// <summary>
    /// Reverses the low bitCount bits, for counts up to 16. Nibbles are reversed into a 16-bit
    /// window from the top down, and the result is then shifted down to bitCount bits. Example: the
    /// 3 bits 110 become 0x6000, and &gt;&gt; 13 gives 011.
    /// </summary>
    private static uint ReverseBits(int bitCount, uint bits)
    {
        uint result = 0u;
        int shift = 0;
        while (shift < bitCount)
        {
            shift += 4;
            result |= (uint)HuffmanCoder.ReversedNibbles[(int)bits & 15] << 16 - shift;
            bits >>= 4;
        }
        result >>= 16 - bitCount;
        return result;
    }

    /// <summary>
    /// Starts with 2^(length-rootBits) slots, subtracts the codes at each length, and doubles the
    /// remaining slots for each further level. It stops once the slots are used up or length
    /// reaches 15. Example: rootBits 8, one code of length 9 and two of length 10: 2-1 = 1, doubled
    /// to 2, minus 2 = 0, so 2 bits.
    /// </summary>
    private static int NextTableBitSize(int[] count, int length, int rootBits)
    {
        int left = 1 << length - rootBits;
        while (length < 15)
        {
            left -= count[length];
            if (left <= 0)
            {
                break;
            }
            length++;
            left <<= 1;
        }
        return length - rootBits;
    }

    /// <summary>
    /// Writes code at end-step, end-2*step, and so on down to index 0; end must be a multiple of
    /// step. Example: step 4 and end 16 fill 12, 8, 4 and 0.
    /// </summary>
    private static void ReplicateValue(Span<crl> table, int step, int end, crl code)
    {
        do
        {
            end -= step;
            table[end] = code;
        }
        while (end > 0);
    }

    /// <summary>
    /// Returns the next length-bit key in bit-reversed counting order. It clears the set bits from
    /// bit length-1 downward and sets the first clear bit. Example for length 2: 0, 2, 1, 3. When
    /// all the length bits are set, the key comes back unchanged.
    /// </summary>
    private static int GetNextKey(int key, int length)
    {
        int step = 1 << length - 1;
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
    /// Counts that differ by less than 4 are treated as similar.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool ValuesClose(int first, int second)
    {
        return Math.Abs(first - second) < 4;
    }

    /// <summary>
    /// Holds the cached node comparison, which stays null until BuildHuffmanTree first needs it.
    /// </summary>
    private static class NodeOrder
    {
        public static System.Comparison<HuffmanNode> NodeComparison;
    }
}

internal static class BlockWriter
{
    /// <summary>
    /// Only NaN is replaced; infinities pass through unchanged.
    /// </summary>
    public static double ValueOrIfNaN(this double value, double fallback)
    {
        if (!double.IsNaN(value))
        {
            return value;
        }
        return fallback;
    }

    public static int GetBufferSize(this RasterImage image)
    {
        return BlockWriter.GetStride(image.GetFormat(), image.Width(), image.__n0eeaa02d111b4e8164b8bcec());
    }

    /// <summary>
    /// Multiplies what ImageMath.amor returns for format and width by height.
    /// </summary>
    public static int GetStride(this PixelFormat2 format, int width, int height)
    {
        return ImageMath.amor(format, width) * height;
    }

    public static DisposableBuffer<byte> DecodeWithPool(this RasterImage image, System.Buffers.ArrayPool<byte> pool, PixelFormat2 format, PixelConverter converter, BlockLayout layout)
    {
        // Format 0 uses the image's own size. Otherwise the buffer takes the larger of the image's
        // size and the target format's size, so either layout fits.
        int size = image.GetBufferSize();
        int bufferSize = ((format == 0) ? size : Math.Max(size, format.GetStride(image.Width(), image.__n0eeaa02d111b4e8164b8bcec())));
        return image.DecodeToNewBuffer(bufferSize, pool, format, converter, layout);
    }
    public static DisposableBuffer<byte> DecodeToNewBuffer(this RasterImage image, int size,
    System.Buffers.ArrayPool<byte> pool, PixelFormat2 format, PixelConverter converter, BlockLayout layout)
    {
        // A null pool falls back to the shared pool.
        if (pool == null)
        {
            pool = System.Buffers.ArrayPool<byte>.Shared;
        }
        // buffer.apau is the segment passed to the reader; the buffer itself is returned to the
        // caller.
        var buffer = BufferFactory<byte>.osj(size, pool, false);
        image.DecodeIntoSegment(pool, buffer.apau, format, converter, layout);
        return buffer;
    }
    public static void DecodeIntoSegment(this RasterImage image, System.Buffers.ArrayPool<byte> pool, System.ArraySegment<byte> target, PixelFormat2 format, PixelConverter converter, BlockLayout layout)
    {
        if (pool == null)
        {
            pool = System.Buffers.ArrayPool<byte>.Shared;
        }
        // The reader rents through a SharedBufferPool that wraps target.Array, so its first
        // fitting rent gets the target array itself. If the pixels arrive there, nothing is
        // copied; otherwise they are copied to the start of target.Array.
        image.ReadPixels(delegate (ArraySegment<byte> source)
        {
            if ((source.Array != target.Array))
            {
                Buffer.BlockCopy(source.Array, source.Offset, target.Array, 0, source.Count);
            }
        }, format, converter, layout, new BlockWriter.SharedBufferPool(target.Array, pool));
    }
    /// <summary>
    /// SVG, EMF and WMF get a default size and NaN resolution. Every other format is passed to
    /// RenderChain.AlternateChain.gza, which sets resolution.
    /// </summary>
    public static DoubleSize ReadImageFromStream(this System.IO.Stream stream, out double resolution)
    {
        ImageFormat2 format;
        string formatName;
        format = ImageReader.DetectFormat(stream, out formatName);
        switch (format)
        {
            case ImageFormat2.Svg:
                resolution = double.NaN;
                return default(DoubleSize);
            case ImageFormat2.Emf:
                resolution = double.NaN;
                return default(DoubleSize);
            case ImageFormat2.Wmf:
                resolution = double.NaN;
                return default(DoubleSize);
            default:
                return RenderChain.AlternateChain.gza(stream, out resolution);
        }
    }
    public static bool TryGetRasterStream(this System.IO.Stream stream,
    ref System.IO.Stream rasterStream, out bool isVector)
    {
        SourceNode node;
        string formatName;
        // Maps the detected format to a SourceNode and defers to the overload below.
        ValueChecks.TryGetNativeFormat(ImageReader.DetectFormat(stream, out formatName), out node);
        return stream.TryGetRasterStream(ref rasterStream, node, out isVector);
    }
    public static bool TryGetRasterStream(
        this System.IO.Stream stream,
    [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] ref System.IO.Stream rasterStream,
    SourceNode node, out bool isVector)
    {
        // isVector starts true, so the EMF, WMF and SVG returns report vector input; rasterStream
        // is left unchanged on those paths.
        isVector = true;
        switch (node)
        {
            case SourceNode.Emf:
                {
                    return false;
                }
            case SourceNode.Wmf:
                {
                    return false;
                }
            default:
                {
                    if ((node == SourceNode.Svg))
                    {
                        return false;
                    }
                }
                break;
        }
        // Every other node counts as raster, and the stream itself is handed back.
        isVector = false;
        rasterStream = stream;
        return true;
    }
    /// <summary>
    /// Maps an orientation to (degrees, flipX, flipY). Flipping both axes without rotation becomes
    /// 180 degrees, and 90 degrees with both flips becomes 270. Values not listed give (0, false,
    /// false).
    /// </summary>
    public static System.ValueTuple<int, bool, bool> ToRotationTuple(this Orientation orientation)
    {
        switch (orientation)
        {
            case Orientation.RotateNoneFlipNone:
                return new ValueTuple<int, bool, bool>(0, false, false);

            case Orientation.RotateNoneFlipX:
                return new ValueTuple<int, bool, bool>(0, true, false);

            case Orientation.RotateNoneFlipXY:
                return new ValueTuple<int, bool, bool>(180, false, false);

            case Orientation.RotateNoneFlipY:
                return new ValueTuple<int, bool, bool>(0, false, true);

            case Orientation.Rotate90FlipX:
                return new ValueTuple<int, bool, bool>(90, true, false);

            case Orientation.Rotate90FlipNone:
                return new ValueTuple<int, bool, bool>(90, false, false);

            case Orientation.Rotate90FlipY:
                return new ValueTuple<int, bool, bool>(90, false, true);

            case Orientation.Rotate90FlipXY:
                return new ValueTuple<int, bool, bool>(270, false, false);

            default:
                return default(ValueTuple<int, bool, bool>);
        }
    }
    /// <summary>
    /// Same as ToRotationTuple, except that Rotate90FlipX and Rotate90FlipY have their flip flags
    /// exchanged.
    /// </summary>
    public static ValueTuple<int, bool, bool> ToRotationTupleSwapped(
        this Orientation orientation)
    {
        switch (orientation)
        {
            case Orientation.RotateNoneFlipNone:
                return new ValueTuple<int, bool, bool>(0, false, false);

            case Orientation.RotateNoneFlipX:
                return new ValueTuple<int, bool, bool>(0, true, false);

            case Orientation.RotateNoneFlipXY:
                return new ValueTuple<int, bool, bool>(180, false, false);

            case Orientation.RotateNoneFlipY:
                return new ValueTuple<int, bool, bool>(0, false, true);

            case Orientation.Rotate90FlipX:
                return new ValueTuple<int, bool, bool>(90, false, true);

            case Orientation.Rotate90FlipNone:
                return new ValueTuple<int, bool, bool>(90, false, false);

            case Orientation.Rotate90FlipY:
                return new ValueTuple<int, bool, bool>(90, true, false);

            case Orientation.Rotate90FlipXY:
                return new ValueTuple<int, bool, bool>(270, false, false);

            default:
                return default(ValueTuple<int, bool, bool>);
        }
    }

    /// <summary>
    /// Hands out one given array on the first Rent it can satisfy and forwards every other rent to
    /// an inner pool.
    /// </summary>
    private sealed class SharedBufferPool : System.Buffers.ArrayPool<byte>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly byte[] sharedArray;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Buffers.ArrayPool<byte> innerPool;

        /// <summary>
        /// Set on the first hand-out and never reset, so an instance gives out the shared array at
        /// most once.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool sharedRented;

        internal SharedBufferPool(byte[] array, System.Buffers.ArrayPool<byte> pool)
        {
            sharedArray = array;
            innerPool = pool;
        }

        public override byte[] Rent(int minimumLength)
        {
            if (!sharedRented && sharedArray.Length >= minimumLength)
            {
                sharedRented = true;
                return sharedArray;
            }
            return innerPool.Rent(minimumLength);
        }

        /// <summary>
        /// Returning the shared array does nothing, because it was never rented from innerPool.
        /// </summary>
        public override void Return(byte[] array, bool clearArray = false)
        {
            if (array != sharedArray)
            {
                innerPool.Return(array, clearArray);
            }
        }
    }
}
internal static class FontCatalog
{
    /// <summary>
    /// Calls acgm on the key held by source, reached by reference, and returns that key.
    /// </summary>
    internal static FontKey GetSnapshot(this FontSource2 source)
    {
        ref var key = ref source.__ncc5a3537282d38e3f0c8cf8f();
        key.acgm();
        return key;
    }

    /// <summary>
    /// On first use it looks the key up, records on source whether the lookup found nothing, and
    /// substitutes the static fallback face in that case. It then stores the result and returns it.
    /// Throws InvalidOperationException, with the key's acgc() text in the message, if the stored
    /// face still reads back as null.
    /// </summary>
    public static FontFace GetOrCreateRoot(this FontSource2 source)
    {
        FontFace face = source.__n4c286b607db06100e92b5552();
        if (face == null)
        {
            face = FontManager.FindFontFace(source.GetSnapshot());
            bool missing;
            source.__n203cc88022f8784a9a367b97(missing = face == null);
            if (missing)
            {
                face = FontManager.GetFallbackFontSetStatic();
            }
            source.__n3589a6930adc216736e47bd9(face);
            if (source.__n4c286b607db06100e92b5552() == null)
            {
                throw new System.InvalidOperationException(StringResources.GetString(1104350744)
                    + source.__ncc5a3537282d38e3f0c8cf8f().acgc() + StringResources.GetString(1104350780));
            }
        }
        return face;
    }

    /// <summary>
    /// When the key's acgh() is true, the stored face is returned without resolving. When acgk(),
    /// which CombineFontNames uses as the entry count, isn't 1, the result is null. Otherwise the
    /// face is resolved, but null is still returned if __n994e5a39efd56fdad0e531e7 reports true.
    /// </summary>
    internal static FontFace GetResolvedOrNull(this FontSource2 source)
    {
        if (source.__n43f117c696a9e6aab9b6e4cf())
        {
            return (FontFace)((object)source);
        }
        ref var key = ref source.__ncc5a3537282d38e3f0c8cf8f();
        if (key.acgh())
        {
            return source.__n4c286b607db06100e92b5552();
        }
        if (key.acgk() != 1)
        {
            return null;
        }
        var face = source.GetOrCreateRoot();
        if (source.__n994e5a39efd56fdad0e531e7())
        {
            return null;
        }
        return face;
    }

    /// <summary>
    /// Null never matches and the same reference always does. When the key's acgh() is true, only
    /// identity counts, so distinct objects compare false; otherwise the keys are compared with
    /// acgn.
    /// </summary>
    public static bool IsSameAs(this FontSource2 source, FontSource2 other)
    {
        if (other == null)
        {
            return false;
        }
        if ((object)source == (object)other)
        {
            return true;
        }

        ref var key = ref source.__ncc5a3537282d38e3f0c8cf8f();
        ref var otherKey = ref other.__ncc5a3537282d38e3f0c8cf8f();
        if (key.acgh())
        {
            return (object)source == (object)other;
        }
        return
            key.acgn(ref otherKey);
    }

    /// <summary>
    /// Matches IsSameAs: the identity hash when acgh() is true, where equality is by reference, and
    /// the key's hash otherwise.
    /// </summary>
    public static int GetStableHashCode(this FontSource2 source)
    {
        ref var key = ref source.__ncc5a3537282d38e3f0c8cf8f();
        if (key.acgh())
        {
            return RuntimeHelpers.GetHashCode(source);
        }
        return key.GetHashCode();
    }

    public static string GetStringValue(this FontSource2 source)
    {
        ref var key = ref source.__ncc5a3537282d38e3f0c8cf8f();
        if (!key.acgh())
        {
            return key.acgc();
        }
        return string.Empty;
    }

    /// <summary>
    /// Tries the face itself first, then a resolved face. If neither is available, builds a family
    /// from the combined names of all entries, using acgb of the combined key as the URI.
    /// </summary>
    public static System.Windows.Media.FontFamily GetFontFamily(
        this FontSource2 source)
    {
        if (source.__n43f117c696a9e6aab9b6e4cf())
        {
            return ((FontFace)((object)source)).GetResolvedFamily();
        }
        FontFace face = FontCatalog.GetResolvedOrNull(source);
        if (face != null)
        {
            return face.GetResolvedFamily();
        }
        FontKey combined = FontCatalog.CombineFontNames(source, FaceProperties.abqd, false);
        return FontFamilyFactory.CreateFontFamily(combined.acgb(), combined.acgc());
    }
    /// <summary>
    /// Joins the resolved names with commas, keeping only those whose URI equals the first resolved
    /// entry's. Example: "A" and "B" give "A,B".
    /// </summary>
    internal static FontKey CombineFontNames(this FontSource2 source, FaceProperties properties, bool useFaceIndex)
    {
        FontKey key = FontCatalog.GetSnapshot(source);
        Uri baseUri = null;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0, count = key.acgk(); i < count; i++)
        {
            // Entries that FontManager.zbi does not resolve for properties are skipped.
            FontSource fontSource = FontManager.zbi(key[i], properties);
            if (fontSource != null)
            {
                FontFace font = fontSource.GetFamily();
                // useFaceIndex selects the entry's face index instead of the family index when
                // reading the name.
                FontKey name = font.GetFontKeyAt(useFaceIndex ?
                    fontSource.GetFaceIndex() : font.FamilyIndex);
                // Names whose acgh() is true are skipped.
                if (!name.acgh())
                {
                    if (sb.Length == 0)
                    {
                        baseUri = name.acgb();
                        sb.Append(name.acgc()).Append(',');
                    }
                    else if (name.acgb() == baseUri)
                    {
                        sb.Append(name.acgc()).Append(',');
                    }
                }
            }
        }
        // If no name was kept, the result is FontKey.acfw.
        if (sb.Length <= 0)
        {
            return FontKey.acfw;
        }
        // Drops the trailing comma.
        return FontKey.acgd(baseUri, sb.ToString(0, sb.Length - 1));
    }
}
