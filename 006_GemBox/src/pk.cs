using System;
using System.IO;
using System.Xml;

internal static class HeaderCodec2
{
	/// <summary>
	/// Bit flags that are combined for each ASCII code in charClasses. Tokens is 0x7BE0, the union
	/// of Atom, FieldName, FieldParameter, QuotedPrintable, Qtext, Qparameter, DigestToken,
	/// ImapAtom and Boundary. It leaves out Qphrase, so every printable symbol starts out valid in
	/// each token kind, and the exclusion strings below then narrow that down.
	/// </summary>
	private enum CharClass
	{
		Control = 1,
		LinearWhitespace,
		Alpha = 4,
		Digit = 8,
		Hex = 0x10,
		Atom = 0x20,
		FieldName = 0x40,
		FieldParameter = 0x80,
		QuotedPrintable = 0x100,
		Qtext = 0x200,
		Qphrase = 0x400,
		Qparameter = 0x800,
		DigestToken = 0x1000,
		ImapAtom = 0x2000,
		Boundary = 0x4000,
		Tokens = 31712
	}

	/// <summary>
	/// One entry per ASCII code from 0 to 127. IsClass treats any code outside that range as
	/// matching no class.
	/// </summary>
	private static readonly CharClass[] charClasses;

	public static readonly byte[] CrLf;

	public static readonly byte[] UpperHexDigits;

	public static readonly byte[] LowerHexDigits;

	static HeaderCodec2()
	{
		charClasses = new CharClass[128];
		CrLf = new byte[2] { 13, 10 };
		UpperHexDigits = new byte[16]
		{
			48, 49, 50, 51, 52, 53, 54, 55, 56, 57,
			65, 66, 67, 68, 69, 70
		};
		LowerHexDigits = new byte[16]
		{
			48, 49, 50, 51, 52, 53, 54, 55, 56, 57,
			97, 98, 99, 100, 101, 102
		};
		for (int i = 0; i < 32; i++)
		{
			// Codes 0–31 and 127 are marked as controls only. Code 32 is skipped by these loops,
			// so the space character gets classes only through the AddClass strings below.
			charClasses[i] = CharClass.Control;
		}
		for (int j = 33; j < 48; j++)
		{
			charClasses[j] = CharClass.Tokens;
		}
		for (int k = 48; k < 58; k++)
		{
			// Digits are the only codes these loops give Digit and Hex. Any letter that carries
			// Hex must get it from the AddClass calls below.
			charClasses[k] = CharClass.Tokens | CharClass.Qphrase | CharClass.Hex | CharClass.Digit;
		}
		for (int l = 58; l < 65; l++)
		{
			charClasses[l] = CharClass.Tokens;
		}
		for (int m = 65; m < 91; m++)
		{
			// Letters get Alpha and Qphrase on top of Tokens. Qphrase otherwise goes only to
			// digits and to characters in the added string.
			charClasses[m] = CharClass.Tokens | CharClass.Qphrase | CharClass.Alpha;
		}
		for (int n = 91; n < 97; n++)
		{
			charClasses[n] = CharClass.Tokens;
		}
		for (int num = 97; num < 123; num++)
		{
			charClasses[num] = CharClass.Tokens | CharClass.Qphrase | CharClass.Alpha;
		}
		for (int num2 = 123; num2 < 127; num2++)
		{
			charClasses[num2] = CharClass.Tokens;
		}
		charClasses[127] = CharClass.Control;
		// All additions run before any removal. Where an added bit and a removed bit meet on one
		// character, the removal wins.
		AddClass(ResourceStrings.GetString(-1865056964), CharClass.LinearWhitespace | CharClass.QuotedPrintable);
		AddClass(ResourceStrings.GetString(-1865056989), CharClass.Hex);
		AddClass(ResourceStrings.GetString(-1865057008), CharClass.Qphrase);
		AddClass(ResourceStrings.GetString(-1865220374), CharClass.FieldParameter);
		RemoveClass(ResourceStrings.GetString(-1865223430), CharClass.QuotedPrintable | CharClass.Qtext | CharClass.Qphrase);
		RemoveClass(ResourceStrings.GetString(-1865223900), CharClass.Qtext | CharClass.Qphrase);
		RemoveClass(ResourceStrings.GetString(-1865057020), CharClass.Atom);
		RemoveClass(ResourceStrings.GetString(-1865223597), CharClass.FieldName);
		RemoveClass(ResourceStrings.GetString(-1865056912), CharClass.FieldParameter);
		RemoveClass(ResourceStrings.GetString(-1865056918), CharClass.Qparameter);
		RemoveClass(ResourceStrings.GetString(-1865056955), CharClass.DigestToken);
		RemoveClass(ResourceStrings.GetString(-1865056835), CharClass.ImapAtom);
		RemoveClass(ResourceStrings.GetString(-1865056850), CharClass.Boundary);
		RemoveClass(ResourceStrings.GetString(-1865222804), CharClass.QuotedPrintable | CharClass.Qtext | CharClass.Qphrase);
	}

