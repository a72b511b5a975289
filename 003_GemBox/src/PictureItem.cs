/*
 * Holds one picture as an in-memory image stream together with its picture format, an extension
 * string and a linked flag. A Content object is built lazily from the stream's buffer unless one
 * was supplied.
 */
using System;
using System.IO;

using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Drawing;

#pragma warning disable 1591


/// <summary>
/// Represents picture.
/// </summary>
internal sealed class PictureItem
{
    private Content content;
    private readonly MemoryStream imageStream;
    private readonly ExcelPictureFormat format;
    private readonly string extensionWithDot;
    private bool isLinked;

    public PictureItem(MemoryStream ms, ExcelPictureFormat format, string extensionWithDot, Content content = null)
    {
        // A null stream is refused at construction, so every getter below can assume a stream
        // exists.
        this.imageStream = ms ?? throw new ArgumentNullException(StringTable.GetLabel(-535070181));
        this.format = format;
        this.extensionWithDot = extensionWithDot;
        this.content = content;
    }

    public MemoryStream GetImageStream()
    {
        return this.imageStream;
    }

    public ExcelPictureFormat GetPictureFormat()
    {
        return this.format;
    }

    /// <summary>
    /// Returns the extension string passed to the constructor, not a full file name.
    /// </summary>
    public string GetFileName()
    {
        return this.extensionWithDot;
    }

    public bool GetIsLinked()
    {
        return this.isLinked;
    }

    public void SetIsLinked(bool value)
    {
        this.isLinked = value;
    }

    public Content GetContent()
    {
        if (this.content == null)
        {
            // Content is built from the array behind the stream's buffer on first request and then
            // cached. Later writes to the stream are not reflected in it.
            var bytes = ReflectionUtility.GetBuffer(this.GetImageStream());

            this.content = new Content(EnumMappings.FormatPictureFormat(this.GetPictureFormat()), bytes.Array, null);
        }

        return this.content;
    }

    internal void WriteImage(Stream stream)
    {
        // MemoryStream.WriteTo copies the whole stream contents whatever the current Position is.
        this.GetImageStream().WriteTo(stream);
    }
}
