/*
 * Turns PDF basic objects into bytes in a ByteSinkBase, and subclasses supply how streams and
 * indirect references are written. WriteObject dispatches on ObjectType to one writer per kind and
 * recurses through arrays and dictionaries. The gap between tokens depends on the last byte in the
 * sink: WriteToken adds a space only after a regular character, and WriteEolIfNeeded adds a line
 * end only when the last byte is neither CR nor LF. Line-end bytes, digits, the number pattern and
 * several escaping choices come from the NumberFormatBase options. The writer owns the sink and
 * disposes it on Dispose or ReplaceSource.
 */
using System;

internal abstract class PdfContentWriter : System.IDisposable {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly NumberFormatBase options;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ByteSinkBase source;

	private protected PdfContentWriter(ByteSinkBase dataStream, NumberFormatBase configuration) {
		source = dataStream;
		options = configuration;
	}

	public NumberFormatBase GetOptions() {
		return options;
	}

	protected System.IO.Stream OpenStream() {
		return source.__nfca8c15f1cbce417f86411ea();
	}

	protected bool IsClosed() {
		return source == null;
	}

	protected abstract void WriteReference(GemBox.Pdf.Objects.PdfIndirectObjectIdentifier identifier);

	// Object streams.
	protected abstract void WriteStreamObject(GemBox.Pdf.Objects.PdfStream stream);

	// Arrays and dictionaries.
	protected virtual void WriteContainerHeader(GemBox.Pdf.Objects.PdfBasicContainer container) {
		// WriteArray and WriteDictionary call this before their opening bracket, so any output an
		// override writes comes first.
		container.ResetRefCount();
	}

	internal long GetSourceLength() {
		return source.__n88e00c2e428ca323de53bfd6();
	}

	protected int GetSourceOffset() {
		return source.__n3706bbc01e67e3656788d7a8();
	}

	protected int GetSourceCount() {
		return source.__ne7170c914867293edbc314b2();
	}

	protected void ReplaceSource(ByteSinkBase newDataStream) {
		// The old sink is disposed before it is replaced, so callers must not keep using it.
		source?.Dispose();
		source = newDataStream;
	}

	protected void SeekSource(long position) {
		source.__ncfc8a232df0474fcb7b2d3e8(position);
	}

// Methods (primitive writing).
	private byte GetLastByte() {
		return source.__n1cbd6c69440c495c97d3a5db();
	}

	protected void WriteByte(byte value) {
		source.__nd4e97f000d0a79a4b0a48f39(value);
	}

	protected void WriteSpace() {
		WriteByte((byte)' ');
	}

	protected void WriteSpaces(int count) {
		for (int i = 0; i < count; ++i) {
			WriteSpace();
		}
	}

	// NOTE:
	// Line break should be the second preference - use it only if line end is not allowed or in the case of spaces or tabs.
	protected void WriteNewlineBytes() {
		// options.Data holds one or two line-end bytes. Any bytes beyond the second are ignored,
		// and an empty array throws.
		var bytes = options.Data;

		WriteByte(bytes[0]);

		if (bytes.Length > 1) {
			WriteByte(bytes[1]);
		}
	}

	protected void WriteNewlineOrSpace() {
		var bytes = options.Data;

		// A one-byte line end is replaced by the first byte of TextCharacters.arme, a two-byte one
		// is written as is, and any other length writes nothing.
		switch (bytes.Length) {
			case 1:
				WriteByte(TextCharacters.arme[0]);
				break;
			case 2:
				WriteByte(bytes[0]);
				WriteByte(bytes[1]);
				break;
		}
	}

	protected void WriteSpaceThenNewline() {
		var bytes = options.Data;

		// A one-byte line end gets a space in front, so both cases emit exactly two bytes.
		switch (bytes.Length) {
		case 1:
			WriteByte((byte)' ');
			WriteByte(bytes[0]);
			break;
		case 2:
			WriteByte(bytes[0]);
			WriteByte(bytes[1]);
			break;
		}
	}

	protected void WriteComment2(string value) {
		WriteComment(value, GemBox.Pdf.Text.PdfEncoding.Byte, false);
	}

