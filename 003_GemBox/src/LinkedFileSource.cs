/*
 * Picture source that refers to a file by path instead of holding data. GetStream returns null,
 * while LoadStream reads the file into memory on the first call and keeps it cached.
 */
using System.IO;
using GemBox.Spreadsheet;

internal sealed class LinkedFileSource : IPictureSource
{
    private readonly string path;
    internal MemoryStream cachedStream;

    public LinkedFileSource(string path)
    {
        this.path = path;
    }

    public override ExcelObjectSourceType GetSourceType()
    {
        return ExcelObjectSourceType.Link;
    }

    public override MemoryStream GetStream()
    {
        return null;
    }

    public override string GetPath()
    {
        return path;
    }

    protected override MemoryStream LoadStream()
    {
        if (cachedStream == null)
        {
            // Any read failure is caught and leaves the cache null, so null is returned and the
            // next call tries to read again.
            try
            {
                cachedStream = StreamCopier.ReadToMemory(path);
            }
            catch
            {
            }
        }

        return cachedStream;
    }
}
