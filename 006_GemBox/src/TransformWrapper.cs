/*
 * Base for renderables that carry a BrushUnits value and a 3x2 matrix; subclasses supply
 * CreateTransformed, which builds a new instance from bounds and a matrix.
 */
using System.Numerics;

internal abstract class TransformWrapper : RenderableBase {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly BrushUnits brushUnits;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly Matrix3x2 transform;

    private protected abstract TransformWrapper CreateTransformed(in Bounds bounds, in Matrix3x2 matrix);

    protected TransformWrapper(BrushUnits brushUnits, in Matrix3x2 transform) {
        this.brushUnits = brushUnits;
        this.transform = transform;
    }

    public BrushUnits GetOwner() {
        return brushUnits;
    }

    /// <summary>
    /// Returns false when the stored BrushUnits is the default, or when both BrushUnits values are
    /// non-default and the matrix is the identity. Otherwise it initializes the bounds provider
    /// with false and outputs a replacement built by CreateTransformed from the provider's bounds
    /// and transform.
    /// </summary>
    internal sealed override bool TryRender<TBoundsProvider>(ref TBoundsProvider boundsProvider, BrushUnits units, ref RenderableBase result) {
        if (GetOwner() != default(BrushUnits)) {
            if (units != default(BrushUnits) && transform.IsIdentity) {
                return false;
            }
            boundsProvider.Initialize(false);
            result = CreateTransformed(boundsProvider.GetBounds(), boundsProvider.GetTransform());
            return true;
        }
        return false;
    }

    internal override void AppendHash(ref HashCombiner hash) {
        hash.Add((int)GetOwner());
        hash.Add(transform.GetHashCode());
    }
}
