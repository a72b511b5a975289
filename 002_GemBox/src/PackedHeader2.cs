/*
 * A fixed 14-byte header made of a 16-bit kind and three 32-bit integers, laid out with no padding
 * (Pack = 1) so it can be read from and written to a byte span by reinterpreting memory instead of
 * field by field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal readonly struct PackedHeader2
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly short kind;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int width;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int height;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int depth;

    public PackedHeader2(short kind, int width, int height, int depth)
    {
        this.kind = kind;
        this.width = width;
        this.height = height;
        this.depth = depth;
    }

    public short GetKind()
    {
        return kind;
    }

    public int GetWidth()
    {
        return width;
    }

    public int GetHeight()
    {
        return height;
    }

    public int GetDepth()
    {
        return depth;
    }

    public static PackedHeader2 ReadFromSpan(Span<byte> data)
    {
        // The cast yields as many whole headers as fit, so a span under 14 bytes gives an empty
        // result and [0] throws; byte order is that of the running machine.
        return MemoryMarshal.Cast<byte, PackedHeader2>(data)[0];
    }

    public void WriteToSpan(Span<byte> data)
    {
        // Writes 14 bytes at the start of the span with no length check, so the caller must supply
        // at least 14 bytes.
        Unsafe.As<byte, PackedHeader2>(ref MemoryMarshal.GetReference(data)) = this;
    }
}
