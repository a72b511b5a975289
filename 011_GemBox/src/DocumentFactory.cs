/*
 * Builds a renderable item from a source file name and, optionally, a stream. CreateFromStream
 * copies the stream to memory. If the extension matches one table entry and the bytes start with a
 * fixed eight-byte signature, it parses them as a Document3, takes the item type from that header
 * and attaches the document. Otherwise CreateByExtension picks the item type from the extension,
 * and the copied bytes are loaded into that item.
 */
using System;
using System.IO;

internal static class DocumentFactory
{
    public static IRenderable2 CreateByExtension(string source, string format)
    {
        var ext = Path.GetExtension(source).ToUpperInvariant();
        // The format check runs first, so any format that has a localization entry yields a
        // LinkedRenderable whatever the extension is.
        if (Localization.HasEntry(format))
            return new LinkedRenderable(Path.GetFileName(source));

        Guid typeId;
        // The upper-cased extension must equal a table string exactly, and any extension not
        // matched here falls back to AltGuid.
        if (ext == StringTable.GetString(-1060922078))
            typeId = Localization.KnownGuids.ExtraGuid;
        else if (ext == StringTable.GetString(-1060921822))
            typeId = Localization.KnownGuids.SpareGuid;
        else if (ext == StringTable.GetString(-1060921969))
            typeId = Localization.KnownGuids.FirstGuid;
        else if (ext == StringTable.GetString(-1060922315))
            typeId = Localization.KnownGuids.SecondGuid;
        else if (ext == StringTable.GetString(-1060922181))
            typeId = Localization.KnownGuids.ThirdGuid;
        else if (ext == StringTable.GetString(-1060921720))
            typeId = Localization.KnownGuids.FourthGuid;
        else
            typeId = Localization.KnownGuids.AltGuid;

        return ItemFactory.Create(typeId);
    }

    public static IRenderable2 CreateFromStream(string source, Stream sourceStream, string format)
    {
        var sourceExtension = Path.GetExtension(source).ToUpperInvariant();
        var streamCopy = FileOpener.CopyToMemory(sourceStream);
        if (sourceExtension == StringTable.GetString(-1060936689) && HasCompoundSignature(streamCopy))
        {
            var document = new Document3(streamCopy);
            IContainerItem item = ItemFactory.Create(document.GetHeader().GetTypeId());
            item.Attach(document);
            return item;
        }

        var result = CreateByExtension(source, format);
        result.LoadData(streamCopy, source);
        return result;
    }

    private static bool HasCompoundSignature(MemoryStream stream)
    {
        if (stream.Length < 8)
            return false;

        Span<byte> buffer = stackalloc byte[8];
        stream.Read(buffer);
        // Rewinding lets the reader that runs later start at byte zero.
        stream.Position = 0;

        ReadOnlySpan<byte> enhancedSignature = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
        return buffer.SequenceEqual(enhancedSignature);
    }
}