	/// <summary>
	/// ORs the class into the entry of each listed character. Each character must have a code below
	/// 128 to fall inside the table.
	/// </summary>
	private static void AddClass(string chars, CharClass charClass)
	{
		for (int i = 0; i < chars.Length; i++)
		{
			charClasses[(byte)chars[i]] |= charClass;
		}
	}

	private static void RemoveClass(string chars, CharClass charClass)
	{
		for (int i = 0; i < chars.Length; i++)
		{
			charClasses[(byte)chars[i]] &= ~charClass;
		}
	}

	/// <summary>
	/// Returns true only when every bit of charClass is set. A combined mask such as Alpha |
	/// Qphrase therefore demands both bits. Negative codes and codes of 128 or more always give
	/// false.
	/// </summary>
	private static bool IsClass(int c, CharClass charClass)
	{
		if (c >= 0 && c < 128)
		{
			return (charClasses[c] & charClass) == charClass;
		}
		return false;
	}

	/// <summary>
	/// Appends the run of characters that carry every bit of charClass and stops at the first one
	/// that does not, leaving it unconsumed. Throughout this class, GetEndIndex() is used as the
	/// current character (negative at end of input), CanRelease() moves on and reports whether a
	/// character remains, and GetStartIndex() serves as the position.
	/// </summary>
	private static void ReadCharsOfClass(DisposableResource source, System.Text.StringBuilder builder, CharClass charClass, bool throwOnEnd, bool throwIfEmpty, bool allowNonAscii)
	{
		// If the source is already at its end, nothing is read. This counts as an error only when
		// throwOnEnd is set.
		if (source.GetEndIndex() < 0)
		{
			if (throwOnEnd)
			{
				ThrowEndOfStream();
			}
			return;
		}
		int start = source.GetStartIndex();
		do
		{
			// Codes above 127 skip the class test. They are appended when allowNonAscii is set;
			// otherwise a FormatException is thrown.
			if (source.GetEndIndex() > 127)
			{
				if (allowNonAscii)
				{
					builder.Append((char)source.GetEndIndex());
					// Inside a do-while, continue jumps to the CanRelease condition, so the
					// non-ASCII character is still consumed.
					continue;
				}
				throw new FormatException(ResourceStrings.GetString(-1865056893));
			}
			if ((charClasses[source.GetEndIndex()] & charClass) != charClass)
			{
				break;
			}
			builder.Append((char)source.GetEndIndex());
		}
		while (source.CanRelease());
		// Running out of input is checked before emptiness. Emptiness is measured by the source
		// position, so text already in builder does not count.
		if (source.GetEndIndex() < 0 && throwOnEnd)
		{
			ThrowEndOfStream();
		}
		else if (throwIfEmpty && start == source.GetStartIndex())
		{
			ThrowFormatError();
		}
	}

	/// <summary>
	/// Lets callers test raw CharClass bit values. For example, passing 8 tests Digit.
	/// </summary>
	internal static bool MatchesClass(int charClass, byte value)
	{
		return IsClass(value, (CharClass)charClass);
	}

	/// <summary>
	/// The limit is 512 for EncodedText, 1024 for EncodedPhrase and 256 for every other kind.
	/// </summary>
	internal static int GetMaxLength(EncodingKind encoding)
	{
		switch (encoding)
		{
		case EncodingKind.EncodedText:
			return 512;
		case EncodingKind.EncodedPhrase:
			return 1024;
		default:
			return 256;
		}
	}

	internal static void ThrowEndOfStream()
	{
		throw new EndOfStreamException(ResourceStrings.GetString(-1865056790));
	}

	internal static void ThrowFormatError()
	{
		throw new FormatException(ResourceStrings.GetString(-1865056822));
	}

	/// <summary>
	/// Only space (32) and tab (9) count here; CR and LF do not.
	/// </summary>
	internal static bool IsWspChar(int c)
	{
		if (c != 32)
		{
			return c == 9;
		}
		return true;
	}

	internal static bool IsControl(int c)
	{
		return IsClass(c, CharClass.Control);
	}

	internal static bool IsDigit(int c)
	{
		return IsClass(c, CharClass.Digit);
	}

	internal static bool IsHexDigit(int c)
	{
		return IsClass(c, CharClass.Hex);
	}

	internal static bool IsAlpha(int c)
	{
		return IsClass(c, CharClass.Alpha);
	}

	internal static bool IsAtomChar(int c)
	{
		return IsClass(c, CharClass.Atom);
	}

	internal static bool IsFieldNameChar(int c)
	{
		return IsClass(c, CharClass.FieldName);
	}

	internal static string EncodeHex(byte[] data, bool upperCase)
	{
		return EncodeHex(data, 0, data.Length, upperCase);
	}

	internal static bool IsImapAtomChar(char c)
	{
		return IsClass(c, CharClass.ImapAtom);
	}

