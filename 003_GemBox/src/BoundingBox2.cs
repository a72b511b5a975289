/*
 * Axis-aligned 2D rectangle held as min and max corners in floats, with size, center, containment,
 * overlap and corner queries. Width and height are derived from the corners, so the setters move
 * only the max edge. The fields are public and mutable, and only the four-value constructor runs
 * the Guard.rqe calls.
 */
using System.Diagnostics;
using System.Numerics;

internal struct BoundingBox2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public float minX;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public float minY;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public float maxX;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public float maxY;

    public BoundingBox2(float minX, float minY, float maxX, float maxY)
    {
        Guard.rqe(maxX, minX, StringTable.GetLabel(-535606900));
        Guard.rqe(maxY, minY, StringTable.GetLabel(-535606900));
        this.minX = minX;
        this.minY = minY;
        this.maxX = maxX;
        this.maxY = maxY;
    }

    public BoundingBox2(BoundingBox2 other)
    {
        minX = other.minX;
        minY = other.minY;
        maxX = other.maxX;
        maxY = other.maxY;
    }

    /// <summary>
    /// With false the box is inverted, with min at float.MaxValue and max at float.MinValue, so
    /// IsEmpty returns true and GetWidth overflows to negative infinity.
    /// </summary>
    public BoundingBox2(bool zeroed) {
        if (zeroed) {
            minX = 0f;
            minY = 0f;
            maxX = 0f;
            maxY = 0f;
            return;
        }
        minX = float.MaxValue;
        minY = float.MaxValue;
        maxX = float.MinValue;
        maxY = float.MinValue;
    }

    public readonly float GetWidth()
    {
        return maxX - minX;
    }

    public void SetWidth(float value)
    {
        maxX = minX + value;
    }

    public readonly float GetHeight()
    {
        return maxY - minY;
    }

    public void SetHeight(float value)
    {
        maxY = minY + value;
    }

    /// <summary>
    /// Zero width or height counts as empty, so a zeroed box is empty too.
    /// </summary>
    public readonly bool IsEmpty()
    {
        return maxY <= minY || maxX <= minX;
    }

    public readonly Vector2 GetCenter()
    {
        return new Vector2(minX + maxX, minY + maxY) * 0.5f;
    }

    /// <summary>
    /// Uses strict comparisons, so a point on an edge is not inside; Contains(BoundingBox2) is
    /// inclusive, so a box contains itself.
    /// </summary>
    public readonly bool Contains(Vector2 point)
    {
        return point.X > minX && point.X < maxX && point.Y > minY && point.Y < maxY;
    }

    public readonly bool Contains(BoundingBox2 other)
    {
        return other.minX >= minX && other.maxX <= maxX && other.minY >= minY && other.maxY <= maxY;
    }

    /// <summary>
    /// Compares the overlap interval on each axis: on x, boxes [0,2] and [2,4] give Max 2 and Min
    /// 2, so boxes that only touch do not intersect.
    /// </summary>
    public readonly bool Intersects(BoundingBox2 other)
    {
        return System.Math.Max(minX, other.minX) < System.Math.Min(maxX, other.maxX) && System.Math.Max(minY, other.minY) < System.Math.Min(maxY, other.maxY);
    }

    public readonly Vector2Collection GetCorners()
    {
        return new Vector2Collection(4)
        {
            new Vector2(minX, minY),
            new Vector2(maxX, minY),
            new Vector2(maxX, maxY),
            new Vector2(minX, maxY)
        };
    }
}
