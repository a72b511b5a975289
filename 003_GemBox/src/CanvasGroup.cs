/*
 * Groups several canvases into one. The bounds are the union of the children's bounds, and every
 * child segment is copied once, at construction, into a flat PathSegment list. The summed length
 * of that list lets a distance along the whole group be mapped to a point. Emitting forwards to
 * each child in order. Transforming and opening also work child by child, but they build a new
 * group from the results and leave this one unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

internal sealed class CanvasGroup : Canvas, IPathSampler, ISegmentList
{
    private readonly Canvas[] children;
    private readonly List<PathSegment> segments;
    private readonly float totalLength;
    private readonly ContourState contourState;
    private readonly FloatRect bounds;
    private FillMode3 brush;
    private float scale;

    /// <summary>
    /// Wraps each point array in its own polyline segment canvas, giving a group of exactly two
    /// children with m1 first.
    /// </summary>
    public CanvasGroup(Point2F[] m1, Point2F[] m0)
        : this
        (
            new Canvas[]
            {
                new SegmentCanvas(new ISegmentSource[] { new PolylineSource(m1) }),
                new SegmentCanvas(new ISegmentSource[] { new PolylineSource(m0) })
            }
        )
    {
    }

    /// <summary>
    /// A null sequence reaches the main constructor as null and is rejected by the guard there.
    /// </summary>
    public CanvasGroup(IEnumerable<Canvas> gwfDrawables)
        : this(gwfDrawables?.ToArray())
    {
    }

    public CanvasGroup(params Canvas[] gwfDrawables)
    {
        // Set before the loop because each PathSegment is built with Scale(); if it were assigned
        // after the loop, the segments would be built with 0.
        scale = 1f;
        Guard.NotNull(gwfDrawables, StringTable.GetLabel(-535608073));
        children = gwfDrawables;
        segments = new List<PathSegment>(children.Length);
        if (gwfDrawables.Length != 0)
        {
            // Running min and max of left, right, top and bottom over all children. For example,
            // children spanning x 0..10, y 0..5 and x 5..15, y -2..2 give bounds at (0, -2) with
            // width 15 and height 7.
            float num = float.MaxValue, num2 = float.MinValue, num3 = float.MaxValue, num4 = float.MinValue;
            float num5 = 0f;
            Canvas[] array = children;
            foreach (Canvas gwfDrawable in array)
            {
                FloatRect object_bounds = gwfDrawable.GetBounds();
                if (object_bounds.GetLeft() < num)
                    num = object_bounds.GetLeft();
                if (object_bounds.GetRight() > num2)
                    num2 = object_bounds.GetRight();
                if (object_bounds.GetTop() < num3)
                    num3 = object_bounds.GetTop();
                if (object_bounds.GetBottom() > num4)
                    num4 = object_bounds.GetBottom();
                IToggleable[] array2 = gwfDrawable.GetSegments().ToArray();
                foreach (IToggleable gwfSegment in array2)
                {
                    PathSegment item = new(gwfSegment.GetPoints().Span, Scale(), gwfSegment.IsActive());
                    num5 += item.GetLength();
                    segments.Add(item);
                }
            }

            totalLength = num5;
            bounds = new FloatRect(num, num3, num2 - num, num4 - num3);
        }
        else
        {
            totalLength = 0f;
            bounds = FloatRect.Empty;
        }

        contourState = ContourState.Mixed;
    }

    public ContourState FillMode()
    {
        return contourState;
    }

    public IEnumerable<Canvas> GetChildren()
    {
        return children;
    }

    public FloatRect GetBounds()
    {
        return bounds;
    }

    public FillMode3 Brush()
    {
        return brush;
    }

    public void SetBrush(FillMode3 a)
    {
        brush = a;
    }

    public float Scale()
    {
        return scale;
    }

    public void SetScale(float value)
    {
        scale = value;
    }

    public Canvas Transform(Matrix3x2 __)
    {
        // The identity matrix returns this same instance. Any other matrix builds a new group,
        // which starts with the default brush and scale 1.
        if (__.IsIdentity)
            return this;
        var array = new Canvas[children.Length];
        int counter = 0;

        foreach (Canvas gwfDrawable in GetChildren())
            array[counter++] = gwfDrawable.Transform(__);

        return new CanvasGroup(array);
    }

    public void Emit(PathGeometry.PathGeometrySink ss)
    {
        Canvas[] array = children;
        foreach (Canvas gwfDrawable in array)
            gwfDrawable.Emit(ss);
    }

    /// <summary>
    /// Flattens the children's segments into a new array on every call, in child order.
    /// </summary>
    public IEnumerable<IToggleable> GetSegments()
    {
        List<IToggleable> list = [];
        foreach (Canvas gwfDrawable in GetChildren())
            list.AddRange(gwfDrawable.GetSegments());
        return list.ToArray();
    }

    public Canvas ToOpened()
    {
        if (FillMode() == ContourState.Closed)
            return this;
        var array = new Canvas[children.Length];
        for (int i = 0; i < children.Length; i++)
            array[i] = children[i].ToOpened();
        return new CanvasGroup(array);
    }

    /// <summary>
    /// Wraps length by the total length, then walks the segments, subtracting each segment's length
    /// until one is long enough. With lengths 3 and 4, a length of 9 becomes 2 and lands in the
    /// first segment, and a length of 5 lands at 2 in the second. If no segment qualifies, as when
    /// there are none, the call throws.
    /// </summary>
    PathPoint IPathSampler.GetPointAtLength(float length)
    {
        length %= totalLength;
        foreach (PathSegment item in segments)
        {
            if (item.GetLength() >= length)
                return item.GetPointAt(length);
            length -= item.GetLength();
        }

        ReportMissingSegment();
        return default;
    }

    /// <summary>
    /// Hands out the internal list itself, not a copy.
    /// </summary>
    IReadOnlyList<PathSegment> ISegmentList.GetPathSegments()
    {
        return segments;
    }

    private static void ReportMissingSegment()
    {
        throw new InvalidOperationException(StringTable.GetLabel(-535608093));
    }
}
