using System;
using System.Diagnostics;

namespace GemBox.Pdf.Text {

	/// <summary>
	/// A base class for encoding a character string into a <see cref="byte"/> array.
	/// </summary>
	public abstract class PdfEncoding : IPdfEncoding, IStringEncoder {

		#region [Constructors]

		/// <summary>
		/// Private-protected, so only encodings inside this assembly can derive from it.
		/// </summary>
		private protected PdfEncoding() {
		}

		#endregion

		#region [Properties]

		/// <summary>
		/// Gets the character encoding that corresponds to the <see cref="EncodingId.PDFDoc"/> character encoding.
		/// </summary>
		/// <value>
		/// The character encoding that corresponds to the <see cref="EncodingId.PDFDoc"/> character encoding.
		/// </value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static PdfEncoding PDFDoc
			=> EncodingTables2.GetWhitespaceEncoding();

		/// <summary>
		/// Gets the character encoding that corresponds to the <see cref="EncodingId.UTF16BE"/> character encoding.
		/// </summary>
		/// <value>
		/// The character encoding that corresponds to the <see cref="EncodingId.UTF16BE"/> character encoding.
		/// </value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static PdfEncoding UTF16BE
			=> UnicodeBigEndianEncoding.Instance;

		/// <summary>
		/// Gets the character encoding that corresponds to the common <see cref="EncodingId.ASCII"/> character encoding for PDF files.
		/// </summary>
		/// <value>
		/// The character encoding that corresponds to the common <see cref="EncodingId.ASCII"/> character encoding for PDF files.
		/// </value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static PdfEncoding ASCII
			=> AsciiPdfEncoding.Instance;

		/// <summary>
		/// Gets the character encoding that maps a character to its low byte.
		/// </summary>
		/// <value>
		/// The character encoding that maps a character to its low byte.
		/// </value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static PdfEncoding Byte
			=> Latin1Encoding.Instance;

		#endregion

		#region [Methods]

		internal static PdfEncoding GetDefaultEncoding()
			=> Encodings.Default;

		/// <summary>
		/// Text counts as PDFDoc text only when every character is encodable in that encoding.
		/// </summary>
		internal static bool IsPdfDocText(ReadOnlySpan<char> str)
			=> EncodingTables2.GetWhitespaceEncoding().CanEncode(str);

		internal static bool IsPdfDocBytes(byte[] bytes, int byteIndex, int charCount)
			=> EncodingTables2.GetWhitespaceEncoding().CanDecode(bytes, byteIndex, charCount);

		/// <summary>
		/// Decoding is treated as valid when the default encoding produces no U+FFFD replacement
		/// character.
		/// </summary>
		internal static bool IsValidDecoding(byte[] bytes, int byteIndex, int byteCount)
			=> GetDefaultEncoding().DecodeString(bytes, byteIndex, byteCount).IndexOf('\uFFFD') < 0;

		/// <summary>
		/// True for encodings that write one byte per character, which makes the length check in
		/// EncodeTo exact.
		/// </summary>
		private protected abstract bool RequiresSpaceCheck();

		/// <summary>
		/// Calculates the number of bytes produced by encoding the specified number of characters.
		/// </summary>
		/// <param name="charCount">The number of characters to encode.</param>
		/// <returns>The number of bytes produced by encoding the specified number of characters.</returns>
		public virtual int GetCodeUnitCount(int charCount) {
			// Negative counts are rejected here; the explicit interface path below skips this
			// check.
			if (charCount < 0)
				throw new ArgumentOutOfRangeException(nameof(charCount), charCount, ResourceStrings.ResolveString(1898171492));
			
			return this.GetByteCountCore(charCount);
		}

		private protected abstract int GetByteCountCore(int charCount);

		/// <summary>
		/// Calculates the number of bytes that result from encoding a character string.
		/// </summary>
		/// <param name="s">The character string containing the characters to encode.</param>
		/// <returns>The number of bytes produced by encoding the characters in <paramref name="s"/>.</returns>
		public virtual int GetByteCount(ReadOnlySpan<char> s)
			=> this.GetByteCountCore(s);

		private protected abstract int GetByteCountCore(ReadOnlySpan<char> s);