	/// <summary>
	/// Writes two digits per byte in the range [index, end), high nibble first, taken from the
	/// chosen table. For example, byte 0xAB looks up entry 10 and then entry 11. end is an
	/// exclusive position, not a count, and an empty range gives an empty string.
	/// </summary>
	internal static string EncodeHex(byte[] data, int index, int end, bool upperCase)
	{
		byte[] digits;
		if (upperCase)
		{
			digits = UpperHexDigits;
		}
		else
		{
			digits = LowerHexDigits;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		while (index < end)
		{
			stringBuilder.Append((char)digits[(data[index] >> 4) & 0xF]);
			stringBuilder.Append((char)digits[data[index] & 0xF]);
			index++;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Reads one token of the given kind into builder. Simple kinds only choose a CharClass and
	/// drop through to a single ReadCharsOfClass call at the end. Whitespace, a quoted Word, the
	/// dot-atom kinds, phrases and UnquotedHeaderParameter consume input themselves; they either
	/// return or leave charClass at zero so that the final call is skipped.
	/// </summary>
	internal static void ReadHeaderToken(DisposableResource source, System.Text.StringBuilder builder, TokenKind kind, bool throwOnEnd, bool throwIfEmpty, bool requireAddressEnd)
	{
		// Zero means there is no final class read.
		CharClass charClass = (CharClass)0;
		bool international = false;
		switch (kind)
		{
		case TokenKind.Alpha:
			charClass = CharClass.Alpha;
			break;
		case TokenKind.Whitespace:
			ReadCharsOfClass(source, builder, CharClass.LinearWhitespace, throwOnEnd, throwIfEmpty, true);
			return;
		case TokenKind.Atom:
			charClass = CharClass.Atom;
			break;
		case TokenKind.Word:
			// A word that starts with '"' (34) is read as a quoted string and leaves charClass at
			// zero. Any other word is read as an atom.
			if (source.GetEndIndex() == 34)
			{
				ReadQuotedString(source, builder, throwOnEnd, throwIfEmpty);
			}
			else
			{
				charClass = CharClass.Atom;
			}
			break;
		case TokenKind.HeaderName:
			charClass = CharClass.FieldName;
			break;
		case TokenKind.HeaderParameter:
			charClass = CharClass.FieldParameter;
			// Header parameters allow characters above 127 in the final read.
			international = true;
			break;
		case TokenKind.EncodedWordParameter:
			charClass = CharClass.Qparameter;
			break;
		case TokenKind.DigestToken:
			charClass = CharClass.DigestToken;
			break;
		case TokenKind.ImapAtom:
			charClass = CharClass.ImapAtom;
			break;
		case TokenKind.InternationalDotAtom:
		case TokenKind.InternationalSpacedDotAtom:
		case TokenKind.DotAtom:
		case TokenKind.SpacedDotAtom:
			// Each international variant sets the non-ASCII flag and is then turned into its plain
			// kind. The loop below then only has to tell DotAtom from SpacedDotAtom.
			if (kind == TokenKind.InternationalDotAtom)
			{
				international = true;
				kind = TokenKind.DotAtom;
			}
			else if (kind == TokenKind.InternationalSpacedDotAtom)
			{
				international = true;
				kind = TokenKind.SpacedDotAtom;
			}
			while (true)
			{
				switch (source.GetEndIndex())
				{
				case -1:
					if (throwOnEnd)
					{
						ThrowEndOfStream();
					}
					return;
				// Tab, space or '(' end a plain dot-atom. The spaced form skips whitespace and
				// comments and keeps going, so "a . b" is read as "a.b".
				case 9:
				case 32:
				case 40:
					if (kind == TokenKind.DotAtom)
					{
						return;
					}
					SkipCfws(source, throwOnEnd);
					break;
				// Dots are copied and consumed without any check on where they appear.
				case 46:
					builder.Append((char)source.GetEndIndex());
					source.CanRelease();
					break;
				case 34:
					ReadQuotedString(source, builder, throwOnEnd, throwIfEmpty);
					break;
				default:
					// Any other character outside the Atom class ends the token. With
					// requireAddressEnd set, only '@' (64) or '>' (62) may end it; anything else
					// raises a FormatException that names the character.
					if (!IsClass(source.GetEndIndex(), CharClass.Atom))
					{
						if (!requireAddressEnd || source.GetEndIndex() == 64 || source.GetEndIndex() == 62)
						{
							return;
						}
						throw new FormatException(ResourceStrings.GetString(-1865057259) + (char)source.GetEndIndex() + ResourceStrings.GetString(-1865057266));
					}
					ReadCharsOfClass(source, builder, CharClass.Atom, throwOnEnd, throwIfEmpty, international);
					break;
				}
			}
		case TokenKind.Phrase:
		case TokenKind.InternationalPhrase:
			{
				// The loop repeats until an iteration consumes nothing. That happens when the
				// current character is outside the Atom class and is not whitespace, '(', '.' or
				// '"'.
				int num = -1;
				while (num != source.GetStartIndex())
				{
					num = source.GetStartIndex();
					switch (source.GetEndIndex())
					{
					case -1:
						if (throwOnEnd)
						{
							ThrowEndOfStream();
						}
						return;
					case 9:
					case 32:
						// Whitespace inside a phrase is kept in builder. Comments, by contrast,
						// are skipped.
						ReadCharsOfClass(source, builder, CharClass.LinearWhitespace, throwOnEnd, throwIfEmpty, kind == TokenKind.InternationalPhrase);
						break;
					case 40:
						SkipComment(source, throwOnEnd);
						break;
					case 46:
						builder.Append((char)source.GetEndIndex());
						source.CanRelease();
						break;
					case 34:
						ReadQuotedString(source, builder, throwOnEnd, throwIfEmpty);
						break;
					default:
						ReadCharsOfClass(source, builder, CharClass.Atom, throwOnEnd, throwIfEmpty, kind == TokenKind.InternationalPhrase);
						break;
					}
				}
				return;
			}
		case TokenKind.Boundary:
			charClass = CharClass.Boundary;
			break;
		case TokenKind.UnquotedHeaderParameter:
			{
				// Copies every character up to ';' (59), which is not included, or up to the end
				// of input. Emptiness is judged by how much builder grew.
				int num2 = builder.Length;
				while (source.GetEndIndex() != 59)
				{
					builder.Append((char)source.GetEndIndex());
					if (!source.CanRelease())
					{
						break;
					}
				}
				if (throwOnEnd && source.GetEndIndex() < 0)
				{
					ThrowEndOfStream();
				}
				else if (throwIfEmpty && num2 == builder.Length)
				{
					ThrowFormatError();
				}
				return;
			}
		default:
			throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865057182), kind), ResourceStrings.GetString(-1865057214));
		}
		if (charClass != 0)
		{
			ReadCharsOfClass(source, builder, charClass, throwOnEnd, throwIfEmpty, international);
		}
	}

