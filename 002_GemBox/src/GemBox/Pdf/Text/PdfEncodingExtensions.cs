using System;

namespace GemBox.Pdf.Text {
	/// <summary>
	/// Provides a set of <b>static</b> (<b>Shared</b> in Visual Basic) methods for convenient working with <see cref="IPdfEncoding"/> objects.	
	/// </summary>
	public static class PdfEncodingExtensions {
		/// <summary>
		/// Encodes a character string into a new <see cref="byte"/> array.
		/// </summary>
		/// <param name="encoding">The character encoding used to encode <paramref name="s"/>.</param>
		/// <param name="s">The character string containing the characters to encode.</param>
		/// <returns>A new <see cref="byte"/> array that contains the results of encoding the specified character string.</returns>
		public static byte[] GetBytes(this IPdfEncoding encoding, ReadOnlySpan<char> s) {
			Guard.ThrowIfNull(encoding, nameof(encoding));

			// The array is sized exactly from GetByteCount, so an empty string gives an empty
			// array, which EncodeTo accepts at index 0.
			byte[] result = new byte[encoding.GetByteCount(s)];
			encoding.EncodeTo(s, result, 0);
			return result;
		}

		/// <summary>
		/// Decodes all the bytes from the specified byte array into a character string.
		/// </summary>
		/// <param name="encoding">The character encoding used to decode the bytes in <paramref name="bytes"/>.</param>
		/// <param name="bytes">The byte array containing the bytes to decode.</param>
		/// <returns>A character string containing the result of decoding the specified sequence of bytes.</returns>
		public static string GetString(this IPdfEncoding encoding, byte[] bytes) {
			Guard.ThrowIfNull(encoding, nameof(encoding));
			Guard.ThrowIfNull(bytes, nameof(bytes));

			return encoding.DecodeString(bytes, 0, bytes.Length);
		}

		internal static TextSpan2 AppendEncoded(this IStringEncoder encoding, BufferWriter writer, ReadOnlySpan<char> s) {
			// Capacity is reserved by character count before encoding, so GetCodeUnitCount must
			// return the maximum byte count.
			writer.EnsureCapacity(encoding.GetCodeUnitCount(s.Length));
			writer.WriteOffset += encoding.EncodeTo(s, writer.Buffer.Bytes, writer.WriteOffset);
			// Returns the bytes written since the segment start as a new segment.
			return writer.TakeSegment();
		}

		internal static string DecodeBytes(this IPdfEncoding encoding, ByteSegment segment) {
			// Encodings without the internal interface get a copied array; others decode in place
			// from the segment's buffer.
			if (encoding is not IStringEncoder strictDecoding)
				return encoding.DecodeString(segment.ToArray(), 0, segment.Count());

			return strictDecoding.DecodeString(segment.Array, segment.Offset, segment.Count());
		}

		internal static void NoOpCharRange(IPdfEncoding encoding, char char1, char char2, int index) {
		}

		internal static void NoOpByteBuffer(IPdfEncoding encoding, byte[] bytes, int byteIndex) {
		}
	}
}
