/*
 * Recognises bitmap data from its first two bytes. It returns the shared ItemDescriptor instance
 * on a match and null otherwise.
 */
using System;
using System.Buffers.Binary;

internal sealed class BmpFormatDetector : FormatDetector2
{
	public BmpFormatDetector() { }

	/// <inheritdoc/>
	public int GetSignatureLength() => 2;

	/// <inheritdoc/>
	public ICatalog DetectFormat(ReadOnlySpan<byte> data) =>
		IsBitmap(data) ? ItemDescriptor.GetInstance() : null;

	private bool IsBitmap(ReadOnlySpan<byte> data)
	{
		if (data.Length < GetSignatureLength())
			return false;

		// "BM" = bitmap image or "BA" = bitmap array
		var signature = BinaryPrimitives.ReadInt16LittleEndian(data);

		// The bytes are read little-endian, so the first letter is the low byte of each constant.
		return signature == 0x4D42 || signature == 0x4142;
	}
}
