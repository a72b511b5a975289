/*
 * List of shape geometries that joins into one string, formatting each item with the given radix
 * and adding a separator after each, so the result ends with one.
 */
using System.Collections.Generic;
using System.Text;

internal sealed class OutlineGeometry : List<ShapeGeometry>
{
    private OutlineGeometry()
    {
    }
    public OutlineGeometry(int size = 0)
        : base(size)
    {
    }
    public OutlineGeometry(IEnumerable<ShapeGeometry> collection)
        : base(collection)
    {
    }
    public string JoinFormatted(int radix)
    {
        var builder = new StringBuilder();
        foreach (var x in this)
        {
            builder.Append(x.Format(radix));
            builder.Append(ResourceStrings.GetString(-1865241361));
        }
        return (builder.ToString());
    }
}
