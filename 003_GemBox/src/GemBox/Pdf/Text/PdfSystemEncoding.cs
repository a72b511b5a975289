using System.Diagnostics;
using System.Text;

namespace GemBox.Pdf.Text;

#region PdfSystemEncoding

/// <summary>
/// Provides access to encoding functionality using a <see cref="Encoding"/> instance.
/// </summary>
internal abstract class PdfSystemEncoding : PdfEncoding
{
	/// <summary>
	/// Initializes a new instance of <see cref="PdfSystemEncoding"/> class with a given encoding.
	/// </summary>
	/// <param name="encoding">The encoding.</param>
	internal PdfSystemEncoding(Encoding encoding)
	{
		// The encoding is cloned because Encoding instances are read-only, so the fallbacks can
		// only be replaced on a copy; this also leaves the shared system instance untouched.
		this.encoding = (Encoding) encoding.Clone();
		// Wrapping keeps the default replacement behaviour of the cloned encoding while reporting
		// each unencodable character to PdfEncodingExtensions.OnEncoderFallback.
		this.encoding.EncoderFallback = new EncoderFallback(this.encoding.EncoderFallback, this);
		// Decoding failures are reported the same way before the wrapped fallback produces its
		// replacement characters.
		this.encoding.DecoderFallback = new DecoderFallback(this.encoding.DecoderFallback, this);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly Encoding encoding;

	#region Public methods

	/// <summary>
	/// Calculates the maximum number of bytes produced by encoding the specified number of characters.
	/// </summary>
	/// <param name="charCount">The number of characters to encode.</param>
	/// <returns>The maximum number of bytes produced by encoding the specified number of characters.</returns>
	public sealed override int GetMaxByteCount(int charCount)
		=> this.GetMaxByteCountCore(charCount);

	/// <summary>
	/// Calculates the number of bytes produced by encoding a set of characters from the specified string.
	/// </summary>
	/// <param name="s">The string containing the set of characters to encode.</param>
	/// <returns>The number of bytes produced by encoding the specified characters.</returns>
	public sealed override int GetByteCount(string s)
		=> this.GetByteCountCore(s);

	/// <summary>
	/// Encodes a set of characters from the specified string into the specified byte array.
	/// </summary>
	/// <param name="s">The string containing the set of characters to encode.</param>
	/// <param name="bytes">The byte array to which to write the resulting bytes.</param>
	/// <param name="byteIndex">The index at which to start writing the resulting bytes.</param>
	/// <returns>The actual number of bytes written into <paramref name="bytes"/>.</returns>
	public sealed override int GetBytes(string s, byte[] bytes, int byteIndex)
		=> this.GetBytesCore(s, bytes, byteIndex);

	/// <summary>
	/// Decodes a sequence of bytes from the specified byte array into the specified string.
	/// </summary>
	/// <param name="bytes">The byte array containing the sequence of bytes to decode.</param>
	/// <param name="index">The index of the first byte to decode.</param>
	/// <param name="count">The number of bytes to decode.</param>
	/// <returns>A string containing the results of decoding the specified sequence of bytes.</returns>
	public sealed override string GetString(byte[] bytes, int index, int count)
		=> this.GetStringCore(bytes, index, count);

	#endregion

	#region Explicit methods

	private protected override int GetMaxByteCountCore(int charCount)
		=> this.encoding.GetMaxByteCount(charCount);

	private protected override int GetByteCountCore(string s)
		=> this.encoding.GetByteCount(s);

	/// <summary>
	/// A null string is treated as empty for the count, so zero characters are encoded instead of
	/// reading a length from null.
	/// </summary>
	private protected override int GetBytesCore(string s, byte[] bytes, int byteIndex)
		=> this.encoding.GetBytes(s, 0, (s ?? string.Empty).Length, bytes, byteIndex);

	private protected override string GetStringCore(byte[] bytes, int index, int count)
		=> this.encoding.GetString(bytes, index, count);

	#endregion

	#region Helper classes

	/// <summary>
	/// Wraps a system encoder fallback so every fallback is first reported and then delegated,
	/// leaving the produced output unchanged.
	/// </summary>
	private sealed class EncoderFallback : System.Text.EncoderFallback
	{
		private readonly System.Text.EncoderFallback fallback;
		private readonly PdfSystemEncoding encoding;

		public EncoderFallback(System.Text.EncoderFallback fallback, PdfSystemEncoding encoding)
		{
			this.fallback = fallback;
			this.encoding = encoding;
		}

		public override int MaxCharCount => this.fallback.MaxCharCount;

		public override System.Text.EncoderFallbackBuffer CreateFallbackBuffer()
			=> new EncoderFallbackBuffer(this.fallback.CreateFallbackBuffer(), this.encoding);

		/// <summary>
		/// Equality and hashing forward to the wrapped fallback so the clone compares like the
		/// original encoding's fallback.
		/// </summary>
		public override bool Equals(object obj)
			=> this.fallback.Equals(obj);

		public override int GetHashCode()
			=> this.fallback.GetHashCode();

		public override string ToString()
			=> this.fallback.ToString();

		private sealed class EncoderFallbackBuffer : System.Text.EncoderFallbackBuffer
		{
			private readonly System.Text.EncoderFallbackBuffer fallbackBuffer;
			private readonly PdfSystemEncoding encoding;

			public EncoderFallbackBuffer(System.Text.EncoderFallbackBuffer fallbackBuffer, PdfSystemEncoding encoding)
			{
				this.fallbackBuffer = fallbackBuffer;
				this.encoding = encoding;
			}

			public override int Remaining => this.fallbackBuffer.Remaining;

			public override bool Fallback(char charUnknown, int index)
			{
				// A single unknown character is reported with '\0' as its high surrogate, so the
				// hook sees the same shape as the surrogate-pair overload.
				PdfEncodingExtensions.OnEncoderFallback(this.encoding, '\0', charUnknown, index);
				return this.fallbackBuffer.Fallback(charUnknown, index);
			}

			public override bool Fallback(char charUnknownHigh, char charUnknownLow, int index)
			{
				PdfEncodingExtensions.OnEncoderFallback(this.encoding, charUnknownHigh, charUnknownLow, index);
				return this.fallbackBuffer.Fallback(charUnknownHigh, charUnknownLow, index);
			}

			public override char GetNextChar()
				=> this.fallbackBuffer.GetNextChar();

			public override bool MovePrevious()
				=> this.fallbackBuffer.MovePrevious();

			public override void Reset()
				=> this.fallbackBuffer.Reset();

			public override bool Equals(object obj)
				=> this.fallbackBuffer.Equals(obj);

			public override int GetHashCode()
				=> this.fallbackBuffer.GetHashCode();

			public override string ToString()
				=> this.fallbackBuffer.ToString();
		}
	}

	/// <summary>
	/// Decoder counterpart of EncoderFallback: reports the unknown bytes, then lets the wrapped
	/// fallback supply the replacement.
	/// </summary>
	private sealed class DecoderFallback : System.Text.DecoderFallback
	{
		private readonly System.Text.DecoderFallback fallback;
		private readonly PdfSystemEncoding encoding;

		public DecoderFallback(System.Text.DecoderFallback fallback, PdfSystemEncoding encoding)
		{
			this.fallback = fallback;
			this.encoding = encoding;
		}

		public override int MaxCharCount => this.fallback.MaxCharCount;

		public override System.Text.DecoderFallbackBuffer CreateFallbackBuffer()
			=> new DecoderFallbackBuffer(this.fallback.CreateFallbackBuffer(), this.encoding);

		private sealed class DecoderFallbackBuffer : System.Text.DecoderFallbackBuffer
		{
			private readonly System.Text.DecoderFallbackBuffer fallbackBuffer;
			private readonly PdfSystemEncoding encoding;

			public DecoderFallbackBuffer(System.Text.DecoderFallbackBuffer fallbackBuffer, PdfSystemEncoding encoding)
			{
				this.fallbackBuffer = fallbackBuffer;
				this.encoding = encoding;
			}

			public override int Remaining => this.fallbackBuffer.Remaining;

			public override bool Fallback(byte[] bytesUnknown, int index)
			{
				// The report happens before delegation so the hook sees the bytes even if the
				// wrapped fallback throws.
				PdfEncodingExtensions.OnDecoderFallback(this.encoding, bytesUnknown, index);
				return this.fallbackBuffer.Fallback(bytesUnknown, index);
			}

			public override char GetNextChar()
				=> this.fallbackBuffer.GetNextChar();

			public override bool MovePrevious()
				=> this.fallbackBuffer.MovePrevious();

			public override void Reset()
				=> this.fallbackBuffer.Reset();

			public override bool Equals(object obj)
				=> this.fallbackBuffer.Equals(obj);

			public override int GetHashCode()
				=> this.fallbackBuffer.GetHashCode();

			public override string ToString()
				=> this.fallbackBuffer.ToString();
		}
	}

	#endregion
}

#endregion

#region UTF16BEEncoding

/// <summary>
/// Represents the UTF-16 encoding of Unicode characters, using the big endian byte order.
/// </summary>
internal sealed class UTF16BEEncoding : PdfSystemEncoding
{
	/// <summary>
	/// Represents the UTF-16 encoding of Unicode characters, using the big endian byte order.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly UTF16BEEncoding Instance = new();

