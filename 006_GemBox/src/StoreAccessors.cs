/// <summary>
/// Static shortcuts that forward reads and writes to StoreSerializer&lt;T&gt;.Default for the given
/// type.
/// </summary>
static class StoreAccessors
{
    public static T Read<T>(XmlReaderWrapper reader, bool option) =>
            StoreSerializer<T>.Default.Read(reader, option);

    public static void Write<T>(XmlWriterWrapper writer, T value) =>
        StoreSerializer<T>.Default.Write(writer, value);
}
