/*
 * Rejects a null stream, then starts an asynchronous read through AsyncReader with a
 * StreamReadOperation bound to the context and this loader.
 */
using System.IO;
using System.Threading;

internal sealed class StreamLoader : EncoderBase, IResourceLoader2, IPackageReader
{
	public EncodeResult ReadAsync(RenderContext2 context, Stream stream, CancellationToken cancellationToken)
	{
		Guard.AssertArgumentNotNull(stream, StringTable.GetString(-1060723926));
		return AsyncReader.Start(new StreamReadOperation(context, this), context, stream, cancellationToken);
	}
}
