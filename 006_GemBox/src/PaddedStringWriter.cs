using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using GemBox.Document;

internal sealed class PaddedStringWriter : BinaryWriter {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Encoding Encoding;

	public PaddedStringWriter(Stream output)
		: base(output) {
		SetEncoding(Encoding.UTF8);
	}
	public PaddedStringWriter(Stream output, Encoding encoding)
		: base(output, encoding) {

		SetEncoding(encoding);
	}

	public Encoding GetEncoding() {
		return Encoding;
	}
	public void SetEncoding(Encoding value) {

		Encoding = value;
	}

	public void WritePaddedString(string str, Encoding encoding, bool length, bool nullful, int size) {

		// An empty string writes only a zero Int32 prefix, or a single encoded null char when
		// there is no prefix; a null str throws here.
		if (str.Length == 0) {
			if (length)
				Write(0);
			else if (nullful)
				Write('\0');
			return;
		}

		#region Conversion and writing

		byte[] bytes = null;
		var pool = ArrayPool<byte>.Shared;

		int count;
		// Four bytes per UTF-16 char plus one covers UTF-8, UTF-16 and UTF-32 output, so GetBytes
		// cannot overflow the rented buffer; Rent may return a larger array, so only count bytes
		// are written.
		var maxCount = str.Length * 4 + 1;
		bytes = pool.Rent(maxCount);

		try {
			if (encoding == null)
				encoding = GetEncoding();

			count = encoding.GetBytes(str, 0, str.Length, bytes, 0);
			if (length) {
				// The prefix counts units of size bytes, not bytes: with count 10, size 2 and
				// nullful it writes 6. size of zero throws here.
				Write(count / size + (nullful ? 1 : 0));
			}

			Write(bytes, 0, count);

			// Write null character.
			if (nullful)
				for (int i = 0; i < size; i++)
					Write((byte)0);

		} finally {
			// Buffer contents are not cleared on return, so encoded text stays in the shared pool.
			pool.Return(bytes, clearArray: false);
		}

		#endregion
	}
}
