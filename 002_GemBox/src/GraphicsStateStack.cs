/*
 * Keeps a stack of nested transform frames that record rectangles and paths, so the intersection
 * of everything recorded can be computed in the current coordinate space. Save pushes the current
 * frame and starts a fresh one with an identity transform, so each frame's transform is relative
 * to the frame beneath it. Restore drops the frame's own items and pops. Items live in two buffers
 * shared by all frames. Each frame keeps operations that index into those buffers, together with
 * the transform in force when the item was added. Every Restore must follow a matching Save.
 */
using System.Diagnostics;
using System.Numerics;

internal sealed class GraphicsStateStack
{
    /// <summary>
    /// The top frame is kept outside savedFrames; savedFrames[GetCount() - 1] is the frame directly
    /// beneath it.
    /// </summary>
    private StateFrame current = new StateFrame();
    private ListBuffer<StateFrame> savedFrames = new ListBuffer<StateFrame>(0);
    /// <summary>
    /// Items are appended in frame order, so the newest frame's items sit at the end of each
    /// buffer.
    /// </summary>
    private ListBuffer<PreciseRect> rects = new ListBuffer<PreciseRect>(0);
    private ListBuffer<PathGeometry4> paths = new ListBuffer<PathGeometry4>(0);

    public void Save()
    {
        savedFrames.Allocate(out _) = current;
        current = new StateFrame();
    }

    public void Restore()
    {
        // Trimming by the frame's own counts removes only what this frame added, leaving earlier
        // frames' items in place.
        int count = current.rectCount;
        if (count > 0)
            rects.Shrink(count);

        count = current.pathCount;
        if (count > 0)
            paths.Shrink(count);

        current = savedFrames[savedFrames.GetCount() - 1];
        savedFrames.Shrink(1);
    }

    public void Transform(in Matrix3x2 matrix)
    {
        // With System.Numerics row-vector matrices, matrix * transform applies the new matrix
        // before the existing one, so it acts in the frame's local space.
        current.transform = matrix * current.transform;
        // A true isCombinedValid marks combinedTransform for recomputation; GetCurrentMatrix
        // clears the flag once it has recomputed.
        current.isCombinedValid = true;
    }

    public void AddRect(in PreciseRect rect)
    {
        // The frame's transform at this moment is stored with the index, so later Transform calls
        // do not affect this item; rectCount lets Restore remove it.
        rects.Allocate(out int index) = rect;
        AddOperation(OperationKind.Rect, index);
        current.rectCount++;
    }

    public void AddPath(PathGeometry4 path)
    {
        paths.Allocate(out int index) = path;
        AddOperation(OperationKind.Path, index);
        current.pathCount++;
    }

    private void AddOperation(OperationKind kind, int itemIndex)
    {
        current.operations.Allocate(out _) = new RecordedOperation(kind, itemIndex, in current.transform);
    }

    /// <summary>
    /// Walks the frames from the top down, keeping a running inverse that maps each frame's parent
    /// space into the top frame's space. The first item sets the result and each later item
    /// intersects it. With no items at all, the starting rectangle built from infinities is
    /// returned.
    /// </summary>
    public PreciseRect GetBounds()
    {
        PreciseRect bounds = new PreciseRect(double.NegativeInfinity, double.NegativeInfinity, double.PositiveInfinity, double.PositiveInfinity);
        bool isFirst = true;
        Matrix3x2 previous = Matrix3x2.Identity;
        int frameIndex = savedFrames.GetCount();
        ref StateFrame frame = ref current;

        // If any frame's transform is singular, the mapping cannot be built, and PreciseRect.bgot
        // is returned instead.
        if (!Matrix3x2.Invert(frame.transform, out Matrix3x2 inverse))
            return PreciseRect.bgot;

        while (true)
        {
            // Example: top transform T1 over a saved frame T0. The top's items use inv(T1), and
            // T0's items use inv(T0) * inv(T1).
            inverse *= previous;
            for (int i = frame.operations.GetCount() - 1; i >= 0; i--)
                IncludeOperation(ref bounds, ref isFirst, in frame.operations[i], in inverse);

            previous = inverse;
            if (--frameIndex < 0)
                break;

            frame = ref savedFrames[frameIndex];
            if (!Matrix3x2.Invert(frame.transform, out inverse))
                return PreciseRect.bgot;
        }

        return bounds;
    }

    /// <summary>
    /// Returns the product of every frame's transform, from the top frame down to the base, and
    /// caches each frame's result. The walk goes down while frames are marked, stopping at the
    /// nearest cached frame (or at the base), then recomputes upward. Example: the top is marked
    /// and savedFrames[1] is not, so the top becomes transform * savedFrames[1].combinedTransform.
    /// An unmarked top returns its cached value directly.
    /// </summary>
    public Matrix3x2 GetCurrentMatrix()
    {
        int index = savedFrames.GetCount();
        ref StateFrame frame = ref current;
        while (frame.isCombinedValid && --index >= 0)
            frame = ref savedFrames[index];

        if (index < savedFrames.GetCount())
        {
            Matrix3x2 combined = index < 0 ? Matrix3x2.Identity : frame.combinedTransform;
            for (index++; index < savedFrames.GetCount(); index++)
            {
                frame = ref savedFrames[index];
                frame.combinedTransform = combined = frame.transform * combined;
                frame.isCombinedValid = false;
            }

            current.combinedTransform = current.transform * combined;
            current.isCombinedValid = false;
        }

        return current.combinedTransform;
    }

    private void IncludeOperation(ref PreciseRect bounds, ref bool isFirst, in RecordedOperation operation, in Matrix3x2 inverse)
    {
        // Maps from the frame-local space the item was recorded in to the top frame's space.
        Matrix3x2 matrix = operation.matrix * inverse;
        switch (operation.kind)
        {
            case OperationKind.Rect:
            {
                PreciseRect rect = rects[operation.itemIndex];
                MatrixExtensions.ApplyToDoubleBounds(in matrix, ref rect);
                if (isFirst)
                {
                    bounds = rect;
                    isFirst = false;
                    return;
                }

                bounds.IntersectWith(rect);
                return;
            }
            case OperationKind.Path:
                if (isFirst)
                {
                    bounds = paths[operation.itemIndex].afsu(matrix).afsm();
                    isFirst = false;
                    return;
                }

                bounds.IntersectWith(paths[operation.itemIndex].afsu(matrix).afsm());
                return;
        }
    }

    /// <summary>
    /// A recorded item: which buffer it is in, its index there, and the frame transform when it was
    /// added.
    /// </summary>
    private struct RecordedOperation
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly OperationKind kind;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly int itemIndex;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly Matrix3x2 matrix;

        public RecordedOperation(OperationKind kind, int itemIndex, in Matrix3x2 matrix)
        {
            this.kind = kind;
            this.itemIndex = itemIndex;
            this.matrix = matrix;
        }
    }

    private struct StateFrame
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Matrix3x2 transform;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Matrix3x2 combinedTransform;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool isCombinedValid;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ListBuffer<RecordedOperation> operations;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int rectCount;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int pathCount;

        public StateFrame()
        {
            combinedTransform = default(Matrix3x2);
            rectCount = 0;
            pathCount = 0;
            transform = Matrix3x2.Identity;
            isCombinedValid = true;
            operations = new ListBuffer<RecordedOperation>(0);
        }
    }

    private enum OperationKind
    {
        Rect = 0,
        Path = 1,
    }
}
