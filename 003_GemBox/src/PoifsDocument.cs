/// <summary>
/// Wraps a POIFS directory so it can be saved. Write builds a fresh file system and writes the
/// property streams first, recording their entry names in a list. It then copies the existing
/// directory's nodes in, passing that list, and serializes the result to the output stream.
/// </summary>
internal sealed class PoifsDocument : External.NPOI.POIDocument {
    public PoifsDocument(DocumentStream2 stream) : base(stream.GetRootNode()) {}

    public PoifsDocument(External.NPOI.POIFS.FileSystem.POIFSFileSystem fileSystem) : base(fileSystem) {}

    public override void Write(System.IO.Stream stream) {
        External.NPOI.POIFS.FileSystem.POIFSFileSystem fileSystem = new External.NPOI.POIFS.FileSystem.POIFSFileSystem();
        System.Collections.Generic.List<string> writtenEntries = new System.Collections.Generic.List<string>(1);
        WriteProperties(fileSystem, (System.Collections.IList)writtenEntries);
        EntryCopier.CopyNodes((IDirectoryEntry)directory, (IDirectoryEntry)fileSystem.GetRoot(), writtenEntries);
        fileSystem.WriteFileSystem(stream);
    }
}
