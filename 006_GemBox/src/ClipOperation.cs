/// <summary>
/// Caches the bounds of a geometry drawn through a PathBuilder and recomputes them lazily after the
/// transform mode changes. When the transform is applied, it is folded into the bounds and
/// GetMatrix returns identity. Otherwise GetMatrix returns the transform for the caller to apply.
/// </summary>
internal struct ClipOperation
    : IBounded
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PathBuilder shapeInfo;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Pen2 geometry;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Bounds flatteningTolerance;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool applyTransform;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Bounds bounds;
    public ClipOperation(PathBuilder shapeInfo, in Pen2 geom, Bounds flatteningTolerance) {
        this.shapeInfo = shapeInfo;
        geometry = geom;
        this.flatteningTolerance = flatteningTolerance;
        applyTransform = true;
        bounds = Bounds.Empty;
    }
    public ClipOperation(PathBuilder shapeInfo, in Pen2 geometry)
        : this(shapeInfo, in geometry, Bounds.Empty) { }

    public void SetPathDependent(bool isPathDependent)
    {
        // The transform should be applied when the geometry is not path dependent or the transform
        // is identity. A mismatch toggles the mode and empties the cached bounds.
        if (applyTransform != (!isPathDependent || shapeInfo.GetTransform().IsIdentity)) {
            applyTransform = !applyTransform;
            bounds = Bounds.Empty;
        }
    }

    public Bounds GetBounds() {
        // Empty marks the bounds as not yet computed.
        if (bounds.IsEmpty()) {
            bounds = shapeInfo.ComputeBounds(in geometry, applyTransform, flatteningTolerance, 0.25);
        }
        return bounds;
    }

    public System.Numerics.Matrix3x2 GetMatrix() {
        if (!applyTransform) {
            return shapeInfo.GetTransform();
        }
        return System.Numerics.Matrix3x2.Identity;
    }
}