	/// <summary>
	/// Parses an integer from data without throwing. Any exception from ReadInt turns into false
	/// with value 0. Because throwOnEnd is false, digits that run to the end of data finish
	/// normally, and trailing characters are ignored: "12x" gives 12.
	/// </summary>
	internal static bool TryReadInt(byte[] data, out int value)
	{
		try
		{
			int position;
			using (DisposableResource reader = new ByteListEnumerator(data))
			{
				ReadInt(reader, false, out position);
			}
			value = position;
			return true;
		}
		catch
		{
			value = 0;
			return false;
		}
	}

	/// <summary>
	/// Reads an optional '+' (43) or '-' (45) followed by decimal digits. For "-42", the sign sets
	/// flag, value goes from 4 to 4*10+2 = 42, and the result is negated to -42.
	/// </summary>
	internal static void ReadInt(DisposableResource source, bool throwOnEnd, out int value)
	{
		int num = source.GetStartIndex();
		bool flag = false;
		value = 0;
		switch (source.GetEndIndex())
		{
		// Empty input always throws. throwOnEnd only decides between EndOfStreamException and
		// FormatException.
		case -1:
			if (throwOnEnd)
			{
				ThrowEndOfStream();
			}
			else
			{
				ThrowFormatError();
			}
			break;
		case 43:
		case 45:
			flag = source.GetEndIndex() == 45;
			// A sign with nothing after it is a format error.
			if (!source.CanRelease())
			{
				ThrowFormatError();
			}
			break;
		}
		while (IsClass(source.GetEndIndex(), CharClass.Digit))
		{
			value = value * 10 + source.GetEndIndex() - 48;
			if (!source.CanRelease())
			{
				if (!throwOnEnd)
				{
					break;
				}
				ThrowEndOfStream();
			}
		}
		// If nothing at all was consumed, no number was present.
		if (num == source.GetStartIndex())
		{
			ThrowFormatError();
		}
		else if (flag)
		{
			value = -value;
		}
	}

	/// <summary>
	/// Consumes a CR LF pair or a lone LF and returns true. Returns false if the current character
	/// is neither, or if a CR is the last character. A CR followed by anything other than LF is
	/// consumed, and false is returned.
	/// </summary>
	internal static bool ReadCrLf(DisposableResource source)
	{
		if (source.GetEndIndex() == 13 && !source.CanRelease())
		{
			return false;
		}
		if (source.GetEndIndex() != 10)
		{
			return false;
		}
		source.CanRelease();
		return true;
	}

	internal static void SkipWhitespace(DisposableResource source, bool throwOnEnd)
	{
		while (IsWspChar(source.GetEndIndex()))
		{
			if (!source.CanRelease())
			{
				if (throwOnEnd)
				{
					ThrowEndOfStream();
				}
				return;
			}
		}
	}

