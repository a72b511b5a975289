/*
 * Parses a record from data, reading integer and Point2 fields at fixed positions relative to
 * offset; data must contain enough bytes after offset for every read.
 */
using System.Runtime.CompilerServices;

internal sealed class FixedRecord : BaseRecord
{
    public int Width;
    public int Height;
    public Point2 Position;
    public Point2 Size;
    public int Flags;

    protected internal FixedRecord(int type, byte[] data, int offset, int length)
      : base(type, data, offset, offset + 8)
    {
        this.Width = BoxBase.ReadInt32(data, offset);
        this.Height = BoxBase.ReadInt32(data, offset + 4);
        this.Position = BoxBase.ReadTriple(data, offset + 4);
        this.Size = BoxBase.ReadTriple(data, offset + 12);
        this.Flags = BoxBase.ReadInt32(data, offset + 12);
    }
}
