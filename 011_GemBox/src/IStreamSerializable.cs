/*
 * Reads and writes itself on streams, copies itself, and exports with a file name.
 */
using System.IO;

internal interface IStreamSerializable
{
    IStreamSerializable CreateCopy();
    void Read(Stream stream);
    void Write(Stream stream);
    void Export(MemoryStream stream, string fileName);
}