	/// <summary>
	/// Skips a parenthesised comment, consuming the opening '(' if it is current. A nested '('
	/// recurses, so "(a (b) c)" is skipped whole. A '\' (92) consumes itself and the next
	/// character, so an escaped ')' does not close the comment.
	/// </summary>
	internal static void SkipComment(DisposableResource source, bool throwOnEnd)
	{
		if (source.GetEndIndex() == 40)
		{
			source.CanRelease();
		}
		while (true)
		{
			switch (source.GetEndIndex())
			{
			// Reaching end of input inside a comment always throws, whatever throwOnEnd says.
			case -1:
				ThrowEndOfStream();
				continue;
			case 40:
				SkipComment(source, throwOnEnd);
				continue;
			case 92:
				source.CanRelease();
				source.CanRelease();
				continue;
			case 41:
				// The closing ')' is consumed. throwOnEnd only matters when it was the last
				// character.
				if (!source.CanRelease() && throwOnEnd)
				{
					ThrowEndOfStream();
				}
				break;
			default:
				source.CanRelease();
				continue;
			}
			break;
		}
	}

	/// <summary>
	/// Skips any mix of spaces, tabs and comments, and stops at the first other character without
	/// consuming it.
	/// </summary>
	internal static void SkipCfws(DisposableResource source, bool throwOnEnd)
	{
		while (true)
		{
			switch (source.GetEndIndex())
			{
			case -1:
				if (throwOnEnd)
				{
					ThrowEndOfStream();
				}
				return;
			case 9:
			case 32:
				SkipWhitespace(source, throwOnEnd);
				break;
			case 40:
				SkipComment(source, throwOnEnd);
				break;
			default:
				return;
			}
		}
	}

	/// <summary>
	/// Works like SkipCfws but also passes line breaks to ReadCrLf. Vertical tab and form feed (11,
	/// 12) stop the skip, as any other character does.
	/// </summary>
	internal static void SkipFoldingSpace(DisposableResource source, bool throwOnEnd)
	{
		while (true)
		{
			switch (source.GetEndIndex())
			{
			case -1:
				if (throwOnEnd)
				{
					ThrowEndOfStream();
				}
				return;
			case 9:
			case 32:
				SkipWhitespace(source, throwOnEnd);
				break;
			case 40:
				SkipComment(source, throwOnEnd);
				break;
			case 10:
			case 13:
				ReadCrLf(source);
				break;
			case 11:
			case 12:
				return;
			default:
				return;
			}
		}
	}

	/// <summary>
	/// Reads the text between double quotes into builder without the quotes. Backslash escapes are
	/// removed and the closing quote is consumed.
	/// </summary>
	internal static void ReadQuotedString(DisposableResource source, System.Text.StringBuilder builder, bool throwOnEnd, bool throwIfEmpty)
	{
		ReadDelimited(source, '"', (char c) => c == '"', builder, throwOnEnd, throwIfEmpty, true);
	}

