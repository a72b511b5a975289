/*
 * A mutable rectangle on long coordinates that stores its edges as min and max values. Width and
 * height are derived from those edges, and their setters move only the max edge.
 */
using System;
using System.Diagnostics;

internal struct LongRect(long left, long top, long right, long bottom)
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public long minX = left;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public long minY = top;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public long maxX = right;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public long maxY = bottom;
    /// <summary>
    /// true gives all zeros. false gives an inverted rectangle, with min at long.MaxValue and max
    /// at long.MinValue, which IsEmpty reports as empty.
    /// </summary>
    public LongRect(bool isZero) : this(0, 0, 0, 0)
    {
        if (isZero)
            return;

        minX = long.MaxValue;
        minY = long.MaxValue;
        maxX = long.MinValue;
        maxY = long.MinValue;
    }

    public LongRect(LongRect other) : this(other.minX, other.minY, other.maxX, other.maxY) { }

    public readonly long GetWidth() => maxX - minX;
    public void SetWidth(long width) => maxX = minX + width;
    public readonly long GetHeight() => maxY - minY;
    public void SetHeight(long height) => maxY = minY + height;
    /// <summary>
    /// Zero or negative extent on either axis counts as empty: (0,0,5,0) is empty.
    /// </summary>
    public readonly bool IsEmpty() => maxY <= minY || maxX <= minX;
    /// <summary>
    /// Integer division truncates toward zero: x edges 0 and 5 give 2, and -5 and 0 give -2.
    /// </summary>
    public readonly ContourPoint3 GetCenter() => new((minX + maxX) / 2, (minY + maxY) / 2, 0);
    /// <summary>
    /// This check is strict, so a point on an edge is outside. Contains(LongRect) is inclusive, so
    /// a rectangle contains an equal one.
    /// </summary>
    public readonly bool Contains(ContourPoint3 point) => point.cetc > minX && point.cetc < maxX && point.cetd > minY && point.cetd < maxY;
    public readonly bool Contains(LongRect other) => other.minX >= minX && other.maxX <= maxX && other.minY >= minY && other.maxY <= maxY;
    /// <summary>
    /// Touching edges count as intersecting: (0,0,5,5) and (5,0,9,5) intersect.
    /// </summary>
    public readonly bool Intersects(LongRect other) => Math.Max(minX, other.minX) <= Math.Min(maxX, other.maxX) && Math.Max(minY, other.minY) <= Math.Min(maxY, other.maxY);
    /// <summary>
    /// Corners run min/min, max/min, max/max, min/max.
    /// </summary>
    public readonly ElementList2 GetCorners() => new ElementList2(4) { new ContourPoint3(minX, minY, 0), new ContourPoint3(maxX, minY, 0), new ContourPoint3(maxX, maxY, 0), new ContourPoint3(minX, maxY, 0) };
}
