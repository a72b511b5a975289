/*
 * A List of PointList with the three standard List constructors passed straight through.
 */
using System.Collections.Generic;

internal sealed class PolylineList : List<PointList>
{
    public PolylineList()
    {
    }

    public PolylineList(IEnumerable<PointList> collection)
        : base(collection)
    {
    }

    public PolylineList(int capacity)
        : base(capacity)
    {
    }
}
