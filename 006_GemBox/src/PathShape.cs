/*
 * A mutable outline shape made of contour points, a ushort index list, a byte payload, a closed
 * flag and bounds. The static helpers take the shape by ref or by value and work on its point list
 * in place. Copies of the struct share the same list and index references, so a change through one
 * copy shows in the others. ClonePath is the way to get independent lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Security.Principal;

internal struct PathShape
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IList<ContourPoint> points;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IReadOnlyList<ushort> indices;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ReadOnlyMemory<byte> payload;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isClosed;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BoundingBox5 bounds;

    internal PathShape(IList<ContourPoint> points, IReadOnlyList<ushort> indices, BoundingBox5 bounds, ReadOnlyMemory<byte> payload, bool isClosed)

    {
        this.SetPoints(points);
        this.SetIndices(indices);
        this.SetBounds(bounds);
        this.Payload = payload;
        this.SetIsClosed(isClosed);
    }

    public readonly IList<ContourPoint> GetPoints() => this.points;

    public void SetPoints(IList<ContourPoint> value) => this.points = value;

    public readonly IReadOnlyList<ushort> GetIndices() => this.indices;

    public void SetIndices(IReadOnlyList<ushort> value) => this.indices = value;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ReadOnlyMemory<byte> Payload
    {
        readonly get => this.payload;
        set => this.payload = value;
    }

    public readonly bool GetIsClosed() => this.isClosed;

    public void SetIsClosed(bool value) => this.isClosed = value;

    public readonly BoundingBox5 GetBounds() => this.bounds;

    public void SetBounds(BoundingBox5 value) => this.bounds = value;

    /// <summary>
    /// The empty shape has zero points and indices, an empty payload and an open path, but keeps
    /// the given bounds.
    /// </summary>
    public static PathShape CreateEmpty(BoundingBox5 bounds) =>
        new(
            Array.Empty<ContourPoint>(),
            Array.Empty<ushort>(), bounds, Array.Empty<byte>(),
            false);

    /// <summary>
    /// The identity matrix returns early and leaves both points and bounds untouched. Otherwise
    /// every point is rewritten in the shared list, and the bounds are recomputed from the old
    /// bounds and the matrix.
    /// </summary>
    public static void TransformInPlace(ref PathShape shape, in Matrix3x2 matrix)
    {
        if (matrix.IsIdentity)

        {
            return;
        }

        var shapePoints = shape.GetPoints();
        int i;
        for (i = 0; i < shapePoints.Count; i++)

        {
            var point = shapePoints[i];
            point.zuw = Vector2.Transform(point.zuw, matrix);
            // ContourPoint is written back after modification so the list holds the transformed
            // point.
            shapePoints[i] = point;
        }

        shape.SetBounds(BoundingBox5.bqle(shape.GetBounds(), matrix));
    }

    /// <summary>
    /// The point list is copied into a buffer with four extra slots. The corners go into the last
    /// four slots, the renderer processes the whole buffer, and only the first Count entries are
    /// copied back, so the corners are dropped. For example, 10 points give a 14-slot buffer with
    /// corners at slots 10 to 13. CornerMode.None does nothing.
    /// </summary>
    public static void ApplyWithCorners(CornerMode mode,
        ref PathShape shape,
        PathRenderer2 renderer,
        Vector2 corner1,
        Vector2 corner2,
        Vector2 corner3,
        Vector2 corner4)
    {
        if (mode == CornerMode.None)

        {
            return;
        }

        var buffer = new ContourPoint[shape.GetPoints().Count + 4];
        buffer[buffer.Length - 4].zuw = corner1;
        buffer[buffer.Length - 3].zuw = corner2;
        buffer[buffer.Length - 2].zuw = corner3;
        buffer[buffer.Length - 1].zuw = corner4;
        for (var i = 0; i < shape.GetPoints().Count; i++)

        {
            buffer[i] = shape.GetPoints()[i];
        }

        renderer.bbje(buffer, shape.GetIndices(), shape.Payload, shape.GetIsClosed());
        for (var j = 0; j < shape.GetPoints().Count; j++)

        {
            shape.GetPoints()[j] = buffer[j];
        }
    }

    /// <summary>
    /// Points and indices go into new lists. The bounds, the closed flag and the payload memory are
    /// reused as they are.
    /// </summary>
    public static PathShape ClonePath(PathShape source)
    {
        List<ContourPoint> pointCopy = [.. source.GetPoints()];
        List<ushort> indexCopy = [.. source.GetIndices()];
        return new PathShape(pointCopy, indexCopy, source.GetBounds(), source.Payload, source.GetIsClosed());
    }

    /// <summary>
    /// A null point list gives a null comparison result, which counts as false.
    /// </summary>
    public bool HasPoints() => this.GetPoints()?.Count > 0;
}