	/// <summary>
	/// With escapeLineEnd, line breaks in the text become backslash n or backslash r; otherwise
	/// each break starts a new comment line with %.
	/// </summary>
	protected void WriteComment(string value, GemBox.Pdf.Text.IPdfEncoding encoding, bool escapeLineEnd) {
		if (string.IsNullOrEmpty(value)) {
			return;
		}

		WriteByte((byte)'%');

		var valueBytes = GemBox.Pdf.Text.PdfEncodingExtensions.GetBytes(encoding, value.AsSpan());

		for (int i = 0; i < valueBytes.Length; ++i) {
			var b = valueBytes[i];

			switch (b) {
			case 10:
				if (escapeLineEnd) {
					WriteByte((byte)'\\');
					WriteByte((byte)'n');
					continue;
				}

				WriteNewlineBytes();
				WriteByte((byte)'%');
				continue;
			case 13:
				if (escapeLineEnd) {
					WriteByte((byte)'\\');
					WriteByte((byte)'r');
				} else {
					WriteNewlineBytes();
					WriteByte((byte)'%');
				}

				// CR LF counts as one break: 'a' CR LF 'b' gives %a, a line end, %b without
				// escaping, and %a\r\nb with it.
				int index = i + 1;
				if (index >= valueBytes.Length || valueBytes[index] != 10) {
					continue;
				}

				if (escapeLineEnd) {
					WriteByte((byte)'\\');
					WriteByte((byte)'n');
					i = index;
					continue;
				}

				i = index;
				continue;
			default:
				break;
			}

			WriteByte(b);
		}

		// The comment is closed with a line end unless its last byte already was one.
		WriteEolIfNeeded();
	}

// Methods (custom).
	protected void WriteSpaceIfRegular() {
		// Only a regular last byte forces a space, which keeps the next token from running into
		// it.
		if (TextCharacters.IsRegularChar(GetLastByte())) {
			WriteSpace();
		}
	}

	protected void WriteSpaceIfDelimiter() {
		if (!TextCharacters.IsSpecialChar(GetLastByte())) {
			WriteSpace();
		}
	}

	internal void WriteEolIfNeeded() {
		// Repeated calls add at most one line break, because the break itself becomes the last
		// byte.
		switch (GetLastByte()) {
		case 10:
		case 13:
			break;
		default:
			WriteNewlineBytes();
			break;
		}
	}

	protected void WriteToken(string value) {
		WriteToken(value.AsSpan());
	}

	protected void WriteToken(System.ReadOnlySpan<char> value) {
		WriteSpaceIfRegular();
		WriteChars(value);
	}

	protected void WriteLine(string value) {
		WriteLine(value.AsSpan());
	}

	protected void WriteLine(System.ReadOnlySpan<char> value) {
		WriteEolIfNeeded();
		WriteChars(value);
	}

	private void WriteChars(System.ReadOnlySpan<char> value) {
		for (int i = 0; i < value.Length; ++i) {
			var c = value[i];
			// We don't support characters out of the ASCII.
			WriteByte((byte)c);
		}
	}

	private void WriteNull() {
		WriteToken(ResourceStrings.ResolveString(1898330677));
	}

	protected void WriteBoolean(GemBox.Pdf.Objects.PdfBoolean value) {
		WriteToken(value.Value ? ResourceStrings.ResolveString(1898379135) : ResourceStrings.ResolveString(1898379109));
	}

	protected void WriteNumber(GemBox.Pdf.Objects.PdfNumber number) {
		if (number.IsInteger) {
			WriteInteger((GemBox.Pdf.Objects.PdfInteger)number);
		} else {
			WriteNumber(number.Value);
		}
	}

	protected void WriteNumber(double value) {
		// The value is rounded halves away from zero and then written in the narrowest exact
		// integer form. With 0 digits 2.5 writes 3, while with 2 digits 1.25 stays fractional and
		// goes to WriteDouble.
		var rounded = System.Math.Round(value, options.Digits, System.MidpointRounding.AwayFromZero);

		int integerValue = (int)rounded;
		if (rounded == integerValue) {
			WriteInt32(integerValue);
			return;
		}

		long longValue = (long)rounded;
		if (rounded == longValue) {
			WriteInt64(longValue);
			return;
		}

		WriteDouble(rounded);
	}

	protected void WriteInteger(GemBox.Pdf.Objects.PdfInteger value) {
		if (value.__n31a37bbd95f7ae51216392a9()) {
			WriteInt64(value.bosh());
		} else {
			WriteInt32(value.Value);
		}
	}

