/*
 * Package with a source and an owner document, read and write capability checks, stream output and
 * reset.
 */
using System.IO;

internal interface IContentPackage
{
    ObjectSource Source { get; }

    bool CanWrite();

    Document4 Owner { get; }

    bool CanRead();

    void WriteTo(Stream stream);

    void Reset();
}
