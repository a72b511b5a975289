/// <summary>
/// Plain mutable record of nine integer settings plus jagged entry tables and an index array, all
/// public and filled in together by the constructor.
/// </summary>
sealed class LookupTable
{
    public int Offset;
    public int Extent;
    public int Span;
    public int Padding;

    public int Rows;
    public int Columns;
    public int Planes;
    public int Levels;
    public int Kind;

    public TableEntry[][][] Tables;
    public int[] Indices;

    public LookupTable(int kind, int rows, int columns, int planes, int levels, int offset, int extent, int span, int padding)
    {
        this.Kind = kind;
        this.Rows = rows;
        this.Columns = columns;
        this.Planes = planes;
        this.Levels = levels;
        this.Offset = offset;
        this.Extent = extent;
        this.Span = span;
        this.Padding = padding;
        // Kind 0 gets a single slot in Tables and Indices, and any other kind gets four. Only the
        // outer arrays are created here, so each Tables slot starts out null.
        if (kind == 0)
        {
            this.Tables = new TableEntry[1][][];
            this.Indices = new int[1];
        }
        else
        {
            this.Tables = new TableEntry[4][][];
            this.Indices = new int[4];
        }
    }

    public override string ToString()
    {
        // Kind, Tables and Indices are left out. The eight size and position fields are joined
        // between resource-defined labels.
        return StringResources.GetString(1104290041) + Rows.ToString() + StringResources.GetString(1104290018) + Columns.ToString() + StringResources.GetString(1104289814) + Planes.ToString() + StringResources.GetString(1104289816) + Levels.ToString() + StringResources.GetString(1104296347) + Offset.ToString() + StringResources.GetString(1104296329) + Extent.ToString() + StringResources.GetString(1104296383) + Span.ToString() + StringResources.GetString(1104296355) + Padding.ToString();
    }
}
