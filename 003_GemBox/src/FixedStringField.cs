using System.Text;

/// <summary>
/// A string stored as a 32-bit length followed by its encoded bytes.
/// </summary>
internal sealed class FixedStringField {

	/// <summary>
	/// Stored bytes include the terminator added by SetString.
	/// </summary>
	private byte[] bytes;

	/// <summary>
	///  Constructs the field by reading it from the specified data.
	/// </summary>
	public FixedStringField(byte[] data, int offset) {
		//obtain the length of the record.
		int strlength = LittleEndianHelper.ReadInt32(data, offset);
		offset += 4; // skip length field
		bytes = LittleEndianHelper.ReadBytes(data, offset, strlength);

		// A missing trailing zero only logs a warning; the bytes are kept as read.
		if (strlength != 0 && bytes[strlength - 1] != 0) {
			System.Console.WriteLine(StringTable.GetLabel(-535635120) + offset + StringTable.GetLabel(-535635095));
		}
	}

	/// <summary>
	/// Constructs the field from the specified string and encoding.
	/// </summary>
	public FixedStringField(string str, int encoding) => this.SetString(str, encoding);

	/// <summary>
	/// Retrieves the contents of the field.
	/// </summary>
	/// <param name="encoding">-1 for UTF-8, else the code page of the encoding.</param>
	/// <returns>The contents of the field, up to the first '\0'.</returns>
	public string GetString2(int encoding) {
		string retval;
		if (encoding == -1) {
			retval = System.Text.Encoding.UTF8.GetString(bytes);
		} else {
			var z = System.Text.Encoding.GetEncoding(encoding);
			retval = z.GetString(bytes);
		}

		// there may be some leftover garbage after the \0. Blast it away.
		int endOfString = retval.IndexOf('\0');
		// Text after the first '\0' is dropped, so a string that itself contains '\0' comes back
		// cut short.
		if (endOfString != -1) {
			return retval.Substring(0, endOfString);
		}
		return retval;
	}

	/// <summary>
	/// Retrieves the total size of the field, including the length field.
	/// </summary>
	public int GetSize() => 4 + bytes.Length;

	/// <summary>
	/// Sets the contents of the field from the specified string and encoding.
	/// </summary>
	public void SetString(string str, int encoding) {
		if (encoding == -1) {
			// The string-table suffix is encoded with the text, so the byte count depends on the
			// encoding.
			this.bytes = System.Text.Encoding.UTF8.GetBytes(str + StringTable.GetLabel(-535591600));
		} else {
			var z = System.Text.Encoding.GetEncoding(encoding);
			this.bytes = z.GetBytes(str + StringTable.GetLabel(-535591600));
		}
	}

	/// <summary>
	///  Writes the length and the contents of the field to the supplied stream.
	/// </summary>
	/// <returns>The number of bytes written.</returns>
	public int WriteTo(System.IO.Stream out1) {
		//First the length
		LittleEndianHelper.WriteInt32(bytes.Length, out1);
		out1.Write(bytes, 0, bytes.Length);
		// Return value equals GetSize: 4 + byte count.
		return 4 + bytes.Length;
	}
}
