/*
 * Reads a package from a stream into a render context, taking a cancellation token.
 */
using System.IO;
using System.Threading;

internal interface IPackageReader
{
    EncodeResult ReadAsync(RenderContext2 context, Stream stream, CancellationToken cancellationToken);
}
