using System;
using System.Collections.Generic;
using System.Numerics;

/// <summary>
/// A collection of Vector2 graphical primitives.
/// </summary>
internal sealed class PointList2 : List<Vector2> {
    /// <summary>
    /// A list of Vector2 points with the standard List constructors.
    /// </summary>
    public PointList2() { }

    public PointList2(IEnumerable<Vector2> collection) : base(collection) { }

    public PointList2(Int32 capacity) : base(capacity) { }
}
