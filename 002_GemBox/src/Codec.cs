/*
 * Opens a file named by a path as a stream, with one method for reading and one for writing.
 */
using System.IO;

internal interface Codec
{
    Stream OpenReadStream(string path);
    Stream OpenWriteStream(string path);
}
