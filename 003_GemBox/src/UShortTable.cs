/// <summary>
/// Width table indexed by position, where any index past the end reuses the last stored entry.
/// </summary>
internal sealed class UShortTable : AdvanceWidths
{
    internal readonly ushort[] table;

    public UShortTable(ushort[] table)
    {
        this.table = table;
    }

    [System.Runtime.CompilerServices.IndexerName("Width")]
    public int this[int index]
    {
        get
        {
            // With a table of {500, 600}, index 5 returns 600. An empty table or a negative index
            // throws IndexOutOfRangeException.
            if (index >= table.Length)
                return (table[table.Length - 1]);

            return (table[index]);
        }
    }
}
