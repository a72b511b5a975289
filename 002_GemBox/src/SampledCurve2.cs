/*
 * An object key that wraps a non-empty array of float samples. Two keys are equal when the base
 * key comparison passes and the samples match element by element.
 */
using System;
using System.Diagnostics;

internal sealed class SampledCurve2 : ObjectKey, IEquatable<SampledCurve2>
{
    #region Instance Fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float[] samples;
    #endregion

    #region Constructors

    public SampledCurve2(float[] points) : base(KeyType.SampledCurve)
    {
        Guard2.RequireNotNull(points, ResourceStrings.ResolveString(1898409314));
        Guard2.RequireTrue(points.Length != 0, ResourceStrings.ResolveString(1898409314),
            ResourceStrings.ResolveString(1898409357));

        // The caller's array is kept by reference, so later changes to it change what Samples
        // returns and how this key compares.
        samples = points;
    }
    #endregion


    public float[] Samples()
    {
        return samples;
    }
    #region Overrides
    /// <summary>
    /// Both conditions must hold. An object of another type, or one with different samples, gives
    /// false even when the base comparison passes.
    /// </summary>
    public override bool Equals(ObjectKey other)
    {
        if (base.Equals(other) && other is SampledCurve2 curve)
        {
            return Samples().AsSpan().SequenceEqual(curve.Samples());
        }
        return false;
    }
    #endregion

    #region IEquatable members

    public bool Equals(SampledCurve2 other) => Equals((ObjectKey)other);
    #endregion
}
