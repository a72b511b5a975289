/// <summary>
/// Builds canonical Huffman lookup tables, indexed by symbol. Codes rise by one within a bit
/// length, and the running code doubles on moving to the next length. Each entry holds the bit
/// length in its low bits and the code, left-aligned, in its top bits. Example: for a spec with no
/// 1-bit codes, the first 2-bit symbol gets 2 | 0 &lt;&lt; 30 = 2 and the next gets 2 | 1 &lt;&lt;
/// 30. Symbols absent from the spec keep a zero entry.
/// </summary>
internal readonly struct HuffmanTable {
    public static readonly HuffmanTable[] Tables;
    private readonly int[] lookupTable;
    static HuffmanTable() {
        Tables = new HuffmanTable[4];
        for (int i = 0; i < HuffmanSpec.Specs.Length; i++) {
            Tables[i] = new HuffmanTable(HuffmanSpec.Specs[i]);
        }
    }
    public HuffmanTable(HuffmanSpec spec) {
        int code, length;
        int maxSymbol = 0;
        int symbolIndex, count;
        foreach (byte symbol in spec.Symbols) {
            if (symbol > maxSymbol) {
                maxSymbol = symbol;
            }
        }
        lookupTable = new int[maxSymbol + 1];
        code = 0;
        symbolIndex = 0;
        for (length = 0; length < spec.Counts.Length; length++) {
            int bitLength = length + 1;
            for (count = 0; count < spec.Counts[length]; count++) {
                GetLookupTable()[spec.Symbols[symbolIndex]] = bitLength | code << 32 - bitLength;
                code++;
                symbolIndex++;
            }
            code <<= 1;
        }
    }
    public int[] GetLookupTable() {
        return lookupTable;
    }
}
