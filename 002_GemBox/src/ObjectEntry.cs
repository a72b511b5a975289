/// <summary>
/// Describes a named object by offset, length and generation, and positions a stream at its offset
/// for reading.
/// </summary>
internal class ObjectEntry
{
    private readonly string name;
    private readonly uint offset;
    private readonly uint length;
    private readonly uint generation;

    public ObjectEntry(string name, uint length, uint offset, uint generation)
    {
        this.name = name;
        this.length = length;
        this.offset = offset;
        this.generation = generation;
    }

    public string GetName()
    {
        return name;
    }

    public uint GetOffset()
    {
        return offset;
    }

    public uint GetLength()
    {
        return length;
    }

    public uint GetGeneration()
    {
        return generation;
    }

    public static ObjectEntry ReadFrom(ByteReader reader)
    {
        // Reads name, length, offset and generation in that order, which matches the constructor's
        // parameters rather than the field order.
        return new ObjectEntry(reader.lbd(), reader.laz(), reader.lba(), reader.laz());
    }

    public virtual ByteReader OpenAt(System.IO.Stream stream)
    {
        // Seeks from the stream start, so the position of the shared stream changes for any other
        // reader.
        stream.Seek(GetOffset(), System.IO.SeekOrigin.Begin);
        return new ByteReader(stream, true);
    }
}
