/*
 * Loads an Extent from a stream, given a render context and a cancellation token.
 */
using System.IO;
using System.Threading;

internal interface IContentSource
{
    Extent Load(RenderContext context, Stream stream, CancellationToken cancellationToken);
}
