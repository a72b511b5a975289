/*
 * Reads a record header made of a 16-bit id and a 16-bit length, then parses the body, bounded by
 * offset plus length. Afterwards it seeks back, so the stream is left just past the header and the
 * caller must skip the body itself.
 */
using System.IO;

internal readonly struct EmbeddedRecord
{
    private readonly uint objectId;
    private readonly ShapeGeometry2 body;

    public EmbeddedRecord(BigEndianReader reader, long offset)
    {
        objectId = reader.ReadEnumUInt16();
        ushort length = reader.ReadUInt16Value();
        long position = reader.GetStream().Position;
        body = ShapeGeometry2.Read(reader, offset + length);
        reader.GetStream().Seek(position, SeekOrigin.Begin);
    }

    public uint ObjectId()
    {
        return objectId;
    }

    public ShapeGeometry2 Body()
    {
        return body;
    }
}
