/*
 * Builds canonical prefix code tables, one for each entry of ggi.bihc, when the type is first
 * used. For each source, bihd[i] counts the symbols whose code is i + 1 bits long and bihe lists
 * those symbols in order. Codes are handed out in that order, and GetCodes returns them indexed by
 * symbol.
 */
using System.Diagnostics;

internal readonly struct CodeTable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly CodeTable[] Tables;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly int[] codes;

    static CodeTable()
    {
        Tables = new CodeTable[4];

        for (int i = 0; i < ggi.bihc.Length; i++)
        {
            Tables[i] = new CodeTable(ggi.bihc[i]);
        }
    }

    public CodeTable(ggi source)
    {
        int max = 0;
        foreach (byte value in source.bihe)
        {
            if (value > max)
            {
                max = value;
            }
        }

        codes = new int[max + 1];

        int code = 0;
        int k = 0;

        for (int i = 0; i < source.bihd.Length; i++)
        {
            int length = (i + 1);
            for (int j = 0; j < source.bihd[i]; j++)
            {
                // The length sits in the low bits and the code is left-aligned in the top bits.
                // For example, length 3 and code 5 give 3 | (5 << 29).
                codes[source.bihe[k]] = length | (code << (32 - length));

                code++;
                k++;
            }

            // Doubling the running code when moving to the next length keeps shorter codes from
            // being prefixes of longer ones.
            code <<= 1;
        }
    }

    public int[] GetCodes()
    {
        return codes;
    }
}
