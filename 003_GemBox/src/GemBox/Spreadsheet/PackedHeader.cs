namespace GemBox.Spreadsheet;

using System;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;


/// <summary>
/// Pack = 1 removes padding, so the struct is exactly 14 bytes: 2 + 4 + 4 + 2 + 2, in declaration
/// order.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal readonly struct PackedHeader
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short kind;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int offset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int length;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short flags;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short reserved;

    public PackedHeader(short kind, int offset, int length, short flags, short reserved)
    {
        this.kind = kind;
        this.offset = offset;
        this.length = length;
        this.flags = flags;
        this.reserved = reserved;
    }

    public short GetKind() => this.kind;

    public int GetOffset() => this.offset;

    public int GetLength() => this.length;

    public short GetFlags() => this.flags;

    public short GetReserved() => this.reserved;

    /// <summary>
    /// Reinterprets the first 14 bytes using the machine's byte order. A buffer shorter than 14
    /// bytes yields an empty cast span, and indexing it throws.
    /// </summary>
    public static PackedHeader Parse(Span<byte> buffer)
    {
        return MemoryMarshal.Cast<byte, PackedHeader>(buffer)[0];
    }
}
