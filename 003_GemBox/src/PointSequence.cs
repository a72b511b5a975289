/*
 * XYZ color space backed by an array of points. Two sequences are equal when the base comparison
 * holds and both hold the same points in the same order.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Numerics;

internal sealed class PointSequence : ColorSpaceBase, IEquatable<PointSequence> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector3[] points;
    public PointSequence(Vector3[] points)
        : this(points, ColorProfileKind.Unknown) {
    }
    public PointSequence(Vector3[] points, ColorProfileKind kind)
        : base(ArrayKind.Xyz, kind) {
        // A null array throws; the array is kept by reference, and GetPoints returns that same
        // array, so outside changes affect later equality checks.
        this.points = points ?? throw new ArgumentNullException(StringTable.GetLabel(-535575540));
    }
    public Vector3[] GetPoints() {
        return points;
    }
    public override bool Equals(ColorSpaceBase other) {
        return base.Equals(other) && other is PointSequence sequence && GetPoints().AsSpan().SequenceEqual(sequence.GetPoints());
    }
    public bool Equals(PointSequence other) {
        return Equals((ColorSpaceBase)other);
    }
}