	/// <summary>
	/// Initializes a new instance of <see cref="UTF16BEEncoding"/> class.
	/// </summary>
	private UTF16BEEncoding() : base(new UnicodeEncoding(bigEndian: true, byteOrderMark: true, throwOnInvalidBytes: false))
	{
	}

	/// <summary>
	/// The unicode byte order mark to be written at the start of the byte representations.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly byte[] ByteOrderMark = Instance.encoding.GetPreamble();

	/// <summary>
	/// Two or more bytes per character, so the base GetBytes skips its one-byte-per-character
	/// capacity check.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected override bool IsSingleByte => false;

	#region Explicit methods

	/// <summary>
	/// The byte order mark is always written, so every count includes its length; for 3 characters
	/// this is 6 + 2 = 8 bytes.
	/// </summary>
	private protected override int GetMaxByteCountCore(int charCount)
		=> this.encoding.GetMaxByteCount(charCount) + ByteOrderMark.Length;

	private protected override int GetByteCountCore(string s)
		=> this.encoding.GetByteCount(s) + ByteOrderMark.Length;

	private protected override int GetBytesCore(string s, byte[] bytes, int byteIndex)
	{
		// The mark is written first at byteIndex and the text follows it, so the returned count
		// covers both.
		ByteOrderMark.CopyTo(bytes, byteIndex);
		return this.encoding.GetBytes(s, 0, (s ?? string.Empty).Length, bytes, byteIndex + ByteOrderMark.Length) + ByteOrderMark.Length;
	}

