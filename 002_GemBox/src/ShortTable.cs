/*
 * Abstract table of 16-bit samples, one per entry, with Stride set from the entry size. Create
 * picks ShortTableSingle when the lexer's size is 1 and LinearTable otherwise.
 */
using System.Runtime.CompilerServices;

abstract class ShortTable : TextRunBase
{
    protected internal int Stride;
    protected internal short[] Samples;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected internal ShortTable(int entryCount, int entrySize)
        : base(null, entryCount)
    {
        Samples = new short[entryCount];
        Stride = entrySize;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected internal ShortTable(GlyphIndexTable lexer, int entryCount, int entrySize)
        : base(lexer, entryCount)
    {
        Stride = entrySize;
        Samples = new short[entryCount];
    }

    public override string ToString()
    {
        var sb = new System.Text.StringBuilder("{Component=[");

        sb.Append("EntryCount=" + Stride.ToString());
        sb.Append(", EntrySize=" + Stride.ToString());

        return sb.Append(']').ToString();
    }

    public virtual string DumpValues()
    {
        var sb = new System.Text.StringBuilder("\n -------------------------------------" + NewLine);
        sb.Append(" RowColorTable Dump() : EntrySize = " + Stride.ToString() + NewLine);

        int i = 0;
        // Prints the first Index samples as full rows of ten, then the remainder; with Index 23,
        // rows start at 0 and 10, and the last row, "20 - ", holds three values.
        for (; i < Index / 10; i++)
        {
            sb.Append("  " + (10 * i).ToString() + " - ");

            for (int j = 0; j < 10; j++)
                sb.Append(Samples[10 * i + j] + " ");

            sb.Append(NewLine);
        }
        // When Index is a multiple of ten, this trailing row prints its label with no values.
        sb.Append("  " + (10 * i).ToString() + " - ");

        for (int j = 0; j < Index % 10; j++)
            sb.Append(Samples[10 * i + j].ToString() + " ");

        sb.Append(NewLine + NewLine);

        return sb.ToString();
    }

    public static ShortTable Create(GlyphIndexTable lexer, int entryCount, int entrySize)
    {
        if (lexer.size == 1)
            return new ShortTableSingle(lexer, entryCount, entrySize);
        return new LinearTable(lexer, entryCount, entrySize);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public short GetSample(int row) => Samples[row];
}
