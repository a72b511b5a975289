/*
 * A read-only pair of single-precision coordinates that is read from a stream and converts
 * implicitly to Vector2.
 */
using System.Diagnostics;
using System.IO;
using System.Numerics;

internal readonly struct FloatPoint {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly float x;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly float y;

    FloatPoint(float x, float y) {
        this.x = x;
        this.y = y;
    }

    public float GetX() => x;

    public float GetY() => y;

    /// <summary>
    /// Arguments are evaluated left to right, so x is read from the stream before y.
    /// </summary>
    public static FloatPoint Read(Stream stream)
        => new(StreamExtensions5.ReadSingle(stream), StreamExtensions5.ReadSingle(stream));

    public override string ToString()
        => $"{ResourceStrings.ResolveString(1898437039)}{GetX()}{ResourceStrings.ResolveString(1898437567)}{GetY()}{ResourceStrings.ResolveString(1898437031)}";

    public static implicit operator Vector2(FloatPoint point) => new(point.GetX(), point.GetY());
}
