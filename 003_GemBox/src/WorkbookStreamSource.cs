/*
 * Holds a workbook's bytes in a MemoryStream along with its file name, path and a dirty flag. The
 * flag starts false and changes only through SetDirty. The constructor rejects a null stream, and
 * WriteTo always copies the whole content to another stream.
 */
using System;

internal sealed class WorkbookStreamSource
{
    private System.IO.MemoryStream stream;

    private readonly string fileName;

    private readonly string filePath;

    private bool isDirty;

    public WorkbookStreamSource(System.IO.MemoryStream data, string fileName, string filePath)
    {
        SetStream(data ?? throw new ArgumentNullException(StringTable.GetLabel(-535072151)));
        this.fileName = fileName;
        this.filePath = filePath;
    }

    public System.IO.MemoryStream GetStream()
    {
        return stream;
    }

    private void SetStream(System.IO.MemoryStream value)
    {
        stream = value;
    }

    public string GetFileName()
    {
        return fileName;
    }

    public string GetFilePath()
    {
        return filePath;
    }

    public bool IsDirty()
    {
        return isDirty;
    }

    public void SetDirty(bool value)
    {
        isDirty = value;
    }

    internal void WriteTo(System.IO.Stream stream)
    {
        System.IO.MemoryStream memoryStream = GetStream();
        // Rewinding first means the full content is copied whatever the current position is.
        // Afterward the position is left at the end of the stream.
        memoryStream.Seek(0L, System.IO.SeekOrigin.Begin);
        memoryStream.CopyTo(stream);
    }
}
