/*
 * A list of Vector2 points that exposes the three standard List constructors.
 */
using System.Collections.Generic;
using System.Numerics;

internal sealed class PointList : List<Vector2>
{
    public PointList()
    {
    }

    public PointList(IEnumerable<Vector2> collection) : base(collection)
    {
    }

    public PointList(int capacity) : base(capacity)
    {
    }
}