		/// <summary>
		/// Encodes a character string into a sequence of bytes and stores the resulting bytes in the specified byte array.
		/// </summary>
		/// <param name="s">The character string containing the characters to encode.</param>
		/// <param name="bytes">The byte array that contains the resulting sequence of bytes.</param>
		/// <param name="byteIndex">The index of the first element of <paramref name="bytes"/> where storing should begin.</param>
		/// <returns>The actual number of bytes written into <paramref name="bytes"/>.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="byteIndex"/> is outside the range of valid indexes for the <paramref name="bytes"/>.</exception>
		/// <exception cref="ArgumentException"><see cref="RequiresSpaceCheck"/> is true and there is not enough room in <paramref name="bytes"/>, starting at <paramref name="byteIndex"/>, to accommodate the resulting bytes.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="bytes"/> is null.</exception>
		public virtual int EncodeTo(ReadOnlySpan<char> s, byte[] bytes, int byteIndex) {
			Guard.ThrowIfNull(bytes, nameof(bytes));
			// byteIndex must point inside the array, except that it may equal the array length when
			// the string is empty.
			if (byteIndex < 0 || byteIndex > bytes.Length || (byteIndex == bytes.Length && s.Length != 0))
				throw new ArgumentOutOfRangeException(nameof(byteIndex), byteIndex, FormatHelpers.FormatPairValues(0, bytes.Length - 1));
			// The check assumes one byte per character, e.g. 10 characters at index 5 need 15
			// bytes; multi-byte encodings skip it.
			if (this.RequiresSpaceCheck() && byteIndex + s.Length > bytes.Length)
				throw new ArgumentException(ResourceStrings.ResolveString(1898116538), ResourceStrings.ResolveString(1898113555));

			return this.GetBytesCore(s, bytes, byteIndex);
		}

		private protected abstract int GetBytesCore(ReadOnlySpan<char> s, byte[] bytes, int byteIndex);

		/// <summary>
		/// Decodes a sequence of bytes from the specified byte array into a character string.
		/// </summary>
		/// <param name="bytes">The byte array containing the sequence of bytes to decode.</param>
		/// <param name="index">The index of the first byte to decode.</param>
		/// <param name="count">The number of bytes to decode.</param>
		/// <returns>A character string containing the result of decoding the specified sequence of bytes.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than zero.
		/// <br/>- or -<br/>
		/// <paramref name="count"/> is less than zero.</exception>
		/// <exception cref="ArgumentException"><paramref name="index"/> and <paramref name="count"/> do not denote a valid range of bytes in <paramref name="bytes"/>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="bytes"/> is null.</exception>
		public virtual string DecodeString(byte[] bytes, int index, int count) {
			Guard.ThrowIfNull(bytes, nameof(bytes));
			if (index < 0)
				throw new ArgumentOutOfRangeException(nameof(index), index, ResourceStrings.ResolveString(1898171492));
			if (count < 0)
				throw new ArgumentOutOfRangeException(nameof(count), count, ResourceStrings.ResolveString(1898171492));
			// The end may equal the length, so a zero count at the end of the array is accepted.
			if (index + count > bytes.Length)
				throw new ArgumentOutOfRangeException(nameof(count), index + count, FormatHelpers.FormatPairValues(0, bytes.Length));

			return this.GetStringCore(bytes, index, count);
		}

		private protected abstract string GetStringCore(byte[] bytes, int byteIndex, int byteCount);

		/// <summary>
		/// The interface members call the core methods directly without argument validation, for
		/// internal callers that have already checked their input.
		/// </summary>
		int IStringEncoder.GetCodeUnitCount(int _)
			=> this.GetByteCountCore(_);

		int IStringEncoder.GetByteCount(ReadOnlySpan<char> _)
			=> this.GetByteCountCore(_);

		int IStringEncoder.EncodeTo(ReadOnlySpan<char> _1, byte[] _2, int _3)
			=> this.GetBytesCore(_1, _2, _3);

		string IStringEncoder.DecodeString(byte[] _1, int _2, int _3)
			=> this.GetStringCore(_1, _2, _3);

		#endregion
	}
}
