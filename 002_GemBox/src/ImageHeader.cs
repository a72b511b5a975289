/*
 * Immutable header of six values read straight off a stream: left and top as 32-bit integers, then
 * width, height, depth and flags as 16-bit unsigned values. Read consumes exactly 16 bytes in that
 * order, and the getters only return the stored values.
 */
using System.Diagnostics;
using System.IO;

internal readonly struct ImageHeader
{
    #region Fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int left;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int top;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort width;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort height;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort depth;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort flags;

    #endregion
    #region Constructors/Destructors

    private ImageHeader(
        int left,
        int top,
        ushort width,
        ushort height,
        ushort depth,
        ushort flags)
    {
        this.left = left;
        this.top = top;
        this.width = width;
        this.height = height;
        this.depth = depth;
        this.flags = flags;
    }

    #endregion
    #region Methods

    public int GetLeft() => this.left;

    public int GetTop() => this.top;

    public ushort GetWidth() => this.width;

    public ushort GetHeight() => this.height;

    public ushort GetDepth() => this.depth;

    public ushort GetFlags() => this.flags;

    /// <summary>
    /// The order of these reads is the layout on the stream, so reordering them shifts every later
    /// field. Each call advances the stream, which must therefore sit at the header's first byte.
    /// </summary>
    public static ImageHeader Read(Stream stream)
    {
        var left = StreamExtensions5.ReadInt32(stream);
        var top = StreamExtensions5.ReadInt32(stream);
        var width = StreamExtensions5.ReadUInt16(stream);
        var height = StreamExtensions5.ReadUInt16(stream);
        var depth = StreamExtensions5.ReadUInt16(stream);
        var flags = StreamExtensions5.ReadUInt16(stream);

        return new(left, top, width, height, depth, flags);
    }

    #endregion
}
