/*
 * Reads PDF file structure from a seekable stream: the header, the backward search for the
 * cross-reference start offset, cross-reference tables, trailers, indirect objects and stream
 * bodies. Most reading goes through the base context's cursor, and many methods wrap it in
 * position scopes so the caller's position comes back afterwards. Two pieces of shared state shape
 * how bytes are produced. The raw-mode flag turns off the security handler, and the current object
 * identifier is the identifier passed to that handler when string data is filtered. Both are set
 * through disposable scopes that restore the earlier value, so nested reads unwind correctly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using GemBox.Pdf.Objects;

internal sealed class PdfDocumentParser : PdfParseContext
{
	/// <summary>
	/// When true, stream data and pass-through data are returned exactly as read, without going
	/// through the document's security handler.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool rawMode;

	/// <summary>
	/// The writer set up by BeginDeferredEntries. While it is set, ReadUnknownDictionaryEntry
	/// records deferred keys so they can be re-read later.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PendingEntryWriter pendingEntryWriter;

	/// <summary>
	/// The identifier given to the security handler when TransformPassThroughData filters data.
	/// ReadObjectAtCurrentPosition sets it to the object being read.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfIndirectObjectIdentifier currentObjectId;

	internal PdfDocumentParser(Stream stream, ChangeNotifier options)
		: base(new PdfStreamReader(stream, true), options)
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Regex headerRegex = RegexFactory.Create(ResourceStrings.ResolveString(1898131928), RegexOptions.ExplicitCapture | RegexOptions.CultureInvariant);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Regex headerRegexLenient = RegexFactory.Create(ResourceStrings.ResolveString(1898133071), RegexOptions.ExplicitCapture | RegexOptions.CultureInvariant);

	/// <summary>
	/// The start-xref patterns use RightToLeft because ReadStartXrefOffset searches backward from
	/// the end of the file.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Regex startXrefRegex = RegexFactory.Create(ResourceStrings.ResolveString(1898133224), RegexOptions.ExplicitCapture | RegexOptions.RightToLeft | RegexOptions.CultureInvariant);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Regex startXrefRegexLenient = RegexFactory.Create(ResourceStrings.ResolveString(1898133325), RegexOptions.ExplicitCapture | RegexOptions.RightToLeft | RegexOptions.CultureInvariant);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Regex endStreamRegex = RegexFactory.Create(ResourceStrings.ResolveString(1898133468), RegexOptions.CultureInvariant);

	public ChangeNotifier GetParseOptions()
	{
		return (ChangeNotifier)GetOptions();
	}

	internal PdfParseContext.ContextRestoreScope CreateObjectReader(IndirectObjectTable table)
	{
		return BeginContext(table, table.Document);
	}

	internal RawModeScope EnterRawMode()
	{
		RawModeScope result = new RawModeScope(this);
		rawMode = true;
		return result;
	}

	internal PendingEntryWriter BeginDeferredEntries(PdfName[] deferredNames)
	{
		return pendingEntryWriter = new PendingEntryWriter(this, deferredNames);
	}

	internal ObjectIdScope EnterUndefinedObjectScope()
	{
		return EnterObjectScope(PdfIndirectObjectIdentifier.Undefined);
	}

	private ObjectIdScope EnterObjectScope(PdfIndirectObjectIdentifier outerObjectId)
	{
		ObjectIdScope result = new ObjectIdScope(this);
		currentObjectId = outerObjectId;
		return result;
	}

	protected override PdfDictionaryEntry ReadUnknownDictionaryEntry(PdfDictionary dictionary, PdfName key)
	{
		// For a deferred key, the entry's start position is recorded first, and the value is then
		// read in raw mode. PendingEntryWriter.Dispose can re-read it from that position later if
		// it is never marked resolved.
		if (pendingEntryWriter != null && pendingEntryWriter.IsDeferredName(key))
		{
			using (EnterRawMode())
			{
				pendingEntryWriter.AddDeferredEntry(dictionary, key, GetPosition());
				return base.ReadUnknownDictionaryEntry(dictionary, key);
			}
		}
		return base.ReadUnknownDictionaryEntry(dictionary, key);
	}

	protected override PdfStream ResolveStream(PdfDictionary dictionary)
	{
		// After the opening keyword, the data starts past its end-of-line. The declared Length is
		// used only if it fits in the bytes that remain. Example: data at 1000, Length 500, file
		// length 1400 gives 500 > 400, so the length becomes -1.
		ExpectKeyword(ResourceStrings.ResolveString(1898439893), 27);
		PdfStream pdfStream = PdfStream.Create(dictionary);
		long position = MoveAfterEol();
		long num = SearchStreamLength(pdfStream);
		if (num > GetStream().Length - position)
		{
			num = -1L;
		}
		if (num >= 0)
		{
			SeekStreamData(num);
		}
		// In lenient mode the end marker is searched for when the length is unknown or the closing
		// keyword is not found where the length points. The Length entry is then rewritten to the
		// distance found. Example: a match at 1300 with data at 1000 stores Length 300.
		if ((num < 0 || !MatchKeyword(ResourceStrings.ResolveString(1898133488), true)) && GetParseOptions().Lenient && SearchStream(endStreamRegex, position, SeekOrigin.Begin, 12, GetStream().Length - position, 1024, out var length).Success)
		{
			using (dictionary.BeginUpdate())
			{
				dictionary[PdfStream.LengthKey.GetName()] = PdfInteger.FromInt64(num = length - position);
			}
			Seek(length);
			SkipWhitespaceAndComments();
		}
		ExpectKeyword(ResourceStrings.ResolveString(1898133488), 27);
		// The data is not read here. Only its file range and filters are kept, so the bytes are
		// loaded later from this range.
		pdfStream.Data = new StreamContext(pdfStream.GetDataSource(), pdfStream.GetFilters())
		{
			Range = new StreamRange(position, num)
		};
		OnContainerParsed(pdfStream);
		return pdfStream;
	}

	private long SearchStreamLength(PdfStream stream)
	{
		// Returns -1 when Length is missing or is not an integer, and ResolveStream then treats
		// the length as unknown. An indirect Length is resolved inside the undefined-object scope,
		// and it must already belong to a containing dictionary, otherwise parsing fails.
		if (stream.Dictionary.TryGetValue(PdfStream.LengthKey.GetName(), out var value))
		{
			if (value.IsIndirect())
			{
				using (EnterUndefinedObjectScope())
				{
					PdfIndirectObject obj = (PdfIndirectObject)value;
					if (obj.ContainingDictionary == null)
					{
						throw new PdfParseException(ResourceStrings.ResolveString(1898133472), 464);
					}
					value = obj.Value;
				}
			}
			if (value.ObjectType == PdfBasicObjectType.Number && value is PdfInteger pdfInteger)
			{
				return pdfInteger.Value;
			}
		}
		return -1L;
	}

	internal ByteHelper ReadStreamData(long fileOffset, long length, PdfStream stream, DocumentContext reader)
	{
		Stream source = GetStream();
		// The requested length is clamped to the bytes left in the file. Example: file length
		// 1000, offset 900, length 200 reads 100 bytes. The stream position is saved and put back
		// so the parser's cursor is unaffected.
		long available = Math.Max(0L, source.Length - fileOffset);
		if (length > available)
		{
			length = available;
		}
		long position = source.Position;
		source.Position = fileOffset;
		byte[] array = new byte[length];
		source.Read(array, 0, array.Length);
		source.Position = position;
		if (rawMode)
		{
			return ByteHelper.FromArray(array);
		}
		StreamFilter filter = reader.GetSecurityHandler();
		if (filter != null)
		{
			int bufferOffset = 0;
			int num = array.Length;
			// If the handler changes the data length, the Length entry is updated to match. The
			// result is a segment over either the original array or a new one.
			if (filter.TryLoadFilteredData(PdfStreamDataMode.Read, stream.GetIndirect().Id, array, bufferOffset, num, stream, GetParseOptions().Lenient, out var data, out var dataOffset, out var length2))
			{
				if (length2 != num)
				{
					using (stream.Dictionary.BeginUpdate())
					{
						stream.Dictionary[PdfStream.LengthKey.GetName()] = PdfInteger.Create(length2);
					}
				}
				if (data != array)
				{
					// Filtered output that fits is copied back into the read buffer, starting at
					// offset 0. Larger output gets a new array of the exact size.
					if (length2 <= num)
					{
						Buffer.BlockCopy(data, dataOffset, array, bufferOffset, length2);
						num = length2;
					}
					else
					{
						byte[] array2 = new byte[length2];
						Buffer.BlockCopy(data, dataOffset, array2, 0, length2);
						array = array2;
						num = length2;
					}
				}
				else
				{
					// When the handler worked in place on the same array, only the offset and
					// length of the segment change.
					bufferOffset = dataOffset;
					num = length2;
				}
				return ByteHelper.FromSegment(new ByteSegment(bufferOffset, bufferOffset + num, array));
			}
		}
		return ByteHelper.FromArray(array);
	}

	internal bool CanDecodeStream(PdfStream pdfStream, DocumentContext reader)
	{
		// This is false in raw mode or when the document has no security handler. Otherwise the
		// handler decides.
		if (rawMode)
		{
			return false;
		}
		StreamFilter filter = reader.GetSecurityHandler();
		if (filter != null)
		{
			return filter.WillFilterStreamDataLoad(pdfStream);
		}
		return false;
	}

	protected override TextSpan2 TransformPassThroughData(TextSpan2 data)
	{
		if (rawMode)
		{
			return data;
		}
		// The data is filtered with currentObjectId, so this depends on the object scope set by
		// ReadObjectAtCurrentPosition. A new span is built only when the handler returns a
		// different buffer, offset or length.
		StreamFilter filter = CurrentDocument.GetDocumentContext().GetSecurityHandler();
		if (filter != null)
		{
			byte[] buffer = data.Source.Bytes;
			int start = data.Start;
			int length = data.End - data.Start;
			byte[] data2;
			int offset;
			int length2;
			if (filter.TryLoadFilteredData(PdfStreamDataMode.Read, currentObjectId, buffer, start, length, null, GetParseOptions().Lenient, out data2, out offset, out length2))
			{
				if (data2 != buffer || offset != start || length2 != length)
				{
					return AppendBytes(data, data2, offset, length2);
				}
				return data;
			}
			return data;
		}
		return data;
	}

	private long MoveAfterEol()
	{
		// Finds where stream data begins. CR LF and LF are always accepted. A lone CR and spaces
		// before the line break are accepted only in lenient mode. Any other byte is passed to
		// ReportError, and if that returns, the loop looks again.
		while (true)
		{
			switch (Peek())
			{
			case 13:
				Read();
				if (!GetParseOptions().Lenient || Peek() == 10)
				{
					continue;
				}
				return GetPosition();
			case 10:
				Read();
				return GetPosition();
			case 32:
				if (GetParseOptions().Lenient)
				{
					SkipSpaces();
					continue;
				}
				break;
			}
			ReportError(ResourceStrings.ResolveString(1898132566), Peek(), ResourceStrings.ResolveString(1898132798), 27);
		}
	}

	private void SeekStreamData(long streamLength)
	{
		// Jumps past the data by the declared length, then consumes one optional LF, CR, or CR LF
		// so the cursor lands on the closing keyword.
		Seek(GetPosition() + streamLength);
		int currentValue = Peek();
		if (currentValue == 10)
		{
			Read();
			return;
		}
		if (currentValue == 13)
		{
			Read();
			if (Peek() == 10)
			{
				Read();
			}
		}
	}

	internal void WriteObjectAt(long offset, PdfIndirectObject intr)
	{
		using (BeginContext(intr))
		{
			using (BeginPositionScope(offset))
			{
				ReadObjectAtCurrentPosition(intr, GetParseOptions().Lenient);
			}
		}
	}

	/// <summary>
	/// When keepPosition is set, the scope returned by BeginPositionScope is not disposed, unlike
	/// in the other branch.
	/// </summary>
	internal void WriteObjectAtOffsetAdjusted(long offset, PdfIndirectObject intr, bool keepPosition)
	{
		using (EnterUndefinedObjectScope())
		{
			if (keepPosition)
			{
				BeginPositionScope(offset);
				ReadObjectAtCurrentPosition(intr, GetParseOptions().Lenient);
				return;
			}
			using (BeginPositionScope(offset))
			{
				ReadObjectAtCurrentPosition(intr, GetParseOptions().Lenient);
			}
		}
	}

	private void ReadObjectAtCurrentPosition(PdfIndirectObject interm, bool lenient)
	{
		// Reads the object number and generation first, so the object scope carries this object's
		// identifier while its body and any strings in it are read.
		using (EnterObjectScope(ReadObjectIdentifier()))
		{
			SetObjectValue(interm, ReadObjectBody(interm, true, lenient));
		}
	}

	private PdfBasicObject ReadObjectBody(PdfIndirectObject interm, bool entireObject, bool lenient)
	{
		SkipWhitespaceAndComments();
		PdfBasicObject value = ResolveObject(interm, true);
		SkipWhitespaceAndComments();
		// Lenient mode lets the object's closing keyword be absent. Strict mode requires it.
		if (lenient)
		{
			MatchKeyword(ResourceStrings.ResolveString(1898132791), false);
			return value;
		}
		ExpectKeyword(ResourceStrings.ResolveString(1898132791), 29);
		return value;
	}

	internal PdfIndirectObjectIdentifier ReadObjectIdentifierAt(long fileOffset)
	{
		using (BeginPositionScope(fileOffset))
		{
			return ReadObjectIdentifier();
		}
	}

	internal PdfIndirectObjectIdentifier ReadObjectIdentifier()
	{
		if (GetParseOptions().Lenient)
		{
			SkipWhitespaceAndComments();
		}
		// Reads the two integers and the keyword that follow them. Only lenient mode allows
		// whitespace or comments before the first number.
		int num = ReadInt();
		SkipWhitespaceAndComments();
		int num2 = ReadInt();
		SkipWhitespaceAndComments();
		ExpectKeyword(ResourceStrings.ResolveString(1898132772), 29);
		return new PdfIndirectObjectIdentifier(num, num2);
	}

	internal ObjectRangeList ReadXrefTable()
	{
		if (GetParseOptions().Lenient)
		{
			SkipWhitespaceAndComments();
		}
		ExpectKeyword(ResourceStrings.ResolveString(1898132830), 48);
		SkipWhitespaceAndComments();
		List<ObjectRange> list = new List<ObjectRange>();
		// Reads subsections for as long as the next byte is a digit. Each subsection header is
		// followed by fixed 20-byte entries.
		while (true)
		{
			int currentValue = Peek();
			if (currentValue < '0' || currentValue > '9')
			{
				break;
			}
			ObjectRange section = ParseXRefTableSection();
			list.Add(section);
			if (GetParseOptions().Lenient && section.Count > 0)
			{
				bool flag = false;
				// An entry is 10 offset digits, a space, 5 generation digits, a space and a type
				// byte, which is 18 bytes, followed by a 2-byte terminator. Each terminator is
				// checked in place, and one bad terminator makes the whole subsection be re-read
				// entry by entry with whitespace skipping.
				long num = GetPosition() + 18L;
				for (int i = 0; i < section.Count; i++)
				{
					Seek(num);
					if (ReadEntryTerminator(true))
					{
						flag = true;
						break;
					}
					num += 20L;
				}
				if (flag)
				{
					Seek(section.GetFileOffset());
					for (int j = 0; j < section.Count; j++)
					{
						section.SetEntry(j, ReadXrefEntry(false));
					}
				}
			}
			else
			{
				// In strict mode the entries are skipped here by their fixed width. Example: 5
				// entries move the cursor forward 100 bytes.
				Seek(GetPosition() + section.Count * 20);
			}
			if (GetParseOptions().Lenient)
			{
				SkipWhitespaceAndComments();
			}
		}
		// In lenient mode, a first subsection labelled as starting at object 1 whose first entry
		// is free with offset 0 and generation 65535 is renumbered to start at 0, because that
		// entry is the head of the free list.
		if (GetParseOptions().Lenient && list.Count > 0 && list[0].FirstObjectNumber == 1)
		{
			ObjectRange firstSection = list[0];
			PackedCode entry;
			firstSection.SetEntry(0, entry = ReadXrefEntryAt(firstSection.GetFileOffset()));
			if (entry.GetKind() == XrefEntryType.Free && entry.GetValue() == 0L && entry.Generation == 65535)
			{
				list[0] = new ObjectRange(0, firstSection.Count, firstSection.GetFileOffset());
			}
		}
		return new ObjectRangeList(list, true, 20);
	}

	private ObjectRange ParseXRefTableSection()
	{
		int value;
		if (GetParseOptions().Lenient)
		{
			value = ReadIntegerUntil(ResourceStrings.ResolveString(1898122903), ResourceStrings.ResolveString(1898132817), 48);
			SkipWhitespaceAndComments();
		}
		else
		{
			value = ReadIntegerUntil(ResourceStrings.ResolveString(1898437289), ResourceStrings.ResolveString(1898132817), 48);
			ExpectSpace(ResourceStrings.ResolveString(1898132817), 48);
		}
		// The first object number and the entry count of one subsection are read. The returned
		// range remembers the file offset of its first entry.
		int count = ReadIntegerUntil(ResourceStrings.ResolveString(1898122903), ResourceStrings.ResolveString(1898132817), 48);
		SkipWhitespaceAndComments();
		return new ObjectRange(value, count, GetPosition());
	}

	internal PackedCode ReadXrefEntryAt(long fileOffset)
	{
		using (BeginPositionScope(fileOffset))
		{
			return ReadXrefEntry(true);
		}
	}

	private PackedCode ReadXrefEntry(bool checkTerminator)
	{
		long offset = 0L;
		// Each digit shifts the total by one decimal place. Example: "0000012345 00000 n" gives
		// offset 12345, generation 0 and entry type Table.
		for (int i = 0; i < 10; i++)
		{
			offset = offset * 10 + SearchUntilDigit();
		}
		ReadSpace();
		int generation = 0;
		for (int j = 0; j < 5; j++)
		{
			generation = generation * 10 + SearchUntilDigit();
		}
		ReadSpace();
		XrefEntryType state = ParseXRefTableType();
		if (checkTerminator)
		{
			ReadEntryTerminator(false);
		}
		else
		{
			SkipWhitespaceAndComments();
		}
		return new PackedCode(state, offset, generation);
	}

	private int SearchUntilDigit()
	{
		while (true)
		{
			int currentValue = Peek();
			if (currentValue >= '0' && currentValue <= '9')
			{
				// Subtracting 48, the code of '0', turns the digit byte into its value.
				return Read() - 48;
			}
			ReportError(ResourceStrings.ResolveString(1898132916), Peek(), ResourceStrings.ResolveString(1898132962), 49);
		}
	}

	private void ReadSpace()
	{
		ExpectSpace(ResourceStrings.ResolveString(1898132916), 49);
	}

	private XrefEntryType ParseXRefTableType()
	{
		while (true)
		{
			switch (Peek())
			{
			// An 'f' byte marks a free entry and an 'n' byte marks an in-use entry.
			case 102:
				Read();
				return XrefEntryType.Free;
			case 110:
				Read();
				return XrefEntryType.Table;
			default:
				ReportError(ResourceStrings.ResolveString(1898132916), Peek(), ResourceStrings.ResolveString(1898129939), 49);
				break;
			}
		}
	}

	private bool ReadEntryTerminator(bool tolerateInvalid)
	{
		// The variable holds the first terminator byte read. The accepted two-byte forms are CR
		// LF, space CR and space LF. It returns false for a valid terminator and true for an
		// invalid one when tolerateInvalid is set.
		int num = 0;
		while (true)
		{
			switch (Peek())
			{
			case 13:
				if (num == 0)
				{
					num = Read();
					continue;
				}
				if (num == 32)
				{
					Read();
					return false;
				}
				if (tolerateInvalid)
				{
					return true;
				}
				ReportError(ResourceStrings.ResolveString(1898132916), Peek(), ResourceStrings.ResolveString(1898437200), 49);
				continue;
			case 10:
				if (num == 0)
				{
					if (tolerateInvalid)
					{
						return true;
					}
					ReportError(ResourceStrings.ResolveString(1898132916), Peek(), ResourceStrings.ResolveString(1898129924), 49);
					continue;
				}
				Read();
				return false;
			case 32:
				if (num == 0)
				{
					num = Read();
					continue;
				}
				if (tolerateInvalid)
				{
					return true;
				}
				ReportError(ResourceStrings.ResolveString(1898132916), Peek(), (num == 32) ? ResourceStrings.ResolveString(1898132798) : ResourceStrings.ResolveString(1898437200), 49);
				continue;
			}
			if (tolerateInvalid)
			{
				return true;
			}
			ReportError(ResourceStrings.ResolveString(1898132916), Peek(), (num == 32) ? ResourceStrings.ResolveString(1898132798) : ((num == 0) ? ResourceStrings.ResolveString(1898129981) : ResourceStrings.ResolveString(1898437200)), 49);
		}
	}

	internal PdfDictionary ReadTrailer()
	{
		if (GetParseOptions().Lenient)
		{
			SkipWhitespaceAndComments();
		}
		// The trailer keyword must be followed by two '<' characters before the dictionary body is
		// read.
		ExpectKeyword(ResourceStrings.ResolveString(1898129975), 50);
		SkipWhitespaceAndComments();
		ExpectChar('<', ResourceStrings.ResolveString(1898129957), 50);
		ExpectChar('<', ResourceStrings.ResolveString(1898129957), 50);
		return ReadDictionary();
	}

	internal static bool HasXrefStart(Stream input, bool lenient, out long offset)
	{
		// The header pattern is searched for from the stream's current position, up to 1024 bytes.
		Match match = StreamExtensions3.FindMatchInStream(input, lenient ? headerRegexLenient : headerRegex, 24, 1024L, 1024, out offset);
		return match.Success;
	}

	internal PdfHeader ReadStartXrefSection(Regex regex)
	{
		// Searches the first 1024 bytes of the file for the header. The version digits come from
		// the pattern's named groups, and subtracting 48 gives their values.
		Match match = SearchStream(regex, 0L, SeekOrigin.Begin, 24, 1024L, 1024, out var headerOffset);
		if (!match.Success)
		{
			throw new PdfParseException(ResourceStrings.ResolveString(1898130109), 47);
		}
		PdfHeader header = new PdfHeader();
		header.SetCustomVersionText(match.Value.Substring(1));
		header.SetMajorVersion(match.Groups[ResourceStrings.ResolveString(1898130206)].Value[0] - 48);
		header.SetMinorVersion(match.Groups[ResourceStrings.ResolveString(1898130194)].Value[0] - 48);
		Seek(headerOffset + match.Length);
		SkipEndOfLine();
		long position = GetPosition();
		string comment = ReadComment();
		// Offsets are stored relative to where the header was found. When the comment after the
		// header line is a valid binary marker, the recorded offset is past it. Otherwise it is at
		// the start of that line.
		if (PdfHeader.IsValidBinaryMarker(comment))
		{
			header.SetBinaryMarker(comment);
			header.SetXrefOffset(GetPosition() - headerOffset);
		}
		else
		{
			header.SetBinaryMarker(string.Empty);
			header.SetXrefOffset(position - headerOffset);
		}
		header.SetHeaderOffset(headerOffset);
		return header;
	}

	internal PdfHeader ReadStartXrefSection()
	{
		return ReadStartXrefSection(GetParseOptions().Lenient ? headerRegexLenient : headerRegex);
	}

	internal long? ReadOptionalStartXref(bool tryMode)
	{
		SkipWhitespaceAndComments();
		// Returns null without consuming anything more than whitespace and comments when the next
		// byte is not 's'.
		if (Peek() != 's')
		{
			return null;
		}
		try
		{
			ExpectKeyword(ResourceStrings.ResolveString(1898130182), 50);
			if (GetParseOptions().Lenient)
			{
				bool flag;
				do
				{
					switch (Peek())
					{
					case 10:
					case 13:
						flag = true;
						SkipEndOfLine();
						break;
					case 32:
						flag = true;
						SkipSpaces();
						break;
					default:
						flag = false;
						break;
					}
				}
				while (flag);
			}
			else
			{
				SkipEndOfLine();
			}
			long result = ReadLongUntil(GetParseOptions().Lenient ? ResourceStrings.ResolveString(1898129981) : ResourceStrings.ResolveString(1898321542), ResourceStrings.ResolveString(1898123067), 50);
			if (GetParseOptions().Lenient)
			{
				SkipSpaces();
			}
			SkipEndOfLine();
			if (GetParseOptions().Lenient)
			{
				while (Peek() == 13 || Peek() == 10)
				{
					SkipEndOfLine();
				}
			}
			ReadComment();
			return result;
		}
		catch when (GetParseOptions().Lenient && tryMode)
		{
			return null;
		}
	}

	internal long ReadStartXrefOffset()
	{
		long position;
		// Searches backward from the end of the file. The strict search is limited to 1057 bytes,
		// and the lenient search has no limit. NumberStyles.None rejects signs and surrounding
		// whitespace in the captured digits.
		Match match = SearchStream(GetParseOptions().Lenient ? startXrefRegexLenient : startXrefRegex, 0L, SeekOrigin.End, 40, GetParseOptions().Lenient ? long.MaxValue : 1057L, 1057, out position);
		if (!match.Success)
		{
			return -1L;
		}
		return long.Parse(match.Groups[ResourceStrings.ResolveString(1898412188)].Value, NumberStyles.None, NumberFormatInfo.InvariantInfo);
	}

	internal long ReadRequiredStartXrefOffset()
	{
		long num = ReadStartXrefOffset();
		if (num < 0)
		{
			throw new PdfParseException(ResourceStrings.ResolveString(1898130230), 50);
		}
		return num;
	}

	private Match SearchStream(Regex regex, long offset, SeekOrigin origin, int maxMatchesCount, long maxSearchLength, int bufferSize, out long newOffset)
	{
		using (BeginPositionScope(GetPosition()))
		{
			Stream source = GetStream();
			source.Seek(-1L, SeekOrigin.Current);
			source.Seek(offset, origin);
			return StreamExtensions3.FindMatchInStream(source, regex, maxMatchesCount, maxSearchLength, bufferSize, out newOffset);
		}
	}

	internal sealed class PendingEntryWriter : IDisposable
	{
		/// <summary>
		/// Keyed by dictionary, so a second deferred key in the same dictionary replaces the first.
		/// </summary>
		private readonly Dictionary<PdfDictionary, PendingEntry> entries;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfDocumentParser parser;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfName[] deferredNames;

		public PendingEntryWriter(PdfDocumentParser parser, PdfName[] deferredNames)
		{
			entries = new Dictionary<PdfDictionary, PendingEntry>();
			this.parser = parser;
			this.deferredNames = deferredNames;
		}

		internal bool IsDeferredName(PdfName name)
		{
			for (int i = 0; i < deferredNames.Length; i++)
			{
				if (name.Equals(deferredNames[i]))
				{
					return true;
				}
			}
			return false;
		}

		internal void AddDeferredEntry(PdfDictionary dictionary, PdfName name, long objectOffset)
		{
			entries[dictionary] = new PendingEntry(name, objectOffset);
		}

		public void MarkEntryResolved(PdfDictionary dictionary, PdfName name)
		{
			// The entry is marked only when both the dictionary and the key match what was
			// recorded.
			if (dictionary != null && entries.TryGetValue(dictionary, out var entry) && entry.Name.Equals(name))
			{
				entry.IsResolved = true;
			}
		}

		public void Dispose()
		{
			// The field is cleared first so that the re-read below goes straight to the base
			// reader instead of being deferred again. Each unresolved entry is re-read from its
			// stored position under its object's identifier and context, and it is written back
			// into its dictionary.
			parser.pendingEntryWriter = null;
			foreach (KeyValuePair<PdfDictionary, PendingEntry> pair in entries)
			{
				PendingEntry entry = pair.Value;
				if (!entry.IsResolved)
				{
					PdfDictionary dictionary = pair.Key;
					PdfIndirectObject indirectObject = dictionary.FindIndirectObject();
					using (dictionary.BeginUpdate())
					{
						using (parser.BeginPositionScope(entry.ObjectOffset))
						{
							using (parser.EnterObjectScope(indirectObject.Id))
							{
								using (parser.BeginContext(indirectObject))
								{
									PdfDictionaryEntry resolved = parser.ReadUnknownDictionaryEntry(dictionary, entry.Name);
									dictionary[resolved.Key] = resolved.Value;
								}
							}
						}
					}
				}
			}
		}

		internal sealed class PendingEntry
		{
			public readonly PdfName Name;

			public readonly long ObjectOffset;

			public bool IsResolved;

			public PendingEntry(PdfName name, long objectOffset)
			{
				Name = name;
				ObjectOffset = objectOffset;
			}
		}
	}

	/// <summary>
	/// Restores the raw-mode flag captured at construction when disposed.
	/// </summary>
	internal readonly struct RawModeScope : IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfDocumentParser parser;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly bool previousRawMode;

		public RawModeScope(PdfDocumentParser parser)
		{
			this.parser = parser;
			previousRawMode = parser.rawMode;
		}

		public void Dispose()
		{
			parser.rawMode = previousRawMode;
		}
	}

	/// <summary>
	/// Restores the object identifier captured at construction when disposed, so nested object
	/// reads leave the outer identifier in place.
	/// </summary>
	internal readonly struct ObjectIdScope : IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfDocumentParser parser;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfIndirectObjectIdentifier previousObjectId;

		public ObjectIdScope(PdfDocumentParser parser)
		{
			this.parser = parser;
			previousObjectId = parser.currentObjectId;
		}

		public void Dispose()
		{
			parser.currentObjectId = previousObjectId;
		}
	}
}
