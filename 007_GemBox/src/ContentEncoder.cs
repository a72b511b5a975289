/*
 * Copies MIME data to the output stream unchanged, one value at a time, reading each with
 * GetSecondaryCode and stepping with Advance. It batches the bytes in a 1024-byte buffer and
 * reports its encoding as binary. A negative current value at the start means there is nothing to
 * write.
 */
using System.IO;
using GemBox.Email.Mime;

internal sealed class ContentEncoder : TransferEncoder
{

	public override TransferEncodingType GetEncodingType()
    {
		return TransferEncodingType.Binary;
	}

	public override void Encode(DisposableBase mimeData, Stream outputStream)
	{
		// Skip encoding if there is no data.
		if (mimeData.GetSecondaryCode() < 0)
			return;

		// Write in larger chunks for increased performance.
		int count = 0;
		byte[] buffer = new byte[1024];

		// The do-while writes the current value before the first Advance, so the value just
		// checked as non-negative is included. The buffer is written out each time it fills, and
		// whatever is left is written after the loop.
		do
		{
			buffer[count] = (byte)mimeData.GetSecondaryCode();

			if (++count == buffer.Length)
			{
				outputStream.Write(buffer, 0, count);
				count = 0;
			}
		} while (mimeData.Advance());

		if (count > 0)
			outputStream.Write(buffer, 0, count);
	}

	/// <summary>
	/// Returns how far GetPrimaryCode moved during Encode. The result therefore tracks the source's
	/// progress, not the number of bytes written to outputStream.
	/// </summary>
	public override int EncodeCount(DisposableBase mimeData, Stream outputStream)
	{
		int startPosition = mimeData.GetPrimaryCode();
		this.Encode(mimeData, outputStream);
		return (mimeData.GetPrimaryCode() - startPosition);
	}
}