	private protected override string GetStringCore(byte[] bytes, int index, int count)
	{
		// Input is expected to start with the mark, which is skipped without being checked; 2
		// bytes that are only the mark decode to an empty string.
		count -= ByteOrderMark.Length;
		return (count != 0) ? this.encoding.GetString(bytes, index + ByteOrderMark.Length, count) : string.Empty;
	}

	#endregion

	public override string ToString() => "UTF-16 Big Endian encoding with leading byte order mark";

	/// <summary>
	/// Appends raw big endian UTF-16 code units without a mark and returns the number of characters
	/// appended; an odd trailing byte is not handled separately.
	/// </summary>
	internal static int Append(StringBuilder sb, GemBox.Binary.ByteArraySegment bytes)
	{
		for (int byteIndex = bytes.Offset, byteIndexAfter = bytes.NextOffset; byteIndex < byteIndexAfter; byteIndex += 2)
			sb.Append((char) ((bytes.Array[byteIndex] << 8) | bytes.Array[byteIndex + 1]));
		// Each character takes two bytes, so 6 bytes give 3 characters.
		return bytes.Count >> 1;
	}
}

#endregion

#region UTF8Encoding

/// <summary>
/// Represents the UTF-8 encoding of Unicode characters.
/// </summary>
internal sealed class UTF8Encoding : PdfSystemEncoding
{
	/// <summary>
	/// Represents the UTF-8 encoding of Unicode characters.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly UTF8Encoding Instance = new();

	/// <summary>
	/// Initializes a new instance of <see cref="UTF8Encoding"/> class.
	/// </summary>
	private UTF8Encoding() : base(new System.Text.UTF8Encoding(encoderShouldEmitUTF8Identifier: false, throwOnInvalidBytes: false))
	{
	}

	/// <summary>
	/// UTF-8 uses up to four bytes per character, so the single-byte capacity check does not apply.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected override bool IsSingleByte => false;

	public override string ToString() => "UTF-8 encoding";
}

#endregion
