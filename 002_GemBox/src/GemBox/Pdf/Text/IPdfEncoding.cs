using System;

namespace GemBox.Pdf.Text;

/// <summary>
/// Represents an encoding of text into bytes.
/// </summary>
public interface IPdfEncoding
{
	/// <summary>
	/// Gets the maximum number of bytes needed for the specified number of characters.
	/// </summary>
	int GetByteCount(int charCount);

	/// <summary>
	/// Gets the number of bytes needed to encode the specified characters.
	/// </summary>
	int GetByteCount(ReadOnlySpan<char> s);

	/// <summary>
	/// Encodes the specified characters into the byte array, starting at the specified index.
	/// </summary>
	int EncodeInto(ReadOnlySpan<char> s, byte[] bytes, int byteIndex);

	/// <summary>
	/// Decodes a range of bytes into a string.
	/// </summary>
	string GetString(byte[] bytes, int index, int count);
}
