/*
 * One zip entry, with its full name, compressed and uncompressed lengths, and a stream opened on
 * request.
 */
namespace GemBox.Packaging;

internal interface IZipArchiveEntry
{
    string FullName { get; }

    long CompressedLength { get; }

    long Length { get; }

    Stream Open();
}
