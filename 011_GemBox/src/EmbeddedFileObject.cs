/*
 * Manages an embedded file part. Its content can be built from a path, read from the layer, or
 * read with a fallback to building from a path, and it is written back on save. The file field
 * stays null until one of the Attach methods runs. While it is null, name and stream updates
 * return without doing anything.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;

internal sealed partial class EmbeddedFileObject : PartHandler
{
    public FilePartContent GetFile()
    {
        return file;
    }

    private void SetFile(FilePartContent value)
    {
        file = value;
    }

    internal string GetFileName()
    {
        // Returns null when no file is attached.
        return GetFile()?.GetFileName();
    }

    internal void SetFileName([DisallowNull] string path)
    {
        if (GetFile() == null)
        {
            return;
        }
        // The stored name is only the final path segment, while the original path and the link
        // path keep the full path.
        GetFile().SetName(Path.GetFileName(path));
        GetFile().SetOriginalPath(path);
        GetFile().LinkPath = path;
    }

    public void AttachFile(LayerDocument layer, PartSource source, string path, bool write)
    {
        FilePartContent content = new FilePartContent(source);
        content.SetName(Path.GetFileName(path));
        content.SetOriginalPath(path);
        content.SetKind(RelationshipKind.File);
        SetFile(content);
        if (write)
        {
            Write(layer);
        }
    }

    public void AttachEmpty(LayerDocument layer, PartSource source)
    {
        SetFile(new FilePartContent(source));
        Read(layer, GetFile(), StringLookup.Get(-1326222248));
    }

    public void AttachFileOrFallback(LayerDocument layer, PartSource source, string path, bool write)
    {
        SetFile(new FilePartContent(source));
        // If the read fails, AttachFile builds a new content from the path, replacing the one set
        // just above.
        if (!TryRead(layer, GetFile(), StringLookup.Get(-1326222248)))
        {
            AttachFile(layer, source, path, write);
        }
    }

    public override void SaveFile(LayerDocument layer)
    {
        // Nothing is written when no file has been attached.
        if (GetFile() != null)
        {
            Write(layer, GetFile(), StringLookup.Get(-1326222248));
        }
    }

    public void AttachStream(LayerDocument layer, MemoryStream stream, string path)
    {
        if (GetFile() == null)
        {
            return;
        }
        // The name is updated first, then the data is replaced with the stream's bytes and the
        // part is written.
        SetFileName(path);
        GetFile().SetData(StreamHelpers.ToArray(stream));
        Write(layer);
    }
}
