/*
 * Computes and caches the bounds of a text run laid out at a transform's translation, with
 * optional fixed bounds, rotation and clip. UseTransform decides whether the linear part of the
 * transform is folded into those bounds; Transform returns that part only when it is not, and
 * identity otherwise, and each switch clears the cache.
 */
#nullable disable

using System.Diagnostics;
using System.Numerics;

internal struct TransformState : IBounded
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TextRun4 run;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Matrix3x2 transform;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ClipState clip;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double rotateAngle;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Bounds fixedBounds;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool transformInBounds;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Bounds cachedBounds;

    public TransformState(in TextRun4 run, in Matrix3x2 transform, ClipState clip, double rotateAngle, Bounds fixedBounds)
    {
        this.run = run;
        this.transform = transform;
        this.clip = clip;
        this.rotateAngle = rotateAngle;
        this.fixedBounds = fixedBounds;
        this.transformInBounds = true;
        this.cachedBounds = Bounds.baho;
    }

    public TransformState(in TextRun4 run, in Matrix3x2 transform, ClipState clip, double rotateAngle)
        : this(in run, in transform, clip, rotateAngle, Bounds.baho)
    {
    }

    private Matrix3x2 GetLinearTransform()
    {
        var matrix = transform;
        matrix.Translation = default;
        return matrix;
    }

    public void UseTransform(bool useMatrix)
    {
        // transformInBounds ends equal to doNotUseMatrix: true when the caller will not apply the
        // matrix or its linear part is identity.
        bool doNotUseMatrix = !useMatrix || GetLinearTransform().IsIdentity;
        if (transformInBounds != doNotUseMatrix)
        {
            // Toggle.
            transformInBounds = !transformInBounds;
            cachedBounds = Bounds.baho;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Bounds Mode()
    {
        if (cachedBounds.baic())
        {
            cachedBounds = fixedBounds;
            // Fixed bounds take precedence; only when they also test true under baic is the run
            // laid out, with dmy.aqzs substituted for a null clip.
            if (cachedBounds.baic())
                cachedBounds = run.LayoutAt(transform.Translation, clip ?? dmy.aqzs);

            // Half of rotateAngle goes to Bounds.baja before any matrix is applied.
            cachedBounds = Bounds.baja(cachedBounds, rotateAngle / 2.0);

            if (transformInBounds)
            {
                var matrix = GetLinearTransform();
                MatrixExtensions.ntd(in matrix, ref cachedBounds);
            }
        }

        return cachedBounds;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Matrix3x2 Transform()
    {
        if (!transformInBounds)
            return GetLinearTransform();

        return Matrix3x2.Identity;
    }
}
