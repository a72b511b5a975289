using System.Diagnostics;
using GemBox.Binary;
using GemBox.Pdf.Content.Text;

namespace GemBox.Pdf.Text;

#region PdfEncoding

/// <summary>
/// Provides encoding functionality.
/// </summary>
internal abstract class PdfEncoding : IPdfEncoding, IPdfTrustedEncoding
{
	#region Static properties

	/// <summary>
	/// Gets the PDFDoc encoding.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static PdfEncoding PDFDoc => PdfSimpleFontEncodings.PDFDoc;

	/// <summary>
	/// Gets the UTF-16BE encoding.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static PdfEncoding UTF16BE => UTF16BEEncoding.Instance;

	/// <summary>
	/// Gets the ASCII encoding.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static PdfEncoding ASCII => ASCIIEncoding.Instance;

	/// <summary>
	/// Gets the byte encoding.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static PdfEncoding Byte => ByteEncoding.Instance;

	/// <summary>
	/// Gets the UTF-8 encoding.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static PdfEncoding UTF8 => UTF8Encoding.Instance;

	#endregion

	/// <summary>
	/// Indicates whether the specified character can be encoded into a byte array using the <see cref="PDFDoc"/> encoding.
	/// </summary>
	/// <param name="value">The string with char to check.</param>
	/// <returns>
	/// <c>true</c> if the char can be encoding into a byte array using the <see cref="PDFDoc"/> encoding; otherwise, false.
	/// </returns>
	internal static bool CanPdfDocEncode(string value)
		=> PdfSimpleFontEncodings.PDFDoc.CanEncode(value);

	/// <summary>
	/// Indicates whether the specified byte array can be decoded into a string using the <see cref="PDFDoc"/> encoding.
	/// </summary>
	/// <param name="bytes">The array with the bytes to check.</param>
	/// <param name="index">The first byte in the array to check.</param>
	/// <param name="count">The number of bytes to check.</param>
	/// <returns>
	/// <c>true</c> if the array can be decoded into a string using the <see cref="PDFDoc"/> encoding; otherwise, false.
	/// </returns>
	internal static bool CanPdfDocDecode(byte[] bytes, int index, int count)
		=> PdfSimpleFontEncodings.PDFDoc.CanDecode(bytes, index, count);

	/// <summary>
	/// Indicates whether the specified byte array can be decoded into a string using the <see cref="UTF8"/> encoding.
	/// </summary>
	/// <param name="bytes">The array with the bytes to check.</param>
	/// <param name="index">The first byte in the array to check.</param>
	/// <param name="count">The number of bytes to check.</param>
	/// <returns>
	/// <c>true</c> if the array can be decoded into a string using the <see cref="UTF8"/> encoding; otherwise, false.
	/// </returns>
	internal static bool CanUTF8Decode(byte[] bytes, int index, int count)
		=> !UTF8.GetString(bytes, index, count).Contains('�');

	/// <summary>
	/// Only derived types in this assembly can be created, which keeps IPdfTrustedEncoding limited
	/// to known implementations.
	/// </summary>
	private protected PdfEncoding()
	{
	}

	#region Public methods

	/// <summary>
	/// Calculates the maximum number of bytes produced by encoding the specified number of characters.
	/// </summary>
	/// <param name="charCount">The number of characters to encode.</param>
	/// <returns>The maximum number of bytes produced by encoding the specified number of characters.</returns>
	/// <exception cref="ArgumentOutOfRangeException">
	/// <paramref name="charCount"/> is less than zero.
	/// </exception>
	public virtual int GetMaxByteCount(int charCount)
	{
		if (charCount < 0)
			throw new ArgumentOutOfRangeException(nameof(charCount), charCount, "Argument is less than zero.");

		return this.GetMaxByteCountCore(charCount);
	}

	/// <summary>
	/// Calculates the number of bytes produced by encoding a set of characters from the specified string.
	/// </summary>
	/// <param name="s">The string containing the set of characters to encode.</param>
	/// <returns>The number of bytes produced by encoding the specified characters.</returns>
	/// <exception cref="ArgumentNullException">
	/// <paramref name="s"/> is <c>null</c>.
	/// </exception>
	public virtual int GetByteCount(string s)
	{
		if (s == null)
			throw new ArgumentNullException(nameof(s));

		return this.GetByteCountCore(s);
	}

