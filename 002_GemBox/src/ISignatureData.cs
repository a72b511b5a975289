/*
 * Exposes a name, a size and a method reading bytes from a stream.
 */
using System.IO;

internal interface ISignatureData
{
    string GetName();

    int GetSize();

    byte[] ReadBytes(Stream stream);
}