	internal static string EncodeToken(string text, TokenKind kind, bool quote)
	{
		// The maximum capacity of text.Length * 2 + 2 covers the worst case: a backslash before
		// every character plus the two wrapping quotes.
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(text.Length + 2, text.Length * 2 + 2);
		EncodeToken(text, kind, quote, stringBuilder);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Appends text to builder and escapes '"' and '\'. The appended part is wrapped in quotes if
	/// quote is already true or any character falls outside the class for the kind. Only Atom,
	/// Word, Phrase, InternationalPhrase, HeaderParameter, DigestToken and ImapAtom are accepted.
	/// </summary>
	internal static void EncodeToken(string text, TokenKind kind, bool quote, System.Text.StringBuilder builder)
	{
		if (string.IsNullOrEmpty(text))
		{
			throw new ArgumentException(ResourceStrings.GetString(-1865039491), ResourceStrings.GetString(-1865057097));
		}
		// The opening quote is inserted at this position, so any text already in builder stays
		// outside the quotes.
		int length = builder.Length;
		CharClass charClass;
		switch (kind)
		{
		default:
			throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865057182), kind), ResourceStrings.GetString(-1865057092));
		case TokenKind.Atom:
		case TokenKind.Word:
		case TokenKind.Phrase:
		case TokenKind.InternationalPhrase:
			charClass = CharClass.Atom;
			break;
		case TokenKind.HeaderParameter:
			charClass = CharClass.FieldParameter;
			break;
		case TokenKind.DigestToken:
			charClass = CharClass.DigestToken;
			break;
		case TokenKind.ImapAtom:
			charClass = CharClass.ImapAtom;
			break;
		}
		int i = 0;
		for (string chars = text; i < chars.Length; i++)
		{
			char c = chars[i];
			// Every code of 128 or more fails IsClass, so non-ASCII characters always reach the
			// switch.
			if (!IsClass(c, charClass))
			{
				switch (c)
				{
				case '"':
				case '\\':
					builder.Append('\\');
					quote = true;
					break;
				// Whitespace stays bare in phrases. "a b" as a Phrase stays a b, but as an Atom it
				// is wrapped in quotes.
				case '\t':
				case ' ':
					if (kind != TokenKind.Phrase && kind != TokenKind.InternationalPhrase)
					{
						quote = true;
					}
					break;
				default:
					// Control characters are dropped, because continue skips the Append.
					if (IsClass(c, CharClass.Control))
					{
						continue;
					}
					// Non-ASCII text forces quoting, except in an InternationalPhrase. Any ASCII
					// character outside the class forces it too.
					if (c < '\u0080' || kind != TokenKind.InternationalPhrase)
					{
						quote = true;
					}
					break;
				}
			}
			builder.Append(c);
		}
		if (quote)
		{
			builder.Insert(length, '"');
			builder.Append('"');
		}
	}

	internal static void ReadDomainLiteral(DisposableResource source, System.Text.StringBuilder builder, bool throwOnEnd)
	{
		// Keeps the text between '[' and ']', consumes the ']', and always rejects an empty
		// literal.
		ReadDelimited(source, '[', (char c) => c == ']', builder, throwOnEnd, true, true);
	}

	/// <summary>
	/// Reads into builder up to the first character that isClose accepts, first skipping the
	/// opening delimiter if it is current. A backslash is dropped, and the character after it is
	/// appended without the close test. The close character itself is never appended.
	/// </summary>
	internal static void ReadDelimited(DisposableResource source, char open, System.Predicate<char> isClose, System.Text.StringBuilder builder, bool throwOnEnd, bool throwIfEmpty, bool consumeClose)
	{
		if (source.GetEndIndex() == open && !source.CanRelease())
		{
			ThrowEndOfStream();
		}
		// Emptiness counts only what this call appends.
		int start = builder.Length;
		do
		{
			if (source.GetEndIndex() == 92)
			{
				if (!source.CanRelease())
				{
					ThrowEndOfStream();
				}
			}
			else if (isClose((char)source.GetEndIndex()))
			{
				// The close character is consumed only when consumeClose is set. With throwOnEnd,
				// a close that is the last character counts as truncation. Otherwise the empty
				// check decides between a FormatException and a normal return.
				if (consumeClose && !source.CanRelease() && throwOnEnd)
				{
					ThrowEndOfStream();
				}
				else if (builder.Length - start == 0 && throwIfEmpty)
				{
					ThrowFormatError();
				}
				else
				{
					return;
				}
			}
			builder.Append((char)source.GetEndIndex());
		}
		while (source.CanRelease());
		// Input ended before any close character appeared.
		if (throwOnEnd)
		{
			ThrowEndOfStream();
		}
	}
}
/// <summary>
/// Base for nodes that require a Selector. Nodes are ordered by the value that the source's
/// __n09bfc07dd196d7a697c0bd0c returns.
/// </summary>
internal abstract class WritableNode : IComparable<WritableNode>
{
	private readonly Selector source;

	protected WritableNode(Selector source)
	{
		// A null source is rejected at construction, so GetSource never returns null.
		this.source = source ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865039554));
	}

	public Selector GetSource()
	{
		return source;
	}

	public abstract ElementKind GetKind();

	public int CompareTo(WritableNode other)
	{
		return GetSource().__n09bfc07dd196d7a697c0bd0c().CompareTo(other.GetSource().__n09bfc07dd196d7a697c0bd0c());
	}

	/// <summary>
	/// Renders the node through ObjectWriter with WriteOptions.None into memory. The finally block
	/// disposes the StringWriter even if writing throws.
	/// </summary>
	public override string ToString()
	{
		StringWriter stringWriter = new StringWriter();
		try
		{
			ObjectWriter writer = new ObjectWriter(stringWriter, WriteOptions.None);
			writer.bzva(this);
			return stringWriter.ToString();
		}
		finally
		{
			((IDisposable)stringWriter).Dispose();
		}
	}
}
internal sealed partial class PredictorFilter : FilterBase
{
	/// <summary>
	/// Always reports FlateDecode. The predictor only changes which streams CreateFilterStream
	/// builds.
	/// </summary>
	public override FilterName FilterType
	{
		get
		{
			return FilterName.FlateDecode;
		}
	}

	internal PredictorFilter(DocumentContext context, int index)
		: base(context, index)
	{
	}

