/*
 * Parses PDF object syntax from a byte source: whitespace and % comments, keywords, numbers,
 * names, literal and hexadecimal strings, arrays, dictionaries and indirect references, with
 * ReadObject dispatching on the first byte of a value. Every read goes through PeekByte and
 * ReadByte over the current ByteSource2. Names and strings collect in two byte buffers taken from
 * the ResourceOwner, and tokens and comment text collect in one shared StringBuilder. Errors go
 * through RaiseError, which notifies the owner and then either throws or writes a handler-chosen
 * byte into the source so the calling loop looks at it again. Owner flags choose lenient handling
 * of repeated signs, malformed name escapes and duplicate keys, and how comments are skipped.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

internal abstract partial class ObjectParserBase : IDisposable
{
	/// <summary>
	/// Supplies the option flags read throughout parsing, the two byte buffers, and the target that
	/// NotifyError reports to.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ResourceOwner owner;
	/// <summary>
	/// Replaced by ReplaceSource and set to null by ReleaseSource; IsSourceClosed tests for that
	/// null.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ByteSource2 source;
	/// <summary>
	/// Collects the decoded bytes of the name being read; it is the owner's primary buffer, so
	/// CreateName decides whether it is rewound.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ByteBuffer nameBuffer;
	/// <summary>
	/// Collects the decoded bytes of literal and hex strings; ReadHexBody, MatchAt and AppendBytes
	/// all write into this same buffer.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ByteBuffer stringBuffer;

	/// <summary>
	/// Builds the object for an object-number/generation pair; a null result becomes a null value
	/// in arrays, and a dictionary entry with that null value is dropped.
	/// </summary>
	protected abstract IndirectObject CreateReference(ColumnIndex index);

	/// <summary>
	/// Shared scratch for ReadToken and ReadPercentComment; both empty it through ToStringAndClear,
	/// so text never leaks from one call into the next.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected readonly StringBuilder textBuilder = new StringBuilder();

	/// <summary>
	/// The name and string buffers are taken from the owner, not created here.
	/// </summary>
	private protected ObjectParserBase(ByteSource2 source, ResourceOwner owner)
	{
		this.source = source;
		this.owner = owner;
		nameBuffer = owner.ownedPrimary;
		stringBuffer = owner.ownedSecondary;
	}

	public ResourceOwner GetOptions()
	{
		return owner;
	}

	protected Stream OpenStream()
	{
		return source.GetBaseStream();
	}

	protected bool IsSourceClosed()
	{
		return source == null;
	}

	/// <summary>
	/// Hook called once an array or dictionary has read its closing delimiter; the base version
	/// only resets the container's depth.
	/// </summary>
	protected virtual void FinishContainer(DataNode2 container)
	{
		container.ResetDepth();
	}

	internal long GetPosition()
	{
		return source.GetPosition();
	}

	protected int GetLineNumber()
	{
		return source.GetLineNumber();
	}

	protected int GetColumnNumber()
	{
		return source.GetColumnNumber();
	}

	/// <summary>
	/// The old source is disposed before the swap, so the parser must be its only user.
	/// </summary>
	protected void ReplaceSource(ByteSource2 newSource)
	{
		source?.Dispose();
		source = newSource;
	}

	/// <summary>
	/// Positions taken from GetPosition can be restored this way; TryReadKeyword and MatchAt depend
	/// on it.
	/// </summary>
	protected void SeekTo(long position)
	{
		source.SetPosition(position);
	}

	/// <summary>
	/// Any negative value from the source goes through PeekEndOfInput. Callers test for -1 as end
	/// of input, so an override can report something else there. ReadByte has no such hook.
	/// </summary>
	internal int PeekByte()
	{
		int value = source.Peek();
		if (value < 0)
		{
			return PeekEndOfInput();
		}
		return value;
	}

	protected virtual int PeekEndOfInput()
	{
		return -1;
	}

	protected int ReadByte()
	{
		return source.Read();
	}

	/// <summary>
	/// Loops until the expected character is consumed: when RaiseError returns, the handler has put
	/// a byte into the source, and the loop checks it again. A replacement that still does not
	/// match raises the error once more.
	/// </summary>
	protected void ExpectChar(char expected, string message, int errorCode)
	{
		while (true)
		{
			if (PeekByte() == expected)
			{
				ReadByte();
				return;
			}
			RaiseError(message, PeekByte(), expected.ToString(), errorCode);
		}
	}

	protected void ExpectSpace(string message, int errorCode)
	{
		ExpectChar(' ', message, errorCode);
	}

	/// <summary>
	/// Called with '%' as the next byte, which the first ReadByte drops. It stops after LF or at
	/// end of input, and on CR it also takes one following LF, so CRLF counts as a single line end.
	/// </summary>
	private void SkipComment()
	{
		ReadByte();
		while (true)
		{
			int value = ReadByte();
			if (value == -1 || value == '\n')
			{
				return;
			}
			if (value == '\r')
			{
				break;
			}
		}
		if (PeekByte() == '\n')
		{
			ReadByte();
		}
	}

	protected void SkipSpaces()
	{
		while (PeekByte() == ' ')
		{
			ReadByte();
		}
	}

	/// <summary>
	/// Consumes at most one line end: LF, CR, or CR followed by LF. Any other byte is left in
	/// place.
	/// </summary>
	protected void SkipLineEnd()
	{
		int value = PeekByte();
		if (value == '\n')
		{
			ReadByte();
		}
		else if (value == '\r')
		{
			ReadByte();
			if (PeekByte() == '\n')
			{
				ReadByte();
			}
		}
	}

	/// <summary>
	/// Returns an empty string, consuming nothing, when no '%' is next. Otherwise it gathers the
	/// comment text without the '%' or the line end, casting each byte to a char.
	/// </summary>
	protected virtual string ReadPercentComment()
	{
		if (PeekByte() != '%')
		{
			return string.Empty;
		}
		ReadByte();
		while (true)
		{
			int value = ReadByte();
			if (value == -1 || value == '\n')
			{
				return TextHelper.ToStringAndClear(textBuilder);
			}
			if (value == '\r')
			{
				if (PeekByte() == '\n')
				{
					ReadByte();
				}
				return TextHelper.ToStringAndClear(textBuilder);
			}
			textBuilder.Append((char)value);
		}
	}

	/// <summary>
	/// Skips the six PDF whitespace bytes (NUL, tab, LF, FF, CR, space) and any number of comments.
	/// The isEnabledThird flag picks SkipComment, which does no buffering, over ReadPercentComment,
	/// whose text is thrown away here.
	/// </summary>
	internal void SkipWhitespaceAndComments()
	{
		while (true)
		{
			switch (PeekByte())
			{
				case 0:
				case '\t':
				case '\n':
				case '\f':
				case '\r':
				case ' ':
					ReadByte();
					continue;
				case '%':
					if (owner.isEnabledThird)
					{
						SkipComment();
					}
					else
					{
						ReadPercentComment();
					}
					continue;
			}
			return;
		}
	}

	/// <summary>
	/// Matches the keyword byte by byte and passes the failing index to the message. After a full
	/// match, a regular character next to it is an error, so a longer token that merely begins with
	/// the keyword is rejected.
	/// </summary>
	protected void ExpectKeyword(string keyword, int errorCode)
	{
		for (int i = 0; i < keyword.Length; i++)
		{
			int current = PeekByte();
			if (current != keyword[i])
			{
				RaiseError(MessageFormatter2.FormatUnexpectedCharacter(ByteClassifier.ToChar(current), i, keyword), current, keyword[i].ToString(), errorCode);
			}
			ReadByte();
		}
		int next = PeekByte();
		if (ByteClassifier.IsRegular(next))
		{
			RaiseError(MessageFormatter2.FormatUnexpectedAfterKeyword(ByteClassifier.ToChar(next), keyword), next, StringTable.GetString(-1061120810), errorCode);
		}
	}

	/// <summary>
	/// Lookahead that rewinds to the saved position on a mismatch, or always when rewind is true. A
	/// match followed by a regular character counts as a mismatch.
	/// </summary>
	protected bool TryReadKeyword(string keyword, bool rewind)
	{
		long position = GetPosition();
		bool matched = true;
		for (int i = 0; i < keyword.Length; i++)
		{
			if (PeekByte() != keyword[i])
			{
				matched = false;
				break;
			}
			ReadByte();
		}
		if (ByteClassifier.IsRegular(PeekByte()))
		{
			matched = false;
		}
		if (!matched || rewind)
		{
			SeekTo(position);
		}
		return matched;
	}

	/// <summary>
	/// Gathers regular bytes up to the next whitespace or delimiter and casts each byte to a char;
	/// it returns an empty string when none is there.
	/// </summary>
	protected string ReadToken()
	{
		while (ByteClassifier.IsRegular(PeekByte()))
		{
			textBuilder.Append((char)ReadByte());
		}
		return TextHelper.ToStringAndClear(textBuilder);
	}

	private PdfValue ReadNull()
	{
		ExpectKeyword(StringTable.GetString(-1060889662), 29);
		return PdfValue.GetNull();
	}

	/// <summary>
	/// The value must begin with 'f' or 't'; any other first byte returns null without reading
	/// anything.
	/// </summary>
	private BooleanValue ReadBoolean()
	{
		switch (PeekByte())
		{
			case 'f':
				ExpectKeyword(StringTable.GetString(-1060646218), 22);
				return BooleanValue.GetFalse();
			case 't':
				ExpectKeyword(StringTable.GetString(-1060646232), 22);
				return BooleanValue.GetTrue();
			default:
				return null;
		}
	}

	/// <summary>
	/// Input after a number must be end of input, a whitespace byte or one of the delimiters listed
	/// here.
	/// </summary>
	private static bool IsNumberTerminator(int value)
	{
		switch (value)
		{
			case -1:
			case 0:
			case '\t':
			case '\n':
			case '\f':
			case '\r':
			case ' ':
			case '%':
			case '(':
			case ')':
			case '/':
			case '<':
			case '>':
			case '[':
			case ']':
			case '{':
			case '}':
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Takes one '+' or '-'. In lenient mode it then skips any further sign characters, so "--5"
	/// reads as -5, because the first sign alone sets the result. Leading zeros set hasDigits but
	/// are not counted, so "00012" stays on the plain int path.
	/// </summary>
	protected NumericValue ReadNumber(out bool hasSign, out bool isReal)
	{
		hasSign = false;
		bool isNegative = false;
		int first = PeekByte();
		if (first == '+')
		{
			hasSign = true;
		}
		else if (first == '-')
		{
			hasSign = true;
			isNegative = true;
		}
		if (hasSign)
		{
			ReadByte();
		}
		if (owner.isEnabledSecond)
		{
			for (int sign = PeekByte(); sign == '-' || sign == '+'; sign = PeekByte())
			{
				ReadByte();
			}
		}
		bool hasDigits = false;
		while (PeekByte() == '0')
		{
			hasDigits = true;
			ReadByte();
		}
		return ReadIntegerPart(hasSign, isNegative, hasDigits, out isReal);
	}

	/// <summary>
	/// Builds the value in an int for up to nine digits; the tenth moves to ReadLongPart. For
	/// "1234567890", value is 123456789 after nine digits, and the tenth gives the long 1234567890.
	/// isReal is true only when a '.' appears.
	/// </summary>
	private NumericValue ReadIntegerPart(bool hasSign, bool isNegative, bool hasDigits, out bool isReal)
	{
		int value = 0;
		int digitCount = 0;
		while (true)
		{
			int current = PeekByte();
			if (current == '.')
			{
				isReal = true;
				return ReadFraction(isNegative, hasDigits, value);
			}
			if (current >= '0' && current <= '9')
			{
				hasDigits = true;
				if (digitCount == 9)
				{
					return ReadLongPart(isNegative, value * 10L + (ReadByte() - '0'), out isReal);
				}
				digitCount++;
				value = value * 10 + (ReadByte() - '0');
				continue;
			}
			if (IsNumberTerminator(current))
			{
				// A terminator with no digits seen, for example a lone sign, is an error; the loop
				// then checks the handler's replacement byte.
				if (!hasDigits)
				{
					RaiseError(StringTable.GetString(-1061120963), PeekByte(), StringTable.GetString(-1061121008), 22);
					continue;
				}
				isReal = false;
				return PdfInteger.Create(isNegative ? -value : value);
			}
			RaiseError(StringTable.GetString(-1061111849), PeekByte(), (hasDigits ? StringTable.GetString(-1061120810) : string.Empty) + StringTable.GetString(-1061121008), 22);
		}
	}

	/// <summary>
	/// Entered with ten digits already in the value. A long holds up to eighteen digits; the
	/// nineteenth moves the value to ReadDoublePart. The result stays an integer with isReal false.
	/// </summary>
	private NumericValue ReadLongPart(bool isNegative, long value, out bool isReal)
	{
		int digitCount = 10;
		while (true)
		{
			int current = PeekByte();
			if (current == '.')
			{
				isReal = true;
				return ReadFraction(isNegative, true, value);
			}
			if (current >= '0' && current <= '9')
			{
				if (digitCount == 18)
				{
					return ReadDoublePart(isNegative, value * 10d + (ReadByte() - '0'), out isReal);
				}
				digitCount++;
				value = value * 10L + (ReadByte() - '0');
				continue;
			}
			if (IsNumberTerminator(current))
			{
				isReal = false;
				return PdfInteger.Create(isNegative ? -value : value);
			}
			RaiseError(StringTable.GetString(-1061111849), PeekByte(), StringTable.GetString(-1061120926), 22);
		}
	}

	/// <summary>
	/// More digits only scale the double. Without a '.', isReal stays false, yet the result comes
	/// from NumericValue.Create with the double.
	/// </summary>
	private NumericValue ReadDoublePart(bool isNegative, double value, out bool isReal)
	{
		while (true)
		{
			int current = PeekByte();
			if (current == '.')
			{
				isReal = true;
				return ReadFraction(isNegative, true, value);
			}
			if (current >= '0' && current <= '9')
			{
				value = value * 10d + (ReadByte() - '0');
				continue;
			}
			if (IsNumberTerminator(current))
			{
				isReal = false;
				return NumericValue.Create(isNegative ? -value : value);
			}
			RaiseError(StringTable.GetString(-1061111849), PeekByte(), StringTable.GetString(-1061120926), 22);
		}
	}

	/// <summary>
	/// Consumes the '.' and adds each digit at falling scale: for "-3.25", 3 + 0.2 + 0.05 gives
	/// 3.25, returned as -3.25. hasDigits carries over from the integer part, so ".5" is valid but
	/// "." alone is an error.
	/// </summary>
	private NumericValue ReadFraction(bool isNegative, bool hasDigits, double value)
	{
		ReadByte();
		bool skipDigits = false;
		double scale = 0.1;
		while (true)
		{
			int current = PeekByte();
			if (current >= '0' && current <= '9')
			{
				if (skipDigits)
				{
					ReadByte();
					continue;
				}
				hasDigits = true;
				value += scale * (ReadByte() - '0');
				scale *= 0.1;
				continue;
			}
			if (IsNumberTerminator(current))
			{
				if (!hasDigits)
				{
					RaiseError(StringTable.GetString(-1061120963), PeekByte(), StringTable.GetString(-1061121522), 22);
					continue;
				}
				return NumericValue.Create(isNegative ? -value : value);
			}
			// In lenient mode a '-' inside the fraction is consumed, and every later digit is
			// consumed but ignored, so "1.5-3" yields 1.5.
			if (current == '-' && owner.isEnabledSecond)
			{
				skipDigits = true;
				ReadByte();
				continue;
			}
			RaiseError(StringTable.GetString(-1061111849), PeekByte(), StringTable.GetString(-1061120932), 22);
		}
	}

	protected int ReadUnsignedInt()
	{
		return ReadDigits(StringTable.GetString(-1061112205), StringTable.GetString(-1061112255), 29);
	}

	/// <summary>
	/// Unsigned decimal without a sign. Leading zeros count as digits, so "0" is valid. Reading
	/// stops at the first character found in terminators, which is left unread; a terminator before
	/// any digit, or any other character, raises the error.
	/// </summary>
	internal int ReadDigits(string terminators, string message, int errorCode)
	{
		bool hasDigits = false;
		while (PeekByte() == '0')
		{
			hasDigits = true;
			ReadByte();
		}
		int value = 0;
		while (true)
		{
			int current = PeekByte();
			if (current >= '0' && current <= '9')
			{
				hasDigits = true;
				value = value * 10 + (ReadByte() - '0');
			}
			else if (terminators.IndexOf(ByteClassifier.ToChar(PeekByte())) >= 0)
			{
				if (hasDigits)
				{
					return value;
				}
				RaiseError(message, PeekByte(), StringTable.GetString(-1061121522), errorCode);
			}
			else
			{
				RaiseError(message, PeekByte(), terminators + StringTable.GetString(-1061121522), errorCode);
			}
		}
	}

	/// <summary>
	/// The same as ReadDigits but accumulates in a long.
	/// </summary>
	internal long ReadUnsignedLong(string terminators, string message, int errorCode)
	{
		bool hasDigits = false;
		while (PeekByte() == '0')
		{
			hasDigits = true;
			ReadByte();
		}
		long value = 0L;
		while (true)
		{
			int current = PeekByte();
			if (current >= '0' && current <= '9')
			{
				hasDigits = true;
				value = value * 10L + (ReadByte() - '0');
			}
			else if (terminators.IndexOf(ByteClassifier.ToChar(PeekByte())) >= 0)
			{
				if (hasDigits)
				{
					return value;
				}
				RaiseError(message, PeekByte(), StringTable.GetString(-1061121522), errorCode);
			}
			else
			{
				RaiseError(message, PeekByte(), terminators + StringTable.GetString(-1061121522), errorCode);
			}
		}
	}

	/// <summary>
	/// Requires '/' and reads up to the next whitespace, delimiter or end of input. Each "#hh"
	/// escape becomes one byte, so "/A#20B" gives the bytes A, 0x20, B.
	/// </summary>
	private BinarySequence ReadName()
	{
		if (PeekByte() != '/')
		{
			RaiseError(StringTable.GetString(-1061120579), PeekByte(), StringTable.GetString(-1060707650), 25);
		}
		ReadByte();
		while (true)
		{
			int current = PeekByte();
			switch (current)
			{
				case -1:
				case 0:
				case '\t':
				case '\n':
				case '\f':
				case '\r':
				case ' ':
				case '%':
				case '(':
				case ')':
				case '/':
				case '<':
				case '>':
				case '[':
				case ']':
				case '{':
				case '}':
					return CreateName();
				case '#':
					ReadByte();
					int high;
					int low;
					// Lenient path, available only on a seekable stream. When the two bytes after
					// '#' are not both hex digits, the '#' is stored as is and the bytes after it
					// are read again as ordinary name bytes.
					if (owner.isEnabledSecond && source.GetBaseStream().CanSeek)
					{
						int first = ReadByte();
						int second = PeekByte();
						if (ByteClassifier.TryGetHexDigit(first, out high) && ByteClassifier.TryGetHexDigit(second, out low))
						{
							nameBuffer.WriteByte((byte)(high << 4 | low));
							ReadByte();
							continue;
						}
						nameBuffer.WriteByte((byte)'#');
						// Only the first character after '#' was consumed, so stepping back one
						// byte returns to it; at the end of input nothing was consumed.
						if (first >= 0)
							source.SetPosition(source.GetPosition() - 1L);
						continue;
					}
					// Strict path: each of the two hex digits must be present, and the loop
					// repeats RaiseError until the handler's replacement byte is a hex digit.
					while (!ByteClassifier.TryGetHexDigit(PeekByte(), out high))
					{
						RaiseError(StringTable.GetString(-1061120617), PeekByte(), StringTable.GetString(-1061120716), 25);
					}
					ReadByte();
					while (!ByteClassifier.TryGetHexDigit(PeekByte(), out low))
					{
						RaiseError(StringTable.GetString(-1061120743), PeekByte(), StringTable.GetString(-1061120716), 25);
					}
					ReadByte();
					nameBuffer.WriteByte((byte)(high << 4 | low));
					continue;
				default:
					nameBuffer.WriteByte((byte)ReadByte());
					continue;
			}
		}
	}

	/// <summary>
	/// If the owner's disposePrimary flag is set, the written slice is wrapped directly and the
	/// buffer is not rewound. Otherwise the bytes are copied to a new array and End is reset to
	/// Start, so the next name reuses the space.
	/// </summary>
	private BinarySequence CreateName()
	{
		TextSlice slice = nameBuffer.GetWritten();
		if (owner.disposePrimary)
		{
			return BinarySequence.FromStream(slice);
		}
		nameBuffer.End = nameBuffer.Start;
		return BinarySequence.FromBytes(slice.ToSegment().ToArray());
	}

	/// <summary>
	/// Requires '(' and ends at the ')' that brings the nesting depth back to zero. Unescaped inner
	/// parentheses are kept and change the depth, so "(a(b)c)" gives the bytes a(b)c. A bare CR or
	/// CRLF is stored as one LF.
	/// </summary>
	private PdfString ReadLiteralString()
	{
		if (PeekByte() != '(')
		{
			RaiseError(StringTable.GetString(-1061120321), PeekByte(), StringTable.GetString(-1060702172), 23);
		}
		ReadByte();
		int depth = 0;
		while (true)
		{
			switch (PeekByte())
			{
				case -1:
					RaiseError(StringTable.GetString(-1061120277), PeekByte(), StringTable.GetString(-1060702148), 23);
					continue;
				case '\r':
					ReadByte();
					if (PeekByte() == '\n')
					{
						ReadByte();
					}
					stringBuffer.WriteByte((byte)'\n');
					continue;
				case ')':
					if (depth == 0)
					{
						ReadByte();
						return CreateString(StringEncoding.Literal);
					}
					depth--;
					stringBuffer.WriteByte((byte)ReadByte());
					continue;
				case '(':
					depth++;
					stringBuffer.WriteByte((byte)ReadByte());
					continue;
				// The backslash is dropped. Escaped parentheses are stored without changing the
				// depth, and a backslash before a line end removes both, joining the lines.
				case '\\':
					ReadByte();
					switch (PeekByte())
					{
						case 'n':
							stringBuffer.WriteByte((byte)'\n');
							ReadByte();
							continue;
						case 'r':
							stringBuffer.WriteByte((byte)'\r');
							ReadByte();
							continue;
						case 't':
							stringBuffer.WriteByte((byte)'\t');
							ReadByte();
							continue;
						case 'b':
							stringBuffer.WriteByte((byte)'\b');
							ReadByte();
							continue;
						case 'f':
							stringBuffer.WriteByte((byte)'\f');
							ReadByte();
							continue;
						case '(':
						case ')':
						case '\\':
							stringBuffer.WriteByte((byte)ReadByte());
							continue;
						case '\r':
							ReadByte();
							if (PeekByte() == '\n')
							{
								ReadByte();
							}
							continue;
						case '\n':
							ReadByte();
							continue;
						// Takes up to three octal digits into one byte. If the next character is
						// not octal, nothing is consumed here, so the backslash disappears and
						// that character is read as a normal byte on the next loop.
						default:
							int code = 0;
							if (!ByteClassifier.TryAppendOctalDigit(PeekByte(), ref code))
							{
								continue;
							}
							ReadByte();
							if (ByteClassifier.TryAppendOctalDigit(PeekByte(), ref code))
							{
								ReadByte();
								if (ByteClassifier.TryAppendOctalDigit(PeekByte(), ref code))
								{
									ReadByte();
								}
							}
							stringBuffer.WriteByte((byte)code);
							continue;
					}
				default:
					stringBuffer.WriteByte((byte)ReadByte());
					continue;
			}
		}
	}

	/// <summary>
	/// Hook applied to a string's bytes in CreateString before the value is built; the base version
	/// returns the slice unchanged.
	/// </summary>
	protected virtual TextSlice DecodeBytes(TextSlice slice)
	{
		return slice;
	}

	internal TextSlice AppendBytes(TextSlice slice, byte[] bytes, int offset, int count)
	{
		return stringBuffer.Append(slice, bytes, offset, count);
	}

	/// <summary>
	/// Follows the same rule as CreateName, keyed on disposeSecondary: the slice is wrapped
	/// directly, or else copied and the buffer rewound.
	/// </summary>
	private PdfString CreateString(StringEncoding encoding)
	{
		TextSlice slice = stringBuffer.GetWritten();
		slice = DecodeBytes(slice);
		if (owner.disposeSecondary)
		{
			return PdfString.Create(encoding, slice);
		}
		stringBuffer.End = stringBuffer.Start;
		return PdfString.Create(encoding, slice.ToSegment().ToArray());
	}

	/// <summary>
	/// Tests, without moving the parser, whether a hex string lies between start and end and holds
	/// exactly the bytes of expected. The closing '&gt;' may be followed only by whitespace or
	/// comments up to end. The decoded bytes are discarded, and the original position is restored
	/// on every path.
	/// </summary>
	internal bool MatchAt(long start, long end, PdfString expected)
	{
		bool matches = false;
		long position = GetPosition();
		SeekTo(start);
		if (PeekByte() == '<')
		{
			ReadByte();
			ReadHexBody();
			bool reachedEnd = false;
			if (GetPosition() == end)
			{
				reachedEnd = true;
			}
			else if (GetPosition() < end)
			{
				SkipWhitespaceAndComments();
				reachedEnd = end <= GetPosition();
			}
			TextSlice slice = stringBuffer.GetPending();
			if (reachedEnd)
			{
				matches = expected.GetSegment().Equals(slice.ToSegment());
			}
			else
			{
				matches = false;
			}
			stringBuffer.Discard(slice);
		}
		else
		{
			matches = false;
		}
		SeekTo(position);
		return matches;
	}

	private PdfString ReadHexString()
	{
		ReadHexBody();
		return CreateString(StringEncoding.Hexadecimal);
	}

	/// <summary>
	/// Called after '&lt;' has been consumed. It ignores whitespace and builds one byte from each
	/// pair of hex digits. An odd final digit gets a zero low nibble, so "&lt;ABC&gt;" gives 0xAB,
	/// 0xC0. Reaching end of input before '&gt;' is an error.
	/// </summary>
	private void ReadHexBody()
	{
		int high = -1;
		while (true)
		{
			int current = PeekByte();
			switch (current)
			{
				case -1:
					RaiseError(StringTable.GetString(-1061120478), PeekByte(), StringTable.GetString(-1060876600), 24);
					continue;
				case 0:
				case '\t':
				case '\n':
				case '\f':
				case '\r':
				case ' ':
					ReadByte();
					continue;
				case '>':
					ReadByte();
					if (high >= 0)
					{
						stringBuffer.WriteByte((byte)(high << 4));
					}
					return;
			}
			if (high < 0)
			{
				while (!ByteClassifier.TryGetHexDigit(PeekByte(), out high))
				{
					RaiseError(StringTable.GetString(-1061120395), PeekByte(), StringTable.GetString(-1061120716), 24);
				}
				ReadByte();
				continue;
			}
			int low;
			while (!ByteClassifier.TryGetHexDigit(PeekByte(), out low))
			{
				RaiseError(StringTable.GetString(-1061120395), PeekByte(), StringTable.GetString(-1061120716), 24);
			}
			ReadByte();
			stringBuffer.WriteByte((byte)(high << 4 | low));
			high = -1;
		}
	}

	/// <summary>
	/// Dispatches each element on its first non-blank byte. '&lt;' followed by '&lt;' starts a
	/// dictionary, and a single '&lt;' starts a hex string. An unsigned integer goes to
	/// ReadNumbersOrReference, because it may begin an indirect reference.
	/// </summary>
	private PdfArray ReadArray()
	{
		if (PeekByte() != '[')
		{
			RaiseError(StringTable.GetString(-1061120114), PeekByte(), StringTable.GetString(-1060705824), 26);
		}
		ReadByte();
		PdfArray array = PdfArray.Create();
		while (true)
		{
			SkipWhitespaceAndComments();
			switch (PeekByte())
			{
				case -1:
					RaiseError(StringTable.GetString(-1061120031), PeekByte(), StringTable.GetString(-1060704735), 26);
					continue;
				case '(':
					array.Add(ReadLiteralString());
					continue;
				case '+':
				case '-':
				case '.':
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					bool hasSign;
					bool isReal;
					NumericValue number = ReadNumber(out hasSign, out isReal);
					if (hasSign | isReal)
					{
						array.Add(number);
						continue;
					}
					ReadNumbersOrReference(array, number);
					continue;
				case '/':
					array.Add(ReadName());
					continue;
				case '<':
					ReadByte();
					if (PeekByte() == '<')
					{
						ReadByte();
						array.Add(ReadDictionary());
						continue;
					}
					array.Add(ReadHexString());
					continue;
				case '[':
					array.Add(ReadArray());
					continue;
				case ']':
					ReadByte();
					FinishContainer(array);
					return array;
				case 'n':
					array.Add(ReadNull());
					continue;
				case 'f':
				case 't':
					array.Add(ReadBoolean());
					continue;
				default:
					RaiseError(StringTable.GetString(-1061120217), PeekByte(), StringTable.GetString(-1061120166), 26);
					continue;
			}
		}
	}

	/// <summary>
	/// Called with one unsigned integer already read. Signed or real numbers end the lookahead, and
	/// an integer pair followed by 'R' becomes a reference. Otherwise the earlier integer is added
	/// and the window shifts by one. Input 1 2 3 0 followed by the keyword adds 1 and 2, then the
	/// reference (3, 0).
	/// </summary>
	private void ReadNumbersOrReference(PdfArray array, NumericValue first)
	{
		while (true)
		{
			SkipWhitespaceAndComments();
			switch (PeekByte())
			{
				case '+':
				case '-':
				case '.':
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					break;
				default:
					array.Add(first);
					return;
			}
			bool hasSign;
			bool isReal;
			NumericValue second = ReadNumber(out hasSign, out isReal);
			if (hasSign | isReal)
			{
				array.Add(first);
				array.Add(second);
				return;
			}
			SkipWhitespaceAndComments();
			if (PeekByte() == 'R')
			{
				ExpectKeyword(StringTable.GetString(-1060717377), 29);
				array.Add(CreateReference(new ColumnIndex(((PdfInteger)first).ToInt32(), ((PdfInteger)second).ToInt32())) ?? PdfValue.GetNull());
				return;
			}
			array.Add(first);
			first = second;
		}
	}

	/// <summary>
	/// Called after "&lt;&lt;" has been consumed. Entries whose value is null are skipped. In
	/// lenient mode the indexer is used, so a repeated key keeps the last value.
	/// </summary>
	protected PdfDictionary ReadDictionary()
	{
		PdfDictionary dictionary = PdfDictionary.Create();
		while (true)
		{
			SkipWhitespaceAndComments();
			switch (PeekByte())
			{
				case -1:
					RaiseError(StringTable.GetString(-1061132107), PeekByte(), StringTable.GetString(-1060876600), 26);
					continue;
				// The first '>' must be followed by another; after an error the second ReadByte
				// consumes the handler's replacement byte.
				case '>':
					ReadByte();
					if (PeekByte() != '>')
					{
						RaiseError(StringTable.GetString(-1061132048), PeekByte(), StringTable.GetString(-1060876600), 26);
					}
					ReadByte();
					FinishContainer(dictionary);
					return dictionary;
				case '/':
					NamedValue entry = ReadDictionaryEntry(dictionary);
					if (entry.GetValue() == null)
					{
						continue;
					}
					if (owner.isEnabledSecond)
					{
						dictionary[entry.GetName()] = entry.GetValue();
						continue;
					}
					dictionary.Add(entry);
					continue;
				default:
					RaiseError(StringTable.GetString(-1061132275), PeekByte(), StringTable.GetString(-1061132210), 26);
					continue;
			}
		}
	}

	/// <summary>
	/// Reads the key name, then one value. Unlike in arrays, an unsigned integer followed by a
	/// digit is always read as a reference: the generation is read and the keyword is then
	/// required, with no backtracking.
	/// </summary>
	protected virtual NamedValue ReadDictionaryEntry(PdfDictionary dictionary)
	{
		BinarySequence name = ReadName();
		while (true)
		{
			SkipWhitespaceAndComments();
			switch (PeekByte())
			{
				case -1:
					RaiseError(StringTable.GetString(-1061132194), PeekByte(), StringTable.GetString(-1061131881), 26);
					continue;
				case '(':
					return new NamedValue(name, ReadLiteralString());
				case '+':
				case '-':
				case '.':
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					bool hasSign;
					bool isReal;
					NumericValue number = ReadNumber(out hasSign, out isReal);
					if (hasSign | isReal)
					{
						return new NamedValue(name, number);
					}
					SkipWhitespaceAndComments();
					int next = PeekByte();
					if (next >= '0' && next <= '9')
					{
						int generation = ReadUnsignedInt();
						SkipWhitespaceAndComments();
						ExpectKeyword(StringTable.GetString(-1060717377), 29);
						return new NamedValue(name, CreateReference(new ColumnIndex(((PdfInteger)number).ToInt32(), generation)));
					}
					return new NamedValue(name, number);
				case '/':
					return new NamedValue(name, ReadName());
				case '<':
					ReadByte();
					if (PeekByte() == '<')
					{
						ReadByte();
						return new NamedValue(name, ReadDictionary());
					}
					return ReadHexStringEntry(dictionary, name);
				case '[':
					return new NamedValue(name, ReadArray());
				case 'n':
					return new NamedValue(name, ReadNull());
				case 'f':
				case 't':
					return new NamedValue(name, ReadBoolean());
				default:
					RaiseError(StringTable.GetString(-1061131791), PeekByte(), StringTable.GetString(-1061131881), 26);
					continue;
			}
		}
	}

	/// <summary>
	/// Hook for hex-string values inside dictionaries; the dictionary being filled is passed so
	/// overrides can consult it.
	/// </summary>
	protected virtual NamedValue ReadHexStringEntry(PdfDictionary dictionary, BinarySequence name)
	{
		return new NamedValue(name, ReadHexString());
	}

	/// <summary>
	/// Reads one complete value. Numbers are returned as they are, without looking ahead for a
	/// reference. When allowStream is true, a dictionary followed by 's' goes to ReadStream. An
	/// unknown first byte loops through RaiseError until the handler supplies a usable byte.
	/// </summary>
	protected PdfValue ReadObject(bool allowStream)
	{
		SkipWhitespaceAndComments();
		while (true)
		{
			switch (PeekByte())
			{
				case 'n':
					return ReadNull();
				case 'f':
				case 't':
					return ReadBoolean();
				case '+':
				case '-':
				case '.':
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					bool hasSign;
					bool isReal;
					return ReadNumber(out hasSign, out isReal);
				case '/':
					return ReadName();
				case '(':
					return ReadLiteralString();
				case '<':
					ReadByte();
					if (PeekByte() == '<')
					{
						ReadByte();
						PdfDictionary dictionary = ReadDictionary();
						if (allowStream)
						{
							SkipWhitespaceAndComments();
							if (PeekByte() == 's')
							{
								return ReadStream(dictionary);
							}
						}
						return dictionary;
					}
					return ReadHexString();
				case '[':
					return ReadArray();
			}
			RaiseError(StringTable.GetString(-1061131919), PeekByte(), StringTable.GetString(-1061131881), 21);
		}
	}

	/// <summary>
	/// Reports the position as one-based, the line plus one and the column plus two, or -1 when the
	/// source does not know them. If a handler selects a separator, it replaces the current byte in
	/// the source and is returned, and the caller re-peeks. Otherwise the exception from
	/// ToDescriptor is thrown.
	/// </summary>
	internal int RaiseError(string message, int current, string expected, int errorCode)
	{
		int line = source.GetLineNumber();
		int column = source.GetColumnNumber();
		ResourceEventArgs args = new ResourceEventArgs(message, source.GetBaseStream(), GetPosition() + 1L, line >= 0 ? line + 1 : -1, column >= 0 ? column + 2 : -1, current, expected, errorCode);
		NotifyError(args);
		if (args.HasSelectedSeparator())
		{
			source.ReplaceCurrent(args.GetSelectedSeparator());
			return args.GetSelectedSeparator();
		}
		throw args.ToDescriptor();
	}

	/// <summary>
	/// Builds the same report as RaiseError but skips NotifyError and always throws, so no handler
	/// can recover from it.
	/// </summary>
	internal void ThrowError(string message, int errorCode)
	{
		int line = source.GetLineNumber();
		int column = source.GetColumnNumber();
		ResourceEventArgs args = new ResourceEventArgs(message, source.GetBaseStream(), GetPosition() + 1L, line >= 0 ? line + 1 : -1, column >= 0 ? column + 2 : -1, 0, string.Empty, errorCode);
		throw args.ToDescriptor();
	}

	/// <summary>
	/// Routes error reports to the owner with this parser as sender; an override can intercept them
	/// before any separator is chosen.
	/// </summary>
	protected virtual void NotifyError(ResourceEventArgs args)
	{
		owner.RaiseChanged(this, args);
	}

	/// <summary>
	/// Setting source to null makes IsSourceClosed true, so a second call does nothing.
	/// </summary>
	protected virtual void ReleaseSource(bool disposing)
	{
		if (disposing && !IsSourceClosed())
		{
			source.Dispose();
			source = null;
		}
	}

	public void Dispose()
	{
		ReleaseSource(true);
		GC.SuppressFinalize(this);
	}
}
