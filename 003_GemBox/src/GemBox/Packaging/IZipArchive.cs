/*
 * A disposable zip archive: list its entries, find one by name (or get null), or create one,
 * compressed or not.
 */
namespace GemBox.Packaging;

internal interface IZipArchive : IDisposable
{
    IEnumerable<IZipArchiveEntry> Entries { get; }

    IZipArchiveEntry? GetEntry(string entryName);

    IZipArchiveEntry CreateEntry(string entryName, bool compressed);
}
