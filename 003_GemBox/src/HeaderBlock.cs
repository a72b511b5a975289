/// <summary>
/// Holds a fixed 28-byte block that is read from a reader and written back as stored.
/// </summary>
internal sealed class HeaderBlock : IBrushTarget
{
    /// <summary>
    /// Default contents until BindStyle reads over them in place; the array itself is never
    /// replaced.
    /// </summary>
    private readonly byte[] header = new byte[] { 1, 0, 254, 255, 3, 10, 0, 0, 255, 255, 255, 255, 101, 202, 1, 184, 252, 161, 208, 17, 133, 173, 68, 69, 83, 84, 0, 0 };

    public HeaderBlock()
    {
    }

    public void BindStyle(Reader reader)
    {
        reader.Read(header, 0, 28);
    }

    public void UnbindStyle(BinaryStringWriter writer)
    {
        writer.Write(header, 0, 28);
    }
}