	/// <summary>
	/// Encodes a set of characters from the specified string into the specified byte array.
	/// </summary>
	/// <param name="s">The string containing the set of characters to encode.</param>
	/// <param name="bytes">The byte array to which to write the resulting bytes.</param>
	/// <param name="byteIndex">The index at which to start writing the resulting bytes.</param>
	/// <returns>The actual number of bytes written into <paramref name="bytes"/>.</returns>
	/// <exception cref="ArgumentNullException">
	/// <paramref name="s"/> or <paramref name="bytes"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentOutOfRangeException">
	/// <paramref name="byteIndex"/> is less than zero, greater than the length of <paramref name="bytes"/>, or equal to it while <paramref name="s"/> is not empty.
	/// </exception>
	public virtual int GetBytes(string s, byte[] bytes, int byteIndex)
	{
		if (s == null)
			throw new ArgumentNullException(nameof(s));
		if (bytes == null)
			throw new ArgumentNullException(nameof(bytes));

		// byteIndex must point inside the array, except that it may equal the array length when the
		// string is empty.
		if (byteIndex < 0 || byteIndex > bytes.Length || (byteIndex == bytes.Length && s.Length != 0))
			throw new ArgumentOutOfRangeException(nameof(byteIndex), byteIndex, GemBox.Messages.ArgumentOutOfRange(0, bytes.Length - 1));
		// Single-byte encodings write exactly one byte per character, so the capacity is checked
		// up front; multi-byte encodings rely on the underlying encoding to throw.
		if (this.IsSingleByte && byteIndex + s.Length > bytes.Length)
			throw new ArgumentException("Argument does not have enough capacity from the associated starting index to the end of the array.", nameof(bytes));

		return this.GetBytesCore(s, bytes, byteIndex);
	}

	/// <summary>
	/// Decodes a sequence of bytes from the specified byte array into the specified string.
	/// </summary>
	/// <param name="bytes">The byte array containing the sequence of bytes to decode.</param>
	/// <param name="index">The index of the first byte to decode.</param>
	/// <param name="count">The number of bytes to decode.</param>
	/// <returns>A string containing the results of decoding the specified sequence of bytes.</returns>
	/// <exception cref="ArgumentNullException">
	/// <paramref name="bytes"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentOutOfRangeException">
	/// At least one of the following conditions is not fulfilled:
	/// <para><paramref name="index"/> ≥ 0</para>
	/// <para><paramref name="count"/> ≥ 0</para>
	/// <para><paramref name="index"/> + <paramref name="count"/> ≤ <paramref name="bytes"/>.Length</para>
	/// </exception>
	public virtual string GetString(byte[] bytes, int index, int count)
	{
		if (bytes == null)
			throw new ArgumentNullException(nameof(bytes));
		if (index < 0)
			throw new ArgumentOutOfRangeException(nameof(index), index, "Argument is less than zero.");
		if (count < 0)
			throw new ArgumentOutOfRangeException(nameof(count), count, "Argument is less than zero.");
		// When index plus count would overflow int, the sum becomes negative and this check does
		// not catch it.
		if (index + count > bytes.Length)
			throw new ArgumentOutOfRangeException($"{nameof(index)} + {nameof(count)}", index + count, GemBox.Messages.ArgumentOutOfRange(0, bytes.Length));

		return this.GetStringCore(bytes, index, count);
	}

	#endregion

	#region Explicit methods

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected abstract bool IsSingleByte { get; }

	private protected abstract int GetMaxByteCountCore(int charCount);

	private protected abstract int GetByteCountCore(string s);

	private protected abstract int GetBytesCore(string s, byte[] bytes, int byteIndex);

	private protected abstract string GetStringCore(byte[] bytes, int index, int count);
	#endregion

	#region IPdfTrustedEncoding methods

