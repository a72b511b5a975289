/*
 * Image source with an optional content source, metadata, and readability and seek checks.
 */
using System.IO;

internal interface IImageSource
{
    IContentSource2? Source { get; }
    bool IsReadable();
    dqv Metadata { get; }
    bool IsSeekable();
    void Load(Stream stream);
    void Close();
}
