/// <summary>
/// Wraps a mutable pixel grid as a filtered pixel source. Width and height come straight from the
/// wrapped grid, and GetPixel fetches each pixel from it and passes it with its row y to the
/// subclass's ApplyPixel before returning it. Subclasses supply index mapping, range checks and
/// cell substitution, and Create returns a FilterImpl for a grid and filter set.
/// </summary>
internal abstract class FilterBase2 : IFilterSource, ILookupTable, IPixelGrid, IEquatableStructure
{
    /// <summary>
    /// Three rows of four entries each, and the first row's last entry is null. GetLookupTable
    /// hands out this same shared array, so changes made by a caller affect every user.
    /// </summary>
    private static readonly string[][] lookupTable = new string[][]
    {
        new string[] { ResourceStrings.GetString(-1865206164), ResourceStrings.GetString(-1865206445), ResourceStrings.GetString(-1865206370), null },
        new string[] { ResourceStrings.GetString(-1865205791), ResourceStrings.GetString(-1865209068), ResourceStrings.GetString(-1865208997), ResourceStrings.GetString(-1865209253) },
        new string[] { ResourceStrings.GetString(-1865205900), ResourceStrings.GetString(-1865209269), ResourceStrings.GetString(-1865209098), ResourceStrings.GetString(-1865220836) }
    };

    protected internal IMutablePixelGrid inner;

    public abstract int ComputeIndex(int x, int y);
    public abstract bool IsInRange(int x, int y);
    protected internal abstract void ApplyPixel(SubdivisionNode pixel, int y);
    public abstract int MapIndex(int index);
    public abstract GridCell Alternate(int index, GridCell cell);
    public abstract GridCell Substitute(int index, GridCell cell);
    public abstract bool IsInside(int x, int y);

    public FilterBase2(IMutablePixelGrid grid) : base(grid)
    {
        inner = grid;
    }

    public virtual int GetWidth()
    {
        return inner.GetWidth();
    }

    public virtual int GetHeight()
    {
        return inner.GetHeight();
    }

    public static string[][] GetLookupTable()
    {
        return lookupTable;
    }

    public virtual SubdivisionNode GetPixel(int x, int y)
    {
        SubdivisionNode pixel = inner.GetPixel(x, y);
        ApplyPixel(pixel, y);
        return pixel;
    }

    public static FilterBase2 Create(IMutablePixelGrid grid, StreamFilterSet filters)
    {
        return new FilterImpl(grid, filters);
    }
}