	/// <summary>
	/// Trusted calls go straight to the Core methods and skip argument checks, so callers must pass
	/// valid ranges.
	/// </summary>
	int IPdfTrustedEncoding.GetMaxByteCount(int charCount)
		=> this.GetMaxByteCountCore(charCount);

	int IPdfTrustedEncoding.GetByteCount(string s)
		=> this.GetByteCountCore(s);

	int IPdfTrustedEncoding.GetBytes(string s, byte[] bytes, int byteIndex)
		=> this.GetBytesCore(s, bytes, byteIndex);

	string IPdfTrustedEncoding.GetString(byte[] bytes, int index, int count)
		=> this.GetStringCore(bytes, index, count);

	#endregion
}

#endregion

#region PdfEncodingExtensions

/// <summary>
/// Provides convenience <see cref="IPdfEncoding"/> methods.
/// </summary>
internal static class PdfEncodingExtensions
{
	/// <summary>
	/// Encodes a set of characters from the specified string into a byte array.
	/// </summary>
	/// <param name="encoding">A PDF text encoding.</param>
	/// <param name="s">The string containing the set of characters to encode.</param>
	/// <returns>A byte array containing the results of encoding the specified set of characters.</returns>
	public static byte[] GetBytes(this IPdfEncoding encoding, string s)
	{
		if (encoding == null)
			throw new ArgumentNullException(nameof(encoding));
		if (s == null)
			throw new ArgumentNullException(nameof(s));

		// Sized by the exact byte count, so the array holds exactly the encoded bytes, including a
		// UTF-16 mark.
		var bytes = new byte[encoding.GetByteCount(s)];
		_ = encoding.GetBytes(s, bytes, 0);
		return bytes;
	}

	/// <summary>
	/// Decodes a sequence of bytes from the specified byte array into a string.
	/// </summary>
	/// <param name="encoding">A PDF text encoding.</param>
	/// <param name="bytes">The byte array containing the sequence of bytes to decode.</param>
	/// <returns>A string containing the results of decoding the specified sequence of bytes.</returns>
	public static string GetString(this IPdfEncoding encoding, byte[] bytes)
	{
		if (encoding == null)
			throw new ArgumentNullException(nameof(encoding));
		if (bytes == null)
			throw new ArgumentNullException(nameof(bytes));

		return encoding.GetString(bytes, 0, bytes.Length);
	}

	internal static ByteArrayRefSegment GetBytes(this IPdfTrustedEncoding encoding, ByteArrayRefBuilder bytesBuilder, string s)
	{
		// The maximum byte count is reserved because the exact size is not computed before writing
		// into the shared builder array.
		bytesBuilder.EnsureCapacity(encoding.GetMaxByteCount(s.Length));
		// The offset is advanced by the bytes actually written, so EndSegment covers only the
		// encoded data.
		bytesBuilder.NextOffset += encoding.GetBytes(s, bytesBuilder.ArrayRef.Array, bytesBuilder.Offset);
		return bytesBuilder.EndSegment();
	}

	/// <summary>
	/// Trusted encodings read the segment in place; other encodings get a copied array because they
	/// only accept whole arrays with index checks.
	/// </summary>
	internal static string GetString(this IPdfEncoding encoding, ByteArraySegment bytes)
		=> encoding is IPdfTrustedEncoding trustedEncoding
			? trustedEncoding.GetString(bytes.Array, bytes.Offset, bytes.Count)
			: encoding.GetString(bytes.ToArray(), 0, bytes.Count);

	/// <summary>
	/// Called for every encoder fallback, including by the shared instances, so a body added here
	/// runs on each unencodable character.
	/// </summary>
	internal static void OnEncoderFallback(IPdfEncoding encoding, char charUnknownHigh, char charUnknown, int index)
	{
		// Do not delete - for debugging & checking are there any character sets which do not fit the encoding.
	}

	internal static void OnDecoderFallback(IPdfEncoding encoding, byte[] bytesUnknown, int index)
	{
		// Do not delete - for debugging & checking are there any character sets which do not fit the encoding.
	}
}

#endregion
