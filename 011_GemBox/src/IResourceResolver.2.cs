/*
 * Opens streams by name, either directly or from embedded resources.
 */
using System.IO;

internal interface IResourceResolver
{
    Stream OpenStream(string name);

    Stream OpenEmbeddedStream(string name);
}