	internal void WriteInt32(int value) {
		WriteInt32(value, null);
	}

	protected void WriteInt32(int value, string format) {
		// A null format means the general format, and 32 characters exceed any 32-bit integer
		// text. A failed format throws InvalidDataException.
		System.Span<char> chars = stackalloc char[32];
		if (!value.TryFormat(chars, out int charsWritten, format.AsSpan(), System.Globalization.NumberFormatInfo.InvariantInfo)) {
			throw new System.IO.InvalidDataException();
		}
		chars = chars.Slice(0, charsWritten);

		WriteToken(chars);
	}

	internal void WriteInt64(long value) {
		WriteInt64(value, null);
	}

	protected void WriteInt64(long value, string format) {
		System.Span<char> chars = stackalloc char[32];
		if (!value.TryFormat(chars, out int charsWritten, format.AsSpan(), System.Globalization.NumberFormatInfo.InvariantInfo)) {
			throw new System.IO.InvalidDataException();
		}
		chars = chars.Slice(0, charsWritten);

		WriteToken(chars);
	}

	private void WriteDouble(double value) {
		System.Span<char> chars = stackalloc char[32];
		// Invariant culture keeps the decimal separator a dot whatever the current culture.
		if (!value.TryFormat(chars, out int charsWritten, options.Pattern.AsSpan(), System.Globalization.NumberFormatInfo.InvariantInfo)) {
			throw new System.IO.InvalidDataException();
		}
		chars = chars.Slice(0, charsWritten);

		WriteToken(chars);

		// A result of 19 or more characters with no dot, outside the long range, gets a resource
		// string appended with no separator.
		if (chars.Length >= 19 && chars.LastIndexOf('.') < 0) {
			const long MaximumLongValue = 9223372036854775807;

			if (value > MaximumLongValue || value < -MaximumLongValue) {
				WriteChars(ResourceStrings.ResolveString(1898130831).AsSpan());
			}
		}
	}

	protected void WriteName(GemBox.Pdf.Objects.PdfName value) {
		WriteByte((byte)'/');

		// An empty name is written as a slash followed by a space.
		var valueBytes = value.__n004fb3ac266f947c471777a5();
		if (valueBytes.jfx == valueBytes.jfy) {
			WriteSpace();
			return;
		}

		for (int i = valueBytes.jfx; i < valueBytes.jfy; ++i) {
			var b = valueBytes.jfz[i];

			// Whitespace, delimiters and # itself are escaped as #XX so the name cannot end early
			// or be misread; for example, A space B becomes /A#20B.
			switch ((int)b) {
			case 0:
			case 9:
			case 10:
			case 12:
			case 13:
			case 32:
			case 35:
			case 37:
			case 40:
			case 41:
			case 47:
			case 60:
			case 62:
			case 91:
			case 93:
			case 123:
			case 125:
				WriteEscapedNameByte(b);
				break;
			default:
				// Bytes outside 33 to 126 are written raw only when options.IsZeroHidden() is
				// false.
				if (b >= 33 && b <= 126) {
					// Byte can directly be written.
					WriteByte(b);
				} else if (!options.IsZeroHidden()) {
					WriteByte(b);
				} else {
					WriteEscapedNameByte(b);
				}
				break;
			}
		}
	}

	private void WriteEscapedNameByte(byte value) {
		WriteByte((byte)'#');
		// The high nibble is written first, so 0x20 becomes #20; each digit gets the flag from
		// options.IsNegativeHidden().
		WriteByte(TextCharacters.ToHexDigit(value >> 4, options.IsNegativeHidden()));
		WriteByte(TextCharacters.ToHexDigit(value & 15, options.IsNegativeHidden()));
	}

	protected void WriteString(GemBox.Pdf.Objects.PdfString value) {
		var valueBytes = value.__n004fb3ac266f947c471777a5();
		// TransformBytes runs before the form is chosen, so an override affects literal and
		// hexadecimal output alike; any other form writes nothing.
		valueBytes = TransformBytes(valueBytes);

		switch (value.Form) {
		case GemBox.Pdf.Objects.PdfStringForm.Literal:
			WriteLiteralString(valueBytes);
			break;
		case GemBox.Pdf.Objects.PdfStringForm.Hexadecimal:
			WriteHexString(valueBytes, options.IsNegativeHidden(), false);
			break;
		}
	}

