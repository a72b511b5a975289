/*
 * Loads PNG data and carries a flag for skipping CRC checks, which IsEnabled reports. WriteAsync
 * builds a PngReader around this loader and hands it to DocumentLoader.Load, running synchronously
 * and disposing the reader afterwards. ReadInto streams pixels to a ScanlineCallback instead of
 * building an image. It wraps a plain Stream in a ByteReader when needed.
 */
using System;
using System.IO;
using System.Threading;

internal sealed class PngLoader : DocumentBase, IToggle, IAsyncWriter
{
	private bool skipCrcCheck;

	public PngLoader()
	{
	}

	public bool IsEnabled()
	{
		return skipCrcCheck;
	}

	public void SetSkipCrcCheck(bool value)
	{
		skipCrcCheck = value;
	}

	public DecodedImage WriteAsync(ExecutionSettings doc, Stream stream, CancellationToken token)
	{
		Guard.NotNull(stream, nameof(stream));

		using (var backend = new PngReader(doc, this))
		{
			return DocumentLoader.Load(backend, doc, stream, token);
		}
	}

	internal void ReadInto(ExecutionSettings doc, Stream stream, PngLoader.ScanlineCallback setPixel, CancellationToken token)
	{
		// A stream that is already a ByteReader is used as it is, without a wrapper.
		var inputStream = stream as ByteReader ?? new ByteReader(doc, stream);

		try
		{
			ReadInto(doc, inputStream, setPixel, token);
		}
		finally
		{
			// Only the wrapper created here is disposed. A ByteReader passed in by the caller
			// stays open.
			if (!object.ReferenceEquals(inputStream, stream))
				inputStream.Dispose();
		}
	}

	internal void ReadInto(ExecutionSettings doc, ByteReader inputStream, PngLoader.ScanlineCallback setPixel, CancellationToken token)
	{
		Guard.NotNull(inputStream, nameof(inputStream));
		Guard.NotNull(setPixel, nameof(setPixel));

		using (var backend = new PngReader(doc, this))
		{
			backend.ReadPixels(inputStream, setPixel, token);
		}
	}

	/// <summary>
	/// The callback receives a span of pixel bytes and the start position it belongs to.
	/// </summary>
	public delegate void ScanlineCallback(Span<byte> pixel, int start);
}
