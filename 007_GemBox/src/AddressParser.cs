/*
 * Reads email addresses and mailbox lists from a DisposableBase character reader, using
 * GetSecondaryCode as a one-character peek that is negative at the end and Advance to step
 * forward. ParseMailboxOrGroup does most of the work: it collects a leading phrase, then branches
 * on ':' for a group, '<' for a display name plus angle address, or '@' for a bare address, and
 * hands the address text to ParseAddrSpec. The list parsers loop over comma-separated entries; the
 * lenient one skips a bad entry up to the next comma. Parsed pairs hold the address as the name
 * and the display name as the value, and AppendMailbox and WriteFoldedAddresses write them back as
 * text or as folded header bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GemBox.Email.Mime;

static class AddressParser
{
	/// <summary>
	/// Wraps the string in a StringCharReader, which is disposed after parsing, and parses it with
	/// strictDomain off.
	/// </summary>
	public static string ParseAddrSpec(string text, bool strict)
	{
		using (DisposableBase textReader = new StringCharReader(text))
			return AddressParser.ParseAddrSpec(textReader, strict, false);
	}

	/// <summary>
	/// Returns local@domain with comments and folding whitespace dropped. With strict, the address
	/// must sit inside angle brackets. With strictDomain, a second '@' after the domain is
	/// rejected, and so is a domain with no dot.
	/// </summary>
	public static string ParseAddrSpec(DisposableBase reader, bool strict, bool strictDomain)
	{
		MimeTokens.SkipCFWS(reader, true);
		if (reader.GetSecondaryCode() == '<')
		{
			reader.Advance();
			MimeTokens.SkipCFWS(reader, true);
		}
		else if (strict)
			throw new FormatException(StringPool.GetString(-1530331354));

		// Parses Local part.
		var result = new StringBuilder();

		if (reader.GetSecondaryCode() == '"')
			MimeTokens.ReadQuotedString(reader, result, true, true);
		else
		{
			MimeTokens.ReadToken(reader, result, TokenKind.InternationalSpacedDotAtom, false, true, strictDomain);
		}

		// Parses @ token.
		if (reader.GetSecondaryCode() == '@')
		{
			result.Append('@');
		}
		else if (reader.GetSecondaryCode() == '<')
		{
			// A '<' after the local part means the text read so far was a display name, as in Name
			// <a@b>. That text is dropped, and the recursive call parses the bracketed address
			// starting at the '<'.
			return ParseAddrSpec(reader, strict, strictDomain);
		}
		else
			throw new FormatException(StringPool.GetString(-1530331302));
		reader.Advance();

		MimeTokens.SkipCFWS(reader, true);

		if (reader.GetSecondaryCode() == '[')
			MimeTokens.ReadBracketedDomain(reader, result, false);
		else
			MimeTokens.ReadToken(reader, result, TokenKind.InternationalSpacedDotAtom, false, false, strictDomain);

		// Under strictDomain, input such as a@b@c fails here instead of leaving the second '@' for
		// the caller.
		if (strictDomain && reader.GetSecondaryCode() == '@')
		{
			throw new FormatException(StringPool.GetString(-1530331253));
		}

		//teardown.
		if (reader.GetSecondaryCode() == '>')
			reader.Advance();
		else if (strict)
			throw new FormatException(StringPool.GetString(-1530331207));

		int index;
		string resultString = result.ToString();

		// The first '@' splits the local part from the domain. At least one '@' is always present,
		// because one was appended above.
		int separatorPosition = resultString.IndexOf('@');
		bool hasDomainLiteral = false;

		// No more than one consecutive dotsign or no dotsign at begining or end of local or domain part.
		for (index = 0; index < resultString.Length; index++)
		{
			if (result[index] == '.')
			{
				hasDomainLiteral = separatorPosition < index;

				// Dot rules for the whole text: no dot first or last, none next to '@', and no two
				// in a row. index+1 and index-1 stay in range because the first and last positions
				// are rejected before those lookups.
				if (index == 0)
					throw new FormatException(StringPool.GetString(-1530331181));
				if (index == result.Length - 1)
					throw new FormatException(StringPool.GetString(-1530332137));
				if (result[index + 1] == '@')
					throw new FormatException(StringPool.GetString(-1530332070));
				if (result[index - 1] == '@')
					throw new FormatException(StringPool.GetString(-1530332004));
				if (result[index - 1] == '.')
					throw new FormatException(StringPool.GetString(-1530331967));
			}
		}
		// Under strictDomain the domain part must contain at least one dot.
		if (!hasDomainLiteral && strictDomain)
			throw new FormatException(StringPool.GetString(-1530331900));

		return resultString;
	}

	/// <summary>
	/// A looser form. It has no quoted local part and uses plain SpacedDotAtom tokens. The '@' and
	/// the domain are both optional, and there are no dot checks, so a bare local name comes back
	/// unchanged.
	/// </summary>
	public static string ParseLooseAddrSpec(DisposableBase reader, bool strict)
	{
		MimeTokens.SkipCFWS(reader, true);
		if (reader.GetSecondaryCode() == '<')
		{
			reader.Advance();
			MimeTokens.SkipCFWS(reader, true);
		}
		else if (strict)
			throw new FormatException(StringPool.GetString(-1530331843));

		// Parses Local part.
		var result = new StringBuilder();

		MimeTokens.ReadToken(reader, result, TokenKind.SpacedDotAtom, false, true, false);

		// Parses @ token.
		if (reader.GetSecondaryCode() == '@')
		{
			result.Append('@');
			reader.Advance();
			MimeTokens.SkipCFWS(reader, true);

			if (reader.GetSecondaryCode() == '[')
				MimeTokens.ReadBracketedDomain(reader, result, false);
			else
				MimeTokens.ReadToken(reader, result, TokenKind.SpacedDotAtom, false, false, false);
		}

		//teardown.
		if (reader.GetSecondaryCode() == '>')
			reader.Advance();
		else if (strict)
			throw new FormatException(StringPool.GetString(-1530331814));

		return result.ToString();
	}

	/// <summary>
	/// Wraps the string in a StringCharReader, which is disposed after parsing.
	/// </summary>
	public static NameValuePair ParseMailbox(string text, bool strict)
	{
		using (DisposableBase textReader = new StringCharReader(text))
			return AddressParser.ParseMailbox(textReader, strict);
	}

	/// <summary>
	/// Groups are not allowed here, so a ':' throws. Any result other than exactly one pair is a
	/// FormatException.
	/// </summary>
	public static NameValuePair ParseMailbox(DisposableBase reader, bool strict)
	{
		List<NameValuePair> result = new List<NameValuePair>();

		ParseMailboxOrGroup(reader, result, false, strict);

		if (result.Count != 1)
			throw new FormatException(StringPool.GetString(-1530331787));

		return result[0];
	}

	/// <summary>
	/// Collects the leading phrase, then steps one character at a time until a ':', '&lt;' or '@'
	/// decides the form. Any other character the phrase token stopped at is appended to the
	/// collected text and the loop goes on.
	/// </summary>
	static void ParseMailboxOrGroup(DisposableBase reader, IList<NameValuePair> result, bool isGroupMode, bool strict)
	{
		string displayName = null;
		string email = null;
		StringBuilder displayNameBuilder = new StringBuilder();

		MimeTokens.SkipCFWS(reader, true);
		MimeTokens.ReadToken(reader, displayNameBuilder, TokenKind.InternationalPhrase, false, false, false);

		int peek;
		while (true)
		{
			peek = reader.GetSecondaryCode();
			switch (peek)
			{
				// Reaching the end before any deciding character is an error.
				case -1:
					throw new FormatException(StringPool.GetString(-1530317359));

				// Group form, such as name: a, b; where the member list may be empty (name:;).
				// Members are added straight to result, and a closing ';' is required.
				case ':':
					if (!isGroupMode)
						throw new FormatException(StringPool.GetString(-1530331787));

					if (!reader.Advance())
						MimeTokens.ThrowEndOfStream();
					MimeTokens.SkipCFWS(reader, true);

					if (reader.GetSecondaryCode() != ';')
						ParseMailboxListBody(reader, result);

					if (reader.GetSecondaryCode() != ';')
						throw new FormatException(StringPool.GetString(-1530331749));
					reader.Advance();
					return;

				case '<':
					if (displayNameBuilder.Length > 0)
						displayName = displayNameBuilder.ToString().TrimEnd();
					// Angle form. Passing true for strict requires the brackets, and this method's
					// strict flag becomes strictDomain. The display name has trailing whitespace
					// trimmed, and it stays null when no text came before the '<'.
					email = AddressParser.ParseAddrSpec(reader, true, strict);
					result.Add(new NameValuePair(email, displayName));
					return;

				case '@':
					// Bare form. The text collected so far is the local part, so it is replayed
					// ahead of the live reader through a ChainedEnumerator, and ParseAddrSpec sees
					// the whole local@domain.
					using (DisposableBase localPartReader = new StringCharReader(displayNameBuilder.ToString()))
					using (DisposableBase joinedReader = new ChainedEnumerator(localPartReader, reader, true))
						email = AddressParser.ParseAddrSpec(joinedReader, false, strict);
					result.Add(new NameValuePair(email, null));
					return;
			}
			displayNameBuilder.Append((char)reader.GetSecondaryCode());
			reader.Advance();
		}
	}

	/// <summary>
	/// Writes the bare address when the pair has no display name. Otherwise it writes the name
	/// encoded as a phrase, then the pooled separator, the address and '&gt;'.
	/// </summary>
	public static void AppendMailbox(NameValuePair pair, StringBuilder result)
	{
		if (string.IsNullOrEmpty(pair.GetValue()))
			result.Append(pair.GetName());
		else
		{
			MimeTokens.EncodeToken(pair.GetValue(), TokenKind.InternationalPhrase, false, result);
			result.Append(StringPool.GetString(-1530331699));
			result.Append(pair.GetName());
			result.Append('>');
		}
	}

	public static void ParseMailboxListStrict(DisposableBase reader, IList<NameValuePair> result)
	{
		ParseMailboxOrGroup(reader, result, true, false);
	}

	/// <summary>
	/// Reads comma-separated mailboxes with no groups, as used for a group's members. It stops at
	/// the end of input, or at the first character after a mailbox that is not a comma, such as a
	/// group's ';'. A malformed entry throws.
	/// </summary>
	public static void ParseMailboxListBody(DisposableBase reader, IList<NameValuePair> result)
	{
		Guard.ThrowIfNull(result, StringPool.GetString(-1530317366));
		do
		{
			MimeTokens.SkipCFWS(reader, false);
			if (reader.GetSecondaryCode() < 0)
				break;
			result.Add(ParseMailbox(reader, false));
			MimeTokens.SkipCFWS(reader, false);
		}
		while (reader.GetSecondaryCode() == ',' && reader.Advance());
	}

	/// <summary>
	/// Works like ParseMailboxListBody but allows groups. After any exception it advances to the
	/// next comma and goes on, or returns at the end of input. Pairs added before the failure stay
	/// in result, including members of a partly parsed group.
	/// </summary>
	public static void ParseMailboxListLenient(DisposableBase reader, IList<NameValuePair> result)
	{
		Guard.ThrowIfNull(result, StringPool.GetString(-1530317366));
		do
		{
			MimeTokens.SkipCFWS(reader, false);
			if (reader.GetSecondaryCode() < 0)
				break;
			try
			{
				ParseMailboxOrGroup(reader, result, true, false);
			}
			catch
			{
				// try to recover by skipping to the next address
				while (reader.GetSecondaryCode() != ',')
					if (!reader.Advance())
						return;
			}
			MimeTokens.SkipCFWS(reader, false);
		}
		while (reader.GetSecondaryCode() == ',' && reader.Advance());
	}

	public static string MailboxToString(NameValuePair pair)
	{
		var result = new StringBuilder();
		AddressParser.AppendMailbox(pair, result);
		return result.ToString();
	}

	/// <summary>
	/// position is the output column on entry and is tracked locally. A CRLF is written once the
	/// column passes 78. Each address is preceded by a space, so a continuation line starts with
	/// whitespace.
	/// </summary>
	public static void WriteFoldedAddresses(Header header, Stream writer, int position)
	{
		List<NameValuePair> pairs = new List<NameValuePair>();
		using (DisposableBase reader = new StringCharReader(header.Body))
			AddressParser.ParseMailboxListLenient(reader, pairs);
		bool isFirst = true;
		foreach (var pair in pairs)
		{
			if (!isFirst)
			{
				writer.WriteByte((byte)',');
				position++;
			}
			if (position > 78)
			{
				writer.Write(MimeTokens.crlf, 0, 2);
				position = 0;
			}
			writer.WriteByte(32); position++;

			if (string.IsNullOrEmpty(pair.GetValue()))
			{
				var email = StringUtilities.ToBytes(pair.GetName());
				writer.Write(email, 0, email.Length);
				position += email.Length;
			}
			else
			{
				MimeHeaderCodec.WriteBodyText(pair.GetValue(), writer, header.BodyCharset, true, ref position, 78);

				var email = StringUtilities.ToBytes(pair.GetName());
				// Leaves room for the space, '<' and '>'. For example, at column 70 a 10-byte
				// address gives 70+10+3=83, which is over 78, so it moves to a new line and ends
				// at column 13.
				if (position + email.Length + 3 > 78)
				{
					writer.Write(MimeTokens.crlf, 0, 2);
					position = 0;
				}
				writer.WriteByte(32);

				writer.WriteByte((byte)'<');
				writer.Write(email, 0, email.Length);
				writer.WriteByte((byte)'>');
				position += email.Length + 3;
			}

			isFirst = false;
		}
	}
}
