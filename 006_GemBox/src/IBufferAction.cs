using System;
using System.Numerics;

/// <summary>
/// Action applied to a buffer of vectors.
/// </summary>
internal interface IBufferAction
{
    /// <summary>
    /// The span is writable and nothing is returned, so results land in values itself.
    /// </summary>
    void Transform(Span<Vector4> values, LineStyle style);
}
