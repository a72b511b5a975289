/*
 * Opens a stream, given a name and a type string.
 */
using System.IO;

internal interface IStreamOpener2
{
    Stream OpenStream(string name, string type);
}
