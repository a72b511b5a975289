/*
 * Immutable header of twelve fields laid out in order with 1-byte packing, so that its memory
 * image lines up with a byte buffer field by field. FromSpan reinterprets the start of a span as
 * this struct and copies it out, and WriteTo stores the struct's bytes over the start of a span.
 * Both move raw memory, so multi-byte fields keep the machine's byte order and no conversion takes
 * place.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable disable
/// <summary>
/// Pack = 1 matters here: with default packing each short that follows a single byte would be
/// aligned to an even offset, which would change the struct size and every later offset.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal readonly struct PackedHeader
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte _kind;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte _level;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ColorKey _format;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short _left;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short _top;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte _depth;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short _width;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short _height;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short _right;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short _bottom;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte _flags;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte _reserved;

    public PackedHeader(byte kind, byte level, ColorKey format, short left, short top, byte depth, short width, short height, short right, short bottom, byte flags, byte reserved)
    {
        this._kind = kind;
        this._level = level;
        this._format = format;
        this._left = left;
        this._top = top;
        this._depth = depth;
        this._width = width;
        this._height = height;
        this._right = right;
        this._bottom = bottom;
        this._flags = flags;
        this._reserved = reserved;
    }

    public byte GetKind() => this._kind;

    public byte GetLevel() => this._level;

    public ColorKey GetFormat() => this._format;

    public short GetLeft() => this._left;

    public short GetTop() => this._top;

    public byte GetDepth() => this._depth;

    public short GetWidth() => this._width;

    public short GetHeight() => this._height;

    public short GetRight() => this._right;

    public short GetBottom() => this._bottom;

    public byte GetFlags() => this._flags;

    public byte GetReserved() => this._reserved;

    /// <summary>
    /// If the span is shorter than the struct, Cast yields an empty span and indexing element 0
    /// throws IndexOutOfRangeException.
    /// </summary>
    public static PackedHeader FromSpan(Span<byte> data)
    {
        return MemoryMarshal.Cast<byte, PackedHeader>(data)[0];
    }

    public void WriteTo(Span<byte> data)
    {
        // No length check happens here, so the span must hold at least the struct's size in bytes.
        Unsafe.As<byte, PackedHeader>(ref MemoryMarshal.GetReference(data)) = this;
    }
}
#nullable restore
