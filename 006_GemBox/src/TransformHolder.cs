/*
 * Presents fixed bounds with an identity transform; SetDirty does nothing, since this readonly
 * struct holds no state that can change.
 */
#nullable disable
using System.Diagnostics;
using System.Numerics;

internal readonly struct TransformHolder : IBounded
{
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    private readonly Bounds _bounds;

    public TransformHolder (in Bounds a)
    {
        _bounds = a;
    }

    public void SetDirty (bool a)
    {
    }

    public Bounds GetSource () => _bounds;

    public Matrix3x2 GetTransform () => Matrix3x2.Identity;
}
