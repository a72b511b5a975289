/*
 * Opens a Stream for a path, with the mode given as a string.
 */
using System.IO;

internal interface IStreamOpener2
{
    Stream OpenStream(string path, string mode);
}