	/// <summary>
	/// Rejects values below 1 and stores 1 as null, so the entry is dropped rather than written.
	/// Clearing it also clears the three entries written by SetSamplesPerPixel, SetBitsPerComponent
	/// and SetColumns. A null argument passes both checks, because lifted comparisons with null are
	/// false.
	/// </summary>
	private void SetPredictorValue(CachedNumber value)
	{
		if (value?.GetInt32() < 1)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864712831), value, StringFormatter.ameg(1));
		}
		if (value?.GetInt32() == 1)
		{
			value = null;
		}
		azgm().SetInheritableValue(LzwFilter.Predictor, value);
		if (value == null)
		{
			azgm().SetInheritableValue(LzwFilter.ayua, null);
			azgm().SetInheritableValue(LzwFilter.ayub, null);
			azgm().SetInheritableValue(LzwFilter.ayuc, null);
		}
	}

	public int GetColors()
	{
		// An absent entry reads as 1.
		return pko()?.GetInt32() ?? 1;
	}

	public void SetColors(int colors)
	{
		// 1 maps to null, so SetColors(1) clears the entry and its dependents.
		SetPredictorValue((colors == 1) ? null : CachedNumber.FromInt32(colors));
	}

	public void SetPredictor(PredictorKind predictor)
	{
		// PredictorKind.None clears the entry. Any other kind is turned into a number by
		// EnumConverter.aqzg and goes through the same checks.
		SetPredictorValue((predictor == PredictorKind.None) ? null : EnumConverter.aqzg(predictor));
	}

	/// <summary>
	/// Requires GetColors() to be above 1. A count of 1 is stored as null.
	/// </summary>
	public void SetSamplesPerPixel(int samples)
	{
		if (samples < 1)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864712714), samples, StringFormatter.ameg(1));
		}
		if (GetColors() <= 1)
		{
			throw new InvalidOperationException(ResourceStrings.GetString(-1864712709));
		}
		azgm().SetInheritableValue(LzwFilter.ayua, (samples == 1) ? null : CachedNumber.FromInt32(samples));
	}

	/// <summary>
	/// bits must be one of the values in LzwFilter.ayue. A value of 8 is stored as null.
	/// </summary>
	public void SetBitsPerComponent(int bits)
	{
		if (Array.IndexOf(LzwFilter.ayue, bits) < 0)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864712764), bits, StringFormatter.amej(LzwFilter.ayue));
		}
		if (GetColors() <= 1)
		{
			throw new InvalidOperationException(ResourceStrings.GetString(-1864712709));
		}
		azgm().SetInheritableValue(LzwFilter.ayub, (bits != 8) ? CachedNumber.FromInt32(bits) : null);
	}

	/// <summary>
	/// Requires GetColors() to be above 1. A column count of 1 is stored as null.
	/// </summary>
	public void SetColumns(int columns)
	{
		if (columns < 1)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864712759), columns, StringFormatter.ameg(1));
		}
		if (GetColors() <= 1)
		{
			throw new InvalidOperationException(ResourceStrings.GetString(-1864712709));
		}
		azgm().SetInheritableValue(LzwFilter.ayuc, (columns == 1) ? null : CachedNumber.FromInt32(columns));
	}

	/// <summary>
	/// For reading, inflates stream and then undoes the predictor on the inflated bytes. For
	/// writing, the chain runs the other way: the predictor encoder feeds a deflate stream, which
	/// writes to stream. pku(), pkw() and pky() give the same three parameters to every predictor
	/// stream. Any mode other than Read or Write returns null.
	/// </summary>
	internal override Stream CreateFilterStream(FileAccessMode mode, Stream stream, DecodeContext2 context)
	{
		PredictorKind predictor = pks();
		switch (mode)
		{
		case FileAccessMode.Read:
			{
				Stream decoded = StreamFilters.bvok(stream, false);
				switch (predictor)
				{
				case PredictorKind.None:
					return decoded;
				case PredictorKind.TIFF2:
					return new BitmapRowReader(pku(), pkw(), pky(), decoded, false);
				default:
					return new PngDecodeStream(pku(), pkw(), pky(), decoded, false);
				}
			}
		case FileAccessMode.Write:
			switch (predictor)
			{
			case PredictorKind.None:
				return new DeflateCompressStream(new ZlibHeader(8, 7, false, 2, 0u), stream, false);
			case PredictorKind.TIFF2:
				return new Tiff2EncodeStream(pku(), pkw(), pky(), new DeflateCompressStream(new ZlibHeader(8, 7, false, 2, 0u), stream, false), false);
			default:
				// Kinds other than None and TIFF2 map to a PNG filter by subtracting 10. For
				// example, a kind with value 12 becomes PngFilterKind value 2.
				return new PngEncodeStream((PngFilterKind)(predictor - 10), pku(), pkw(), pky(), new DeflateCompressStream(new ZlibHeader(8, 7, false, 2, 0u), stream, false), false);
			}
		default:
			return null;
		}
	}

	/// <summary>
	/// The mode argument is ignored.
	/// </summary>
	internal override bool IsPredictorEnabled(FileAccessMode mode)
	{
		return pks() != PredictorKind.None;
	}
}
internal static class IptcDatasetExtensions
{
	/// <summary>
	/// Returns the largest value length allowed for a dataset. Any dataset not listed gets 256.
	/// Dates allow 8 characters, an eight-digit date, and times allow 11: six digits plus a signed
	/// four-digit offset.
	/// </summary>
	public static int GetMaxLength(this IptcDataset dataset)
	{
		switch (dataset)
		{
		case IptcDataset.RecordVersion:
			return 2;
		case IptcDataset.ObjectType:
			return 67;
		case IptcDataset.ObjectAttribute:
			return 68;
		case IptcDataset.Name:
		case IptcDataset.EditStatus:
			return 64;
		case IptcDataset.EditorialUpdate:
			return 2;
		case IptcDataset.Urgency:
		case IptcDataset.ObjectCycle:
		case IptcDataset.ImageOrientation:
			return 1;
		case IptcDataset.SubjectReference:
			return 236;
		case IptcDataset.Category:
		case IptcDataset.LocationCode:
		case IptcDataset.CountryCode:
			return 3;
		case IptcDataset.SupplementalCategories:
		case IptcDataset.FixtureIdentifier:
		case IptcDataset.OriginatingProgram:
		case IptcDataset.Byline:
		case IptcDataset.BylineTitle:
		case IptcDataset.City:
		case IptcDataset.SubLocation:
		case IptcDataset.ProvinceState:
		case IptcDataset.OriginalTransmissionReference:
		case IptcDataset.Credit:
		case IptcDataset.Source:
		case IptcDataset.CaptionWriter:
			return 32;
		case IptcDataset.Keywords:
		case IptcDataset.LocationName:
		case IptcDataset.Country:
			return 64;
		case IptcDataset.ReleaseDate:
		case IptcDataset.ExpirationDate:
		case IptcDataset.CreatedDate:
			return 8;
		case IptcDataset.ReleaseTime:
		case IptcDataset.ExpirationTime:
		case IptcDataset.CreatedTime:
		case IptcDataset.DigitalCreationTime:
			return 11;
		case IptcDataset.SpecialInstructions:
		case IptcDataset.Headline:
			return 256;
		case IptcDataset.ActionAdvised:
		case IptcDataset.ImageType:
			return 2;
		case IptcDataset.ReferenceService:
		case IptcDataset.ProgramVersion:
			return 10;
		case IptcDataset.ReferenceDate:
		case IptcDataset.ReferenceNumber:
		case IptcDataset.DigitalCreationDate:
			return 8;
		case IptcDataset.CopyrightNotice:
		case IptcDataset.Contact:
			return 128;
		case IptcDataset.Caption:
			return 2000;
		default:
			return 256;
		}
	}

