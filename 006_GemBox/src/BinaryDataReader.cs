/// <summary>Reads binary data with a configurable default text encoding.</summary>
internal sealed class BinaryDataReader : global::System.IO.BinaryReader {
	#region Public Methods

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private global::System.Text.Encoding defaultEncoding;

	/// <summary>
	/// UTF-8 serves both as the base reader's character encoding and as the default for the string
	/// helpers.
	/// </summary>
	public BinaryDataReader(global::System.IO.Stream stream)
		: this(stream, global::System.Text.Encoding.UTF8) {
		SetEncoding(global::System.Text.Encoding.UTF8);
	}

	public BinaryDataReader(global::System.IO.Stream stream, global::System.Text.Encoding encoding)
		: base(stream, encoding) {
		SetEncoding(encoding);
	}

	public global::System.Text.Encoding GetEncoding() {
		return defaultEncoding;
	}

	public void SetEncoding(global::System.Text.Encoding encoding) {
		defaultEncoding = encoding;
	}

	/// <summary>
	/// Saves and restores the stream position around the read, which lets a caller peek. This needs
	/// a seekable stream, and if the delegate throws, the position is not restored.
	/// </summary>
	public T ReadAtPosition<T>(global::System.Func<T> value) {
		var position = BaseStream.Position;
		var result = value.Invoke();
		BaseStream.Position = position;
		return result;
	}

	public global::System.Guid ReadGuid() {
		var arrayPool = global::System.Buffers.ArrayPool<byte>.Shared;
		// The pool may hand back more than 16 bytes; only the first 16 are read and used.
		var buffer = arrayPool.Rent(16);

		try {
			BaseStream.ReadExactly(buffer, 0, 16);
			// The first four bytes form a little-endian int, and the next two pairs form
			// little-endian shorts. For example, bytes 01 02 03 04 give 0x04030201. The last eight
			// bytes are taken in stream order.
			var first = (buffer[3] << 24) | (buffer[2] << 16) | (buffer[1] << 8) | buffer[0];
			var second = (short)((buffer[5] << 8) | (buffer[4]));
			var third = (short)((buffer[7] << 8) | (buffer[6]));
			var b8 = buffer[8];
			var b9 = buffer[9];
			var b10 = buffer[10];
			var b11 = buffer[11];
			var b12 = buffer[12];
			var b13 = buffer[13];
			var b14 = buffer[14];
			var b15 = buffer[15];

			return new global::System.Guid(first, second, third, b8, b9, b10, b11, b12, b13, b14, b15);
		} finally {
			arrayPool.Return(buffer);
		}
	}

	/// <summary>
	/// value counts characters, not bytes: 5 characters with bytesInChar 2 read 10 bytes. Zero
	/// returns an empty string without reading. Trailing NULs are trimmed only when the last
	/// character is NUL, and embedded NULs stay.
	/// </summary>
	public string ReadFixedString(uint value, global::System.Text.Encoding encoding, int bytesInChar) {
		if (value == 0)
			return string.Empty;

		var arrayPool = global::System.Buffers.ArrayPool<byte>.Shared;
		var byteCount = (int)value * bytesInChar;
		var buffer = arrayPool.Rent(byteCount);

		try {
			BaseStream.ReadExactly(buffer, 0, byteCount);
			var result = (encoding ?? GetEncoding()).GetString(buffer, 0, byteCount);

			if (result[result.Length - 1] == '\0')
				result = result.TrimEnd('\0');

			return result;
		} finally {
			arrayPool.Return(buffer);
		}
	}

	/// <summary>
	/// The 4-byte little-endian prefix gives the character count that ReadFixedString multiplies by
	/// bytesInChar.
	/// </summary>
	public string ReadLengthPrefixedString(global::System.Text.Encoding encoding, int bytesInChar) {
		var length = ReadUInt32();
		return ReadFixedString(length, encoding, bytesInChar);
	}

	/// <summary>
	/// Reads until a zero byte, which is consumed but not included. If the stream ends first,
	/// ReadByte throws.
	/// </summary>
	public string ReadNullTerminatedString(global::System.Text.Encoding encoding) {
		var arrayPool = global::System.Buffers.ArrayPool<byte>.Shared;
		// The rented buffer has at least 1024 bytes, and is replaced by a larger one when full.
		var buffer = arrayPool.Rent(1024);

		try {
			var i = 0;

			while (true) {
				var b = ReadByte();

				if (b == '\0')
					break;

				// When the buffer is full, the bytes move to a rented buffer at least twice as
				// large, for example from 1024 to 2048 or more. The old buffer goes back to the
				// pool, so only the current one is returned in finally.
				if (i == buffer.Length) {
					var larger = arrayPool.Rent(buffer.Length * 2);
					global::System.Buffer.BlockCopy(buffer, 0, larger, 0, i);
					arrayPool.Return(buffer);
					buffer = larger;
				}

				buffer[i++] = b;
			}

			return (encoding ?? GetEncoding()).GetString(buffer, 0, i);
		} finally {
			arrayPool.Return(buffer);
		}
	}

	[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Might take significant time and should not be a property.")]
	private byte ReadByteCore() {
		return ReadByte();
	}

	[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Might take significant time and should not be a property.")]
	private ushort ReadUInt16Core() {
		return ReadUInt16();
	}

	[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Might take significant time and should not be a property.")]
	private uint ReadUInt32Core() {
		return ReadUInt32();
	}

	#endregion
}
