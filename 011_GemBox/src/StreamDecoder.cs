/*
 * Decodes data from a stream through a bww reader created for each call with the context and this
 * decoder. ReadAsync returns a single result, while DecodeRows hands data to a ChunkCallback.
 * IsEnabled is a plain flag set through SetEnabled.
 */
#nullable disable

using System;
using System.IO;
using System.Threading;

internal sealed class StreamDecoder : EncoderBase, IValidatable, IPackageReader
{
	private bool m_enabled;

	public StreamDecoder()
	{
	}

	public bool IsEnabled
	{
		get { return m_enabled; }
	}

	public void SetEnabled(bool value)
	{
		m_enabled = value;
	}

	public EncodeResult ReadAsync(RenderContext2 context, Stream stream, CancellationToken cancellationToken)
	{
		Guard.NotNull(stream, StringTable.bvwc(-1060723926));

		using (bww reader = new bww(context, this))
			return AsyncReader.auky(reader, context, stream, cancellationToken);
	}

	internal void DecodeRows(RenderContext2 context, Stream stream, ChunkCallback callback, CancellationToken cancellationToken)
	{
		// Reuses the stream when it already is a DecodeBuffer. Otherwise it wraps the stream and
		// afterwards disposes only that wrapper, leaving the caller's stream open.
		DecodeBuffer buffer = stream as DecodeBuffer ?? new DecodeBuffer(context, stream);
		try
		{
			DecodeRows(context, buffer, callback, cancellationToken);
		}
		finally
		{
			if (!ReferenceEquals(buffer, stream))
				buffer.Dispose();
		}
	}

	internal void DecodeRows(RenderContext2 context, DecodeBuffer buffer, ChunkCallback callback, CancellationToken cancellationToken)
	{
		Guard.NotNull(buffer, StringTable.bvwc(-1060739955));
		Guard.NotNull(callback, StringTable.bvwc(-1060739937));

		using (bww reader = new bww(context, this))
			reader.acnb(buffer, callback, cancellationToken);
	}

	/// <summary>
	/// Receives a span of decoded bytes together with a length.
	/// </summary>
	public delegate void ChunkCallback(Span<byte> data, int length);
}