	protected virtual ByteSegment TransformBytes(ByteSegment valueBytes) {
		return valueBytes;
	}

	private void WriteLiteralString(ByteSegment value) {
		WriteByte((byte)'(');

		for (int i = value.jfx; i < value.jfy; ++i) {
			var b = value.jfz[i];

			switch (b) {
			// A parenthesis is escaped only when unmatched: in a(b)c both pass through, but in a(b
			// the opening one becomes \(.
			case 40:
				if (HasBalancedClosing(value, i)) {
					// Opening parenthesis is allowed if balanced.
					WriteByte(b);
				} else {
					WriteByte((byte)'\\');
					WriteByte(b);
				}
				continue;
			case 41:
				if (HasBalancedOpening(value, i)) {
					// Closing parenthesis is allowed if balanced.
					WriteByte(b);
				} else {
					WriteByte((byte)'\\');
					WriteByte(b);
				}
				continue;
			case 92:
				WriteByte((byte)'\\');
				WriteByte(b);
				continue;
			case 13:
				// When reading of a CR (\r) and a LF (\n), it is read as a CR. Use \r to get maximum consistency.
				WriteByte((byte)'\\');
				WriteByte((byte)'r');
				continue;
			default:
				if (b >= 32 && b <= 126) {
					// Byte can directly be written.
					WriteByte(b);
					break;
				}

				// Other non-printable bytes are escaped only when options.IsTextVisible() is true,
				// and are written raw otherwise.
				if (options.IsTextVisible()) {
					WriteByte((byte)'\\');

					switch (b) {
						case 10:
							WriteByte((byte)'n');
							continue;
						case 9:
							WriteByte((byte)'t');
							continue;
						case 8:
							WriteByte((byte)'b');
							continue;
						case 12:
							WriteByte((byte)'f');
							continue;
						default:
							// Octal code.
							int octalCode = b & 7;
							if (b > 0) {
								b >>= 3;
								int octalCode1 = b & 7;
								if (b > 0) {
									b >>= 3;
									int octalCode2 = b & 7;
									if (octalCode2 > 0) {
										WriteByte((byte)(octalCode2 + '0'));
										WriteByte((byte)(octalCode1 + '0'));
										WriteByte((byte)(octalCode + '0'));
										continue;
									}

									if (IsOctalDigitAt(value, i + 1)) {
										WriteByte((byte)'0');
									}
									WriteByte((byte)(octalCode1 + '0'));
									WriteByte((byte)(octalCode + '0'));
									continue;
								}

								if (IsOctalDigitAt(value, i + 1)) {
									WriteByte((byte)'0');
									WriteByte((byte)'0');
								}
								WriteByte((byte)(octalCode + '0'));
								continue;
							}

							if (IsOctalDigitAt(value, i + 1)) {
								WriteByte((byte)'0');
								WriteByte((byte)'0');
							}
							WriteByte((byte)'0');
							continue;
					} // switch.
				}
				else {
					WriteByte(b);
				}
				break;
			} // switch.
		}

		WriteByte((byte)')');
	}

	// Parentheses have to be balanced when not escaped.
	private static bool HasBalancedClosing(ByteSegment bytes, int index) {
		// Counts nesting forward from the opening parenthesis until depth returns to zero; for
		// ((a), the first byte returns false.
		int parentheses = 0;

		for (int j = index; j < bytes.jfy; ++j) {
			switch (bytes.jfz[j]) {
			case 40:
				++parentheses;
				break;
			case 41:
				--parentheses;
				if (parentheses == 0) {
					return true;
				}
				break;
			}
		}

		return false;
	}

	private static bool HasBalancedOpening(ByteSegment bytes, int index) {
		int parentheses = 0;

		// Mirrors HasBalancedClosing, scanning backward from the closing parenthesis to the
		// segment start.
		for (int j = index; j >= bytes.jfx; --j) {
			var b = bytes.jfz[j];

			if (b == 40) {
				--parentheses;
				if (parentheses == 0) {
					return true;
				}
			}
			else if (b == 41) {
				++parentheses;
			}
		}

		return false;
	}