	/// <summary>
	/// Returns false for the listed datasets and true for all others. For example, Keywords and
	/// SubjectReference fall to the default and return true.
	/// </summary>
	public static bool IsVariableLength(this IptcDataset dataset)
	{
		switch (dataset)
		{
		case IptcDataset.RecordVersion:
		case IptcDataset.ObjectType:
		case IptcDataset.Name:
		case IptcDataset.EditStatus:
		case IptcDataset.EditorialUpdate:
		case IptcDataset.Urgency:
		case IptcDataset.Category:
		case IptcDataset.FixtureIdentifier:
		case IptcDataset.ReleaseDate:
		case IptcDataset.ReleaseTime:
		case IptcDataset.ExpirationDate:
		case IptcDataset.ExpirationTime:
		case IptcDataset.SpecialInstructions:
		case IptcDataset.ActionAdvised:
		case IptcDataset.CreatedDate:
		case IptcDataset.CreatedTime:
		case IptcDataset.DigitalCreationDate:
		case IptcDataset.DigitalCreationTime:
		case IptcDataset.OriginatingProgram:
		case IptcDataset.ProgramVersion:
		case IptcDataset.ObjectCycle:
		case IptcDataset.City:
		case IptcDataset.SubLocation:
		case IptcDataset.ProvinceState:
		case IptcDataset.CountryCode:
		case IptcDataset.Country:
		case IptcDataset.OriginalTransmissionReference:
		case IptcDataset.Headline:
		case IptcDataset.Credit:
		case IptcDataset.Source:
		case IptcDataset.CopyrightNotice:
		case IptcDataset.Caption:
		case IptcDataset.ImageType:
		case IptcDataset.ImageOrientation:
			return false;
		default:
			return true;
		}
	}

	/// <summary>
	/// ReferenceDate counts as a date here but has no matching entry in IsTimeField.
	/// </summary>
	public static bool IsDateField(this IptcDataset dataset)
	{
		switch (dataset)
		{
		case IptcDataset.ReleaseDate:
		case IptcDataset.ExpirationDate:
		case IptcDataset.ReferenceDate:
		case IptcDataset.CreatedDate:
		case IptcDataset.DigitalCreationDate:
			return true;
		default:
			return false;
		}
	}

	public static bool IsTimeField(this IptcDataset dataset)
	{
		switch (dataset)
		{
		case IptcDataset.ReleaseTime:
		case IptcDataset.ExpirationTime:
		case IptcDataset.CreatedTime:
		case IptcDataset.DigitalCreationTime:
			return true;
		default:
			return false;
		}
	}
}
/// <summary>
/// Uses XmlConvert, whose XML Schema format does not depend on the current culture. Text that is
/// not a valid UInt32, including values out of range, makes ConvertFromString throw.
/// </summary>
internal sealed class UInt32Converter : ConverterBase<uint>
{
	public override uint ConvertFromString(string text)
	{
		return XmlConvert.ToUInt32(text);
	}

	public override string ConvertToString(uint value)
	{
		return XmlConvert.ToString(value);
	}
}
