/*
 * Pair of signed 16-bit coordinates read from a stream, X first and then Y, which converts to
 * Vector2 without loss because every short value fits exactly in a float.
 */
using System.Diagnostics;
using System.IO;
using System.Numerics;

#nullable disable
internal readonly struct ShortPair
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short _x;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short _y;

    private ShortPair(short x, short y)
    {
        this._x = x;
        this._y = y;
    }

    public short GetX() => this._x;

    public short GetY() => this._y;

    public static ShortPair Read(Stream stream)
    {
        // C# evaluates arguments left to right, so X is always read before Y.
        return new ShortPair(StreamExtensions5.ReadInt16(stream), StreamExtensions5.ReadInt16(stream));
    }

    public override string ToString()
    {
        return $"{ResourceStrings.ResolveString(1898437039)}{this.GetX()}{ResourceStrings.ResolveString(1898437567)}{this.GetY()}{ResourceStrings.ResolveString(1898437031)}";
    }

    public static implicit operator Vector2(ShortPair value) => new Vector2(value.GetX(), value.GetY());
}
#nullable restore