	private static bool IsOctalDigitAt(ByteSegment valueBytes, int index) {
		if (index < valueBytes.jfy) {
			var b = valueBytes.jfz[index];
			return b >= '0' && b <= '7';
		}

		return false;
	}

	internal void WriteHexString(ByteSegment value, bool hexadecimalLetterCase, bool preventShortening) {
		WriteByte((byte)'<');

		int i;
		byte b;

		// All bytes but the last are written as two digits, and the last one is handled apart so
		// that a trailing zero digit can be dropped. Bytes AB 10 give <AB1>, and an empty segment
		// gives <>.
		int last = value.jfy - 1;
		for (i = value.jfx; i < last; ++i) {
			b = value.jfz[i];
			WriteByte(TextCharacters.ToHexDigit(b >> 4, hexadecimalLetterCase));
			WriteByte(TextCharacters.ToHexDigit(b & 15, hexadecimalLetterCase));
		}

		if (i == value.jfy - 1) {
			b = value.jfz[i];
			WriteByte(TextCharacters.ToHexDigit(b >> 4, hexadecimalLetterCase));

			var value2 = b & 15;
			if (value2 != 0) {
				WriteByte(TextCharacters.ToHexDigit(value2, hexadecimalLetterCase));
			}
			else if (options.HasLeadingSign || preventShortening) {
				WriteByte(TextCharacters.ToHexDigit(value2, hexadecimalLetterCase));
			}
		}

		WriteByte((byte)'>');
	}

	protected void WriteArray(GemBox.Pdf.Objects.PdfArray value) {
		WriteContainerHeader(value);

		WriteByte((byte)'[');

		for (int i = 0; i < value.Count; ++i) {
			WriteObject(value[i]);
		}

		WriteByte((byte)']');
	}

	protected virtual void WriteDictionary(GemBox.Pdf.Objects.PdfDictionary value) {
		WriteContainerHeader(value);

		WriteByte((byte)'<');
		WriteByte((byte)'<');

		foreach (var item in value) {
			WriteDictionaryEntry(item);
		}

		WriteByte((byte)'>');
		WriteByte((byte)'>');
	}

	protected void WriteDictionaryEntry(GemBox.Pdf.Objects.PdfDictionaryEntry value) {
		WriteName(value.Key);
		WriteObject(value.Value);
	}

	protected void WriteObject(GemBox.Pdf.Objects.PdfBasicObject value) {
		// A type with no case here writes nothing, and an indirect object is written as a
		// reference through WriteReference rather than in full.
		switch (value.ObjectType) {
		case GemBox.Pdf.Objects.PdfBasicObjectType.Null:
			WriteNull();
			break;
		case GemBox.Pdf.Objects.PdfBasicObjectType.Boolean:
			WriteBoolean((GemBox.Pdf.Objects.PdfBoolean)value);
			break;
		case GemBox.Pdf.Objects.PdfBasicObjectType.Number:
			WriteNumber((GemBox.Pdf.Objects.PdfNumber)value);
			break;
		case GemBox.Pdf.Objects.PdfBasicObjectType.Name:
			WriteName((GemBox.Pdf.Objects.PdfName)value);
			break;
		case GemBox.Pdf.Objects.PdfBasicObjectType.String:
			WriteString((GemBox.Pdf.Objects.PdfString)value);
			break;
		case GemBox.Pdf.Objects.PdfBasicObjectType.Array:
			WriteArray((GemBox.Pdf.Objects.PdfArray)value);
			break;
		case GemBox.Pdf.Objects.PdfBasicObjectType.Dictionary:
			WriteDictionary((GemBox.Pdf.Objects.PdfDictionary)value);
			break;
		case GemBox.Pdf.Objects.PdfBasicObjectType.Stream:
			WriteStreamObject((GemBox.Pdf.Objects.PdfStream)value);
			break;
		case GemBox.Pdf.Objects.PdfBasicObjectType.IndirectObject:
			WriteReference(((GemBox.Pdf.Objects.PdfIndirectObject)value).Id);
			break;
		}
	}

	protected virtual void Dispose2(bool disposing) {
		// After the first call source is null and IsClosed is true, so later calls do nothing.
		if (disposing && !IsClosed()) {
			source.Dispose();
			source = null;
		}
	}

	public void Dispose() {
		Dispose2(true);
		System.GC.SuppressFinalize(this);
	}
}
