using System;
using System.Runtime.CompilerServices;

internal sealed class ScaledOperation : RenderMode
{
    readonly float scale;

    /// <summary>
    /// gamma becomes the single scale that both Forward and Inverse use.
    /// </summary>
    public ScaledOperation(float gamma, ContextType alphaEndpoints, TripleKey2 integerGrid) : base(alphaEndpoints, integerGrid)
    {
        scale = gamma;
    }

    public float GetScale()
        => scale;

    /// <summary>
    /// Inverse and Forward read the same scale, so one value sets both directions.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override float Inverse(float f)
        => MathHelpers.Root(f, GetScale());

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override float Forward(float f)
        => MathHelpers.Power(f, GetScale());

    /// <summary>
    /// Determines whether the specified <see cref="object" />, is equal to this instance.
    /// </summary>
    /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
    /// <returns>
    /// <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object? obj)
    {
        if (obj is null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        if (obj is ScaledOperation that)
        {
            return GetScale().Equals(that.GetScale())
                && GetCurve().Equals(that.GetCurve())
                && GetDomain().Equals(that.GetDomain());
        }

        return false;
    }

    /// <summary>
    /// Hashes the same three values Equals compares, so equal instances get equal hash codes.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(GetCurve(), GetDomain(), GetScale());
}
