/*
 * The indexer forwards to the abstract OpenStream, which may return null; subclasses reach the
 * EncoderChain through the protected field.
 */
using System.IO;
using System.Runtime.CompilerServices;

internal abstract class StreamSource2
{
	private protected readonly EncoderChain context;

	protected abstract Stream? OpenStream(ImageSource3 source);

	protected StreamSource2(EncoderChain context)
	{
		this.context = context;
	}

	[IndexerName("Item")]
	public Stream? this[ImageSource3 source] => OpenStream(source);
}
