/*
 * Groups path shapes and computes the box that encloses all of them once, in the constructor.
 * TransformBy maps each shape through a matrix and builds a new collection, and that new
 * collection computes its own bounds from the transformed shapes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ShapeCollection : ITransformableSequence, IEnumerable<IPathShape>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IList<IPathShape> childDrawings;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FillStyle bounds;

    public ShapeCollection(IList<IPathShape> childDrawings)
    {
        // The list is stored as given, not copied, so later changes to it show up in enumeration
        // but not in the cached bounds.
        this.childDrawings = childDrawings ?? throw new System.ArgumentNullException(StringTable.GetString(-1060720910));

        // An empty list gets a zero-sized box at the origin.
        if (this.childDrawings.Count == 0)
        {
            this.bounds = new FillStyle(0, 0, 0, 0);
            return;
        }

        float left, top;
        // The extreme seeds make the first child's edges replace them.
        left = top = float.MaxValue;

        float right, bottom;
        right = bottom = float.MinValue;

        foreach (var childDrawing in this.childDrawings)
        {
            var childBounds = childDrawing.Bounds();

            left = System.Math.Min(childBounds.Left(), left);
            top = System.Math.Min(childBounds.Top(), top);

            right = System.Math.Max(childBounds.Right(), right);
            bottom = System.Math.Max(childBounds.Bottom(), bottom);
        }

        // The box is stored as origin plus size. Example: children spanning (0, 0)-(10, 5) and (4,
        // -2)-(20, 3) give left 0, top -2, width 20 and height 7.
        this.bounds = new FillStyle(left, top, right - left, bottom - top);
    }

    public FillStyle Bounds()
    {
        return this.bounds;
    }

    public IEnumerator<IPathShape> GetEnumerator()
    {
        return childDrawings.GetEnumerator();
    }

    public ITransformableSequence TransformBy(System.Numerics.Matrix3x2 matrix)
    {
        // The new array has one slot per child, so each child is transformed exactly once.
        var drawings = new IPathShape[this.childDrawings.Count];

        for (var i = 0; i < this.childDrawings.Count && i < drawings.Length; i++)
            drawings[i] = this.childDrawings[i].Transform(matrix);

        return new ShapeCollection(drawings);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return childDrawings.GetEnumerator();
    }
}
