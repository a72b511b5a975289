/*
 * Loads content from a stream by passing a new PngDecoderCore, bound to the context and this
 * loader, to a shared read helper.
 */
using System.Buffers;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

internal sealed class ContentLoader : HandlerBase, IStreamLoader, IContentSource
{
    public Extent LoadAsync(RenderContext context, Stream stream, CancellationToken cancellationToken)
    {
        Guard.NotNull(stream, StringResources.GetString(1104342625));
        return ReadStreamExtensions.ReadFrom(new PngDecoderCore(context, this), context, stream, cancellationToken);
    }
}
