/*
 * Reads a resource, given its URI string and type, into a memory stream or returns null;
 * BaseAddress may also be null.
 */
namespace GemBox.Html;

internal interface IResourceResolver
{
    Uri? BaseAddress { get; }

    MemoryStream? Read(string uri, string type);
}
