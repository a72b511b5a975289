/*
 * Serializes a FormatContext's cell, row and table formats and its parts into named streams of the
 * context's container, then writes the container out. Save takes the text encoding from the parent
 * properties' code page, falling back to UTF-8, and runs the writers in a fixed order. Every
 * stream is added through an AddEntry overload that first deletes any entry of the same name, so
 * saving again replaces entries instead of duplicating them.
 */
using System.IO;
using System.Linq;
using System.Text;

internal static partial class MetadataWriter
{
    /// <summary>
    /// The text is built with the configured line break and encoded in one step, while the other
    /// formats stream through PaddedStringWriter.
    /// </summary>
    private static void WriteCellFormat(Container container, FormatContext context, Encoding encoding)
    {
        using (var writer = new StringWriter())
        {
            writer.NewLine = ResourceStrings.GetString(-1865297230);
            context.GetCellFormat().Save(writer);
            var bytes = encoding.GetBytes(writer.ToString());
            AddEntry(container.GetRoot(), ResourceStrings.GetString(-1865403823), bytes);
        }
    }

    private static void WriteRowFormat(Container container, FormatContext context, Encoding encoding)
    {
        using (var stream = new MemoryStream())
        using (var writer = new PaddedStringWriter(stream, encoding))
        {
            context.GetRowFormat().WriteTo(writer);
            AddEntry(container.GetRoot(), ResourceStrings.GetString(-1865403715), stream.ToArray());
        }
    }

    /// <summary>
    /// A null table format writes nothing and leaves any existing entry of that name in place.
    /// </summary>
    private static void WriteTableFormat(Container container, FormatContext context, Encoding encoding)
    {
        if (context.TableFormat == null)
            return;

        using (var stream = new MemoryStream())
        using (var writer = new PaddedStringWriter(stream, encoding))
        {
            context.TableFormat.WriteTo(writer);
            AddEntry(container.GetRoot(), ResourceStrings.GetString(-1864748985), stream.ToArray());
        }
    }

    /// <summary>
    /// Only the properties entry goes through StreamTransform. Each value's data is stored in the
    /// new storage, and values of the Designer kind also have their children evaluated into the
    /// root.
    /// </summary>
    private static void WriteParts(Container container, FormatContext context, Encoding encoding)
    {
        var storage = container.GetRoot().CreateStorage(ResourceStrings.GetString(-1865403771));
        AddEntry(storage, ResourceStrings.GetString(-1865289636), context.GetParent().GetProperties(), encoding, true);
        AddEntry(storage, ResourceStrings.GetString(-1864748906), SegmentRecord.Create(), encoding, false);

        foreach (TextValue2 value in context.GetParent().GetValues())
            AddEntry(storage, value.GetSource().GetInfo().GetEntryName().GetValue(), value.GetSource().GetData(), encoding, false);

        foreach (TextValue2 value in context.GetParent().GetValues().Where(item => item.GetSource().GetKind() == EntryOptions.Designer))
            AddEntry(container.GetRoot(), value.GetSource().GetInfo().GetEntryName().GetValue(), value.GetSource().Children);
    }

    private static void AddEntry(Archive archive, string name, Serializable2 data, Encoding encoding, bool transform)
    {
        using (var stream = new MemoryStream())
        using (var writer = new PaddedStringWriter(stream, encoding))
        {
            data.WriteTo(writer);
            stream.Position = 0;
            AddEntry(archive, name, stream, transform);
        }
    }

    /// <summary>
    /// When transform is true, the stream is replaced by StreamTransform's result, which this
    /// method owns and disposes. The caller's stream is left for the caller to dispose. Bytes are
    /// read from the current position to the end.
    /// </summary>
    private static void AddEntry(Archive archive, string name, Stream stream, bool transform)
    {
        if (transform)
            stream = StreamTransform.Apply(stream);

        try
        {
            var bytes = new BinaryReader(stream).ReadBytes((int)(stream.Length - stream.Position));
            AddEntry(archive, name, bytes);
        }
        finally
        {
            if (transform)
                stream.Dispose();
        }
    }

    private static void AddEntry(Archive archive, string name, byte[] data)
    {
        RemoveExisting(archive, name);
        archive.CreateStream(name).SetData(data);
    }

    private static void AddEntry(Archive archive, string name, ChildGroup children)
    {
        RemoveExisting(archive, name);
        children.Evaluate(archive);
    }

    private static void RemoveExisting(Archive archive, string name)
    {
        // The lookup key uses the StgInvalid kind, and Delete runs only when the name is already
        // present.
        EntryName entryName = EntryNames.Create(name, StorageNameKind.StgInvalid);
        if (!archive.GetEntries().TryGetValue(entryName, out Entry2 _))
            return;

        archive.Delete(name);
    }

    public static void Save(FormatContext context, Stream stream)
    {
        Container container = context.GetDocument();
        CodePageProperty codePage = context?.GetParent()?.GetProperties()?.GetSection()?.GetCodePageProperty();
        // Each ?. lets a missing parent, property set, section or code page fall back to UTF-8.
        Encoding encoding = codePage == null ? Encoding.UTF8 : Encoding.GetEncoding((int)codePage.GetCodePage());

        WriteCellFormat(container, context, encoding);
        WriteRowFormat(container, context, encoding);
        WriteTableFormat(container, context, encoding);
        WriteParts(container, context, encoding);

        // A non-seekable destination gets the container saved into a MemoryStream first; that
        // buffer is then rewound and copied across.
        if (stream.CanSeek)
        {
            container.Save(stream);
            return;
        }

        using (var buffer = new MemoryStream())
        {
            container.Save(buffer);
            buffer.Position = 0;
            buffer.CopyTo(stream);
        }
    }
}
