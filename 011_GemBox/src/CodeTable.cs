/// <summary>
/// Builds prefix-code lookup tables, indexed by symbol, from specifications that give a count of
/// codes per bit length (uhj) and the symbols in order (uhk). The static constructor builds one
/// table for each specification in arc.uhi when the type is first used, and keeps them in the
/// shared Tables array.
/// </summary>
internal readonly struct CodeTable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CodeTable[] Tables;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int[] entries;

    static CodeTable() {
        // The array has four slots, so arc.uhi must hold at most four specifications; any slot
        // beyond its count stays a default table whose entries are null.
        Tables = new CodeTable[4];
        for (int i = 0; i < arc.uhi.Length; i++) {
            Tables[i] = new CodeTable(arc.uhi[i]);
        }
    }

    public CodeTable(arc specification) {
        int code, lengthIndex;

        // Find the largest symbol value in the specification.
        int maxSymbol = 0;
        int symbolIndex, count;
        foreach (byte symbol in specification.uhk) {
            if (symbol > maxSymbol) {
                maxSymbol = symbol;
            }
        }

        // Create an array that will contain all the codes and code lengths, indexed by symbol.
        entries = new int[maxSymbol + 1];

        // Codes are assigned canonically: within one bit length, the symbols taken in order from
        // uhk get consecutive codes. Moving to the next length doubles the running code. Example:
        // uhj = {0, 2, 1} gives no length-1 codes, then 00 and 01 of length 2; the code becomes 2
        // and is doubled to 4, so the length-3 symbol gets 100.
        code = 0;
        {
            symbolIndex = 0;
            {
                for (lengthIndex = 0; lengthIndex < specification.uhj.Length; lengthIndex++) {
                    int bitCount = lengthIndex + 1;
                    for (count = 0; count < specification.uhj[lengthIndex]; count++) {
                        // Each entry packs the bit length into the low bits and the code
                        // left-aligned at the top of the int, because subtraction binds tighter
                        // than the shift; the length-3 code 100 becomes 3 | (4 << 29). A symbol
                        // that is not listed keeps 0.
                        GetEntries()[specification.uhk[symbolIndex]] = bitCount | (code << 32 - bitCount);
                        code++;
                        symbolIndex++;
                    }

                    code <<= 1;
                }
            }
        }
    }

    public int[] GetEntries() {
        return entries;
    }
}
