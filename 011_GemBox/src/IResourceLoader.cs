/*
 * Opens a Stream for a resource, given a path and a name.
 */
using System.IO;

internal interface IResourceLoader
{
    Stream OpenStream(string path, string name);
}
