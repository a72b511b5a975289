/*
 * Reads PDF cross-reference data and stream objects from a byte stream, maps
 * content-transfer-encoding names to encoder objects, and wraps PDF dictionaries so a few keys can
 * be read and written as typed values. CrossReferenceParser locates a trailing offset by matching
 * a pattern backward from the end of the stream, reads cross-reference tables of fixed 20-byte
 * entries and trailer dictionaries, and parses stream objects. When the allowReuse option is set
 * it tolerates extra whitespace and searches for the end pattern when the stated stream length is
 * missing or wrong. Its mutable state, isRaw, currentKey and pendingFilterScope, is set through
 * scope objects: KeyScope and RawScope restore the previous value on Dispose and
 * PendingFilterScope clears its field, so nested scopes must be disposed in reverse order.
 * DictionaryWrapper keeps one wrapper per source through the source's cyty back-link.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

internal sealed partial class CrossReferenceParser : StatefulBase
{
	/// <summary>
	/// While true, stream data is returned exactly as read and no decoder is applied; set only
	/// through BeginRawScope so RawScope can restore the earlier value.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool isRaw;

	/// <summary>
	/// The active filter scope, or null; ApplyFilter consults it and PendingFilterScope.Dispose
	/// sets it back to null.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PendingFilterScope pendingFilterScope;

	/// <summary>
	/// Key handed to the decoder for content segments; replaced by BeginKeyScope and restored when
	/// the KeyScope is disposed.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ContentToken currentKey;

	internal CrossReferenceParser(Stream stream, TrackedDrawingBase options)
		: base(new PeekableStream(stream, true), options)
	{
	}

	/// <summary>
	/// Used by TryFindStartXref and ReadXrefStreamHeader in strict mode; the loose variant below is
	/// used when allowReuse is set.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly Regex headerPattern = RegexFactory.rad(ResourceStrings.GetString(-1864730471), RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly Regex looseHeaderPattern = RegexFactory.rad(ResourceStrings.GetString(-1864728822), RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture);

	/// <summary>
	/// RightToLeft makes the match closest to the end of the stream win, which FindStartXrefOffset
	/// relies on when scanning backward.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly Regex offsetPattern = RegexFactory.rad(ResourceStrings.GetString(-1864728599), RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture | RegexOptions.RightToLeft);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly Regex looseOffsetPattern = RegexFactory.rad(ResourceStrings.GetString(-1864729076), RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture | RegexOptions.RightToLeft);

	/// <summary>
	/// Searched for by ParseStreamObject to find where stream data really ends when the declared
	/// length cannot be trusted.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly Regex streamEndPattern = RegexFactory.rad(ResourceStrings.GetString(-1864728931), RegexOptions.CultureInvariant);

	public TrackedDrawingBase GetReaderOptions()
	{
		return (TrackedDrawingBase)bxdw();
	}

	internal StatefulBase.StateScope ParseObjectAt(PdfDocument document)
	{
		return BeginScope(document, document.czfr);
	}

	/// <summary>
	/// The RawScope captures the old isRaw before the flag is set, so disposing it restores that
	/// earlier value even when raw scopes nest.
	/// </summary>
	internal RawScope BeginRawScope()
	{
		RawScope result = new RawScope(this);
		isRaw = true;
		return result;
	}

	/// <summary>
	/// Only one filter scope is tracked at a time; starting a new one replaces the previous
	/// reference without disposing it.
	/// </summary>
	internal PendingFilterScope BeginFilterScope(Utf8Sequence[] filters)
	{
		return pendingFilterScope = new PendingFilterScope(this, filters);
	}

	internal KeyScope BeginKeyScope()
	{
		return BeginKeyScope(ContentToken.bhtp);
	}

	private KeyScope BeginKeyScope(ContentToken key)
	{
		KeyScope result = new KeyScope(this);
		currentKey = key;
		return result;
	}

	/// <summary>
	/// For a filter named in the pending scope, the dictionary and the current position are
	/// recorded before the base class runs, and the base call happens in raw mode so its data is
	/// not decoded; PendingFilterScope.Dispose can later seek back to that position and apply the
	/// filter again.
	/// </summary>
	protected override ObjectReference ApplyFilter(PdfDictionary dictionary, Utf8Sequence filter)
	{
		ObjectReference result;
		if (pendingFilterScope != null && pendingFilterScope.MatchesFilter(filter))
		{
			using (BeginRawScope())
			{
				pendingFilterScope.RecordPending(dictionary, filter, bxdz());
				result = base.ApplyFilter(dictionary, filter);
			}
		}
		else
		{
			result = base.ApplyFilter(dictionary, filter);
		}
		return result;
	}

	/// <summary>
	/// Reads the bytes between the opening and closing stream keywords and records their position
	/// and length in a new DecodeContext2 instead of copying them. The length comes from the
	/// dictionary; when it is negative or the end keyword does not follow it, and allowReuse is
	/// set, the end pattern is searched from the data start and the dictionary's length entry is
	/// overwritten. Example: data starting at 100 with the pattern matched at 150 stores length 50
	/// and continues at 150.
	/// </summary>
	protected override DecodeContext2 ParseStreamObject(PdfDictionary dictionary)
	{
		bxem(ResourceStrings.GetString(-1865257817), 27);
		DecodeContext2 context = DecodeContext2.cwbs(dictionary);
		long position = SkipStreamLineBreak();
		long length = ReadStreamLength(context);
		if (length >= 0)
		{
			SkipBytesAndLineBreak(length);
		}
		if (length < 0 || !bxen(ResourceStrings.GetString(-1864728863), true))
		{
			long end;
			// The search covers everything from the data start to the end of the stream, in
			// windows of 12 with a 1024-byte buffer.
			if (GetReaderOptions().allowReuse && FindMatchFromPosition(streamEndPattern, position, SeekOrigin.Begin, 12, bxdx().Length - position, 1024, out end).Success)
			{
				// Written inside the dictionary's cptl scope, as every other write to the length
				// entry in this file is.
				using (dictionary.cptl())
				{
					dictionary[DecodeContext2.cwbj.cgpn()] = CachedNumber.FromInt64(length = end - position);
				}
				bxed(end);
				bxel();
			}
		}
		bxem(ResourceStrings.GetString(-1864728863), 27);
		context.cwbo = new OffsetMap(context.cwcc(), context.cwce())
		{
			aeay = new SubStreamSource(position, length)
		};
		__na92b65d544d50e9f15f161a8(context);
		return context;
	}

	/// <summary>
	/// Returns -1 when the length key is absent or does not resolve to a CachedNumber;
	/// ParseStreamObject treats any negative result as unknown length. An indirect value is
	/// resolved under the default key, and a reference whose czfk is null throws.
	/// </summary>
	private long ReadStreamLength(DecodeContext2 context)
	{
		Operand value;
		if (context.cwbu().TryGetValue(DecodeContext2.cwbj.cgpn(), out value))
		{
			CachedNumber number;
			if (value.IsIndirect())
			{
				using (BeginKeyScope())
				{
					IndirectObject indirectObject = (IndirectObject)value;
					if (indirectObject.czfk == null)
					{
						throw new DuplicateException(ResourceStrings.GetString(-1864728879), 464);
					}
					value = indirectObject.GetValue();
				}
			}
			if (value.GetObjectType() == PdfObjectType.Number)
			{
				number = value as CachedNumber;
				if (number != null)
				{
					// The length is taken through GetInt32 even though the method returns long.
					return number.GetInt32();
				}
			}
		}
		return -1L;
	}

	/// <summary>
	/// Reads bufferLength bytes at streamStart and puts the stream position back, so callers can
	/// decode while the parser sits elsewhere. In raw mode or when no decoder is present or
	/// decoding fails, the bytes are returned undecoded.
	/// </summary>
	internal BinaryBuffer DecodeStreamBytes(long streamStart, long bufferLength, DecodeContext2 context, ResourceHolder2 holder)
	{
		Stream stream = bxdx();
		long position = stream.Position;
		stream.Position = streamStart;
		byte[] data = new byte[bufferLength];
		stream.Read(data, 0, data.Length);
		stream.Position = position;
		if (isRaw)
		{
			return BinaryBuffer.FromBytes(data);
		}
		IStreamDecoder decoder = holder.GetBuffer();
		if (decoder != null)
		{
			int offset = 0;
			int count = data.Length;
			if (decoder.TryDecodeBlock(FileAccessMode.Read, context.cptf().GetParentDataOrEmpty(), data, offset, count, context, GetReaderOptions().allowReuse, out var buffer, out var bufferIndex, out var decodedLength))
			{
				// A decoded size different from the input replaces the length entry in the stream
				// dictionary.
				if (decodedLength != count)
				{
					using (context.cwbu().cptl())
					{
						context.cwbu()[DecodeContext2.cwbj.cgpn()] = CachedNumber.FromInt32(decodedLength);
					}
				}
				// If the decoder produced a separate array, the result is copied back into data
				// when it fits; e.g. 64 read bytes decoding to 48 are copied to data[0..48]. A
				// larger result needs a new array. If the decoder worked in place, only the slice
				// start moves to bufferIndex.
				if (buffer != data)
				{
					if (decodedLength <= count)
					{
						Buffer.BlockCopy(buffer, bufferIndex, data, offset, decodedLength);
						count = decodedLength;
					}
					else
					{
						byte[] enlarged = new byte[decodedLength];
						Buffer.BlockCopy(buffer, bufferIndex, enlarged, 0, decodedLength);
						data = enlarged;
						count = decodedLength;
					}
				}
				else
				{
					offset = bufferIndex;
					count = decodedLength;
				}
				return BinaryBuffer.FromSegment(new ByteSlice(offset, offset + count, data));
			}
		}
		return BinaryBuffer.FromBytes(data);
	}

	/// <summary>
	/// Mirrors the checks in DecodeStreamBytes: raw mode or a missing decoder means no decoding,
	/// otherwise the decoder decides by the context.
	/// </summary>
	internal bool CanDecodeStream(DecodeContext2 context, ResourceHolder2 holder)
	{
		if (isRaw)
		{
			return false;
		}
		IStreamDecoder decoder = holder.GetBuffer();
		return decoder != null && decoder.Accepts(context);
	}

	/// <summary>
	/// Decodes one content segment using the current key; a new segment is built only when the
	/// decoder returns a different array, start or length, so the unchanged segment comes back when
	/// nothing changed or decoding failed.
	/// </summary>
	protected override ContentSegment __nc1d7528549fb98fd02becc1e(ContentSegment segment)
	{
		if (isRaw)
		{
			return segment;
		}
		IStreamDecoder decoder = SecondState.comm().GetBuffer();
		if (decoder != null)
		{
			byte[] buffer = segment.wba.tvb;
			int offset = segment.way;
			int count = segment.waz - segment.way;
			if (decoder.TryDecodeBlock(FileAccessMode.Read, currentKey, buffer, offset, count, null, GetReaderOptions().allowReuse, out var decoded, out var decodedIndex, out var decodedLength))
			{
				if (decoded != buffer || decodedIndex != offset || decodedLength != count)
				{
					return bxfb(segment, decoded, decodedIndex, decodedLength);
				}
				return segment;
			}
			return segment;
		}
		return segment;
	}

	/// <summary>
	/// Consumes the line break after the stream keyword and returns the position where data begins.
	/// LF alone always ends it. With allowReuse, leading spaces are skipped and a lone CR is
	/// accepted; without it a CR is consumed and the loop goes on, so only CR followed by LF (after
	/// any further CRs) ends it and spaces are rejected.
	/// </summary>
	private long SkipStreamLineBreak()
	{
		while (true)
		{
			switch (bxee())
			{
			case 13:
				bxef();
				if (!GetReaderOptions().allowReuse)
				{
					continue;
				}
				if (bxee() == 10)
				{
					continue;
				}
				return bxdz();
			case 10:
				bxef();
				return bxdz();
			case 32:
				if (GetReaderOptions().allowReuse)
				{
					bxej();
					continue;
				}
				break;
			}
			// Any byte not handled above, including a space in strict mode, is passed to bxfk, and
			// the loop examines the byte again if that returns.
			bxfk(ResourceStrings.GetString(-1864729341), bxee(), ResourceStrings.GetString(-1864729541), 27);
		}
	}

	/// <summary>
	/// Jumps over the stream data, then consumes LF, CR LF or a lone CR if one is there; anything
	/// else is left for the caller's check of the end keyword.
	/// </summary>
	private void SkipBytesAndLineBreak(long numberOfBytes)
	{
		bxed(bxdz() + numberOfBytes);
		switch (bxee())
		{
		case 10:
			bxef();
			break;
		case 13:
			bxef();
			if (bxee() == 10)
			{
				bxef();
			}
			break;
		}
	}

	internal void ReadXrefEntries(long position, IndirectObject reference)
	{
		using (BeginScope(reference))
		{
			using (BeginPosition(position))
			{
				ReadXrefEntries(reference, GetReaderOptions().allowReuse);
			}
		}
	}

	/// <summary>
	/// The startxref flag only decides whether the position scope is wrapped in using; both
	/// branches parse the same way under a fresh KeyScope.
	/// </summary>
	internal void ReadXrefSection(long position, IndirectObject reference, bool startxref)
	{
		using (BeginKeyScope())
		{
			if (startxref)
			{
				BeginPosition(position);
				ReadXrefEntries(reference, GetReaderOptions().allowReuse);
				return;
			}
			using (BeginPosition(position))
			{
				ReadXrefEntries(reference, GetReaderOptions().allowReuse);
			}
		}
	}

	/// <summary>
	/// The two integers of the header become the key for the whole nested read, so data decoded
	/// while parsing the object uses it, and the earlier key returns afterwards.
	/// </summary>
	private void ReadXrefEntries(IndirectObject reference, bool looseSyntax)
	{
		using (BeginKeyScope(ReadXrefSubsectionHeader()))
		{
			ApplyTo(reference, ReadXrefKey(reference, true, looseSyntax));
		}
	}

	private Operand ReadXrefKey(IndirectObject reference, bool keepTrailerId, bool looseSyntax)
	{
		bxel();
		Operand result = ResolveStyle(reference, true);
		bxel();
		// In loose mode the closing keyword is optional; in strict mode it is required.
		if (looseSyntax)
		{
			bxen(ResourceStrings.GetString(-1864729566), false);
			return result;
		}
		bxem(ResourceStrings.GetString(-1864729566), 29);
		return result;
	}

	internal ContentToken ReadXrefSubsectionHeaderAt(long position)
	{
		using (BeginPosition(position))
		{
			return ReadXrefSubsectionHeader();
		}
	}

	/// <summary>
	/// Reads two integers followed by a keyword and packs them into a ContentToken; leading
	/// whitespace is skipped only with allowReuse.
	/// </summary>
	internal ContentToken ReadXrefSubsectionHeader()
	{
		if (GetReaderOptions().allowReuse)
		{
			bxel();
		}
		int first = bxev();
		bxel();
		int second = bxev();
		bxel();
		bxem(ResourceStrings.GetString(-1864729579), 29);
		return new ContentToken(first, second);
	}

	/// <summary>
	/// Reads every subsection after the table keyword for as long as the next byte is a digit, so a
	/// trailer keyword or any other byte ends the loop. Each subsection header gives a first object
	/// number, a count and the offset of its first 20-byte entry.
	/// </summary>
	internal XRefRangeTable ReadXrefTableSections()
	{
		if (GetReaderOptions().allowReuse)
		{
			bxel();
		}
		bxem(ResourceStrings.GetString(-1864729573), 48);
		bxel();
		List<ObjectTable> list = new List<ObjectTable>();
		while (true)
		{
			int next = bxee();
			if (next < '0' || next > '9')
			{
				break;
			}
			ObjectTable table = ReadObjectTableHeader();
			list.Add(table);
			// With allowReuse each entry's two-byte terminator is checked at offset 18 of every
			// 20-byte slot; e.g. a table at 1000 with 3 entries is checked at 1018, 1038 and 1058.
			// One bad terminator makes every entry of that table be parsed one by one with
			// flexible whitespace and stored.
			if (GetReaderOptions().allowReuse && table.Count > 0)
			{
				bool malformed = false;
				long position = bxdz() + 18L;
				for (int i = 0; i < table.Count; i++)
				{
					bxed(position);
					if (ReadEntryEnd(allowEOF: true))
					{
						malformed = true;
						break;
					}
					position += 20L;
				}
				if (malformed)
				{
					bxed(table.GetStreamOffset());
					for (int j = 0; j < table.Count; j++)
					{
						table.SetObject(j, ReadXrefEntry(checkEnd: false));
					}
				}
			}
			else
			{
				// Strict mode, or an empty table, just skips count * 20 bytes, trusting the fixed
				// entry size.
				bxed(bxdz() + table.Count * 20);
			}
			if (GetReaderOptions().allowReuse)
			{
				bxel();
			}
		}
		// Renumbers a first table that starts at 1 but whose first entry is free with offset 0 and
		// generation 65535, the form of entry 0, so that the table starts at 0 instead.
		if (GetReaderOptions().allowReuse && list.Count > 0 && list[0].FirstObjectNumber == 1)
		{
			ObjectTable firstTable = list[0];
			ObjectEntry entry;
			firstTable.SetObject(0, entry = ReadXrefEntryAt(firstTable.GetStreamOffset()));
			if (entry.agmd() == EntryKind2.Free && entry.agme() == 0L && entry.agmb == 65535)
			{
				list[0] = new ObjectTable(0, firstTable.Count, firstTable.GetStreamOffset());
			}
		}
		return new XRefRangeTable(list, true, 20);
	}

	/// <summary>
	/// In strict mode the first number must be followed by the separator bxeh checks; with
	/// allowReuse any whitespace is skipped. The returned table's stream offset is the position
	/// right after the header, where its entries begin.
	/// </summary>
	private ObjectTable ReadObjectTableHeader()
	{
		int first;
		if (GetReaderOptions().allowReuse)
		{
			first = bxew(ResourceStrings.GetString(-1864722622), ResourceStrings.GetString(-1864729600), 48);
			bxel();
		}
		else
		{
			first = bxew(ResourceStrings.GetString(-1865220374), ResourceStrings.GetString(-1864729600), 48);
			bxeh(ResourceStrings.GetString(-1864729600), 48);
		}
		int count = bxew(ResourceStrings.GetString(-1864722622), ResourceStrings.GetString(-1864729600), 48);
		bxel();
		return new ObjectTable(first, count, bxdz());
	}

	internal ObjectEntry ReadXrefEntryAt(long position)
	{
		using (BeginPosition(position))
		{
			return ReadXrefEntry(checkEnd: true);
		}
	}

	/// <summary>
	/// Parses the fixed layout of an entry: 10 digits of offset, a space, 5 digits of generation, a
	/// space and 'f' for free or 'n' for in use. Example: "0000000017 00000 n" gives offset 17,
	/// generation 0 and EntryKind2.Table. checkEnd false accepts any whitespace after the kind
	/// instead of the strict terminator.
	/// </summary>
	private ObjectEntry ReadXrefEntry(bool checkEnd)
	{
		long offset = 0L;
		// Ten digits fit in a long; the loop never checks that all ten bytes were digits beyond
		// what ReadDigit enforces.
		for (int i = 0; i < 10; i++)
		{
			offset = offset * 10 + ReadDigit();
		}
		ExpectSpace();
		int generation = 0;
		for (int j = 0; j < 5; j++)
		{
			generation = generation * 10 + ReadDigit();
		}
		ExpectSpace();
		EntryKind2 kind = ReadEntryKind();
		if (checkEnd)
		{
			ReadEntryEnd(allowEOF: false);
		}
		else
		{
			bxel();
		}
		return new ObjectEntry(kind, offset, generation);
	}

	/// <summary>
	/// Returns the digit's value; a non-digit is reported through bxfk and the loop retries the
	/// same byte if that returns.
	/// </summary>
	private int ReadDigit()
	{
		while (true)
		{
			int next = bxee();
			if (next >= '0' && next <= '9')
			{
				return bxef() - 48;
			}
			bxfk(ResourceStrings.GetString(-1864729435), bxee(), ResourceStrings.GetString(-1864729377), 49);
		}
	}

	private void ExpectSpace()
	{
		bxeh(ResourceStrings.GetString(-1864729435), 49);
	}

	private EntryKind2 ReadEntryKind()
	{
		while (true)
		{
			switch (bxee())
			{
			case 102:
				bxef();
				return EntryKind2.Free;
			case 110:
				bxef();
				return EntryKind2.Table;
			}
			bxfk(ResourceStrings.GetString(-1864729435), bxee(), ResourceStrings.GetString(-1865009822), 49);
		}
	}

	/// <summary>
	/// Accepts only the two-byte terminators space CR, space LF and CR LF, consuming them and
	/// returning false. With allowEOF any other sequence returns true without reporting, which
	/// ReadXrefTableSections treats as a malformed entry; otherwise it goes to bxfk with the
	/// expected text chosen by the byte already seen.
	/// </summary>
	private bool ReadEntryEnd(bool allowEOF)
	{
		int previous = 0;
		while (true)
		{
			switch (bxee())
			{
			case 13:
				if (previous == 0)
				{
					previous = bxef();
					continue;
				}
				if (previous == 32)
				{
					bxef();
					return false;
				}
				if (allowEOF)
				{
					return true;
				}
				bxfk(ResourceStrings.GetString(-1864729435), bxee(), ResourceStrings.GetString(-1865241361), 49);
				continue;
			case 10:
				if (previous == 0)
				{
					if (allowEOF)
					{
						return true;
					}
					bxfk(ResourceStrings.GetString(-1864729435), bxee(), ResourceStrings.GetString(-1864729394), 49);
					continue;
				}
				bxef();
				return false;
			case 32:
				if (previous == 0)
				{
					previous = bxef();
					continue;
				}
				if (allowEOF)
				{
					return true;
				}
				bxfk(ResourceStrings.GetString(-1864729435), bxee(), previous == 32 ? ResourceStrings.GetString(-1864729541) : ResourceStrings.GetString(-1865241361), 49);
				continue;
			}
			if (allowEOF)
			{
				return true;
			}
			string expected;
			switch (previous)
			{
			case 32:
				expected = ResourceStrings.GetString(-1864729541);
				break;
			case 0:
				expected = ResourceStrings.GetString(-1864731851);
				break;
			default:
				expected = ResourceStrings.GetString(-1865241361);
				break;
			}
			bxfk(ResourceStrings.GetString(-1864729435), bxee(), expected, 49);
		}
	}

	/// <summary>
	/// Both '&lt;' characters are consumed here, so bxfi starts inside the dictionary body.
	/// </summary>
	internal PdfDictionary ReadTrailer()
	{
		if (GetReaderOptions().allowReuse)
		{
			bxel();
		}
		bxem(ResourceStrings.GetString(-1864731845), 50);
		bxel();
		bxeg('<', ResourceStrings.GetString(-1864731859), 50);
		bxeg('<', ResourceStrings.GetString(-1864731859), 50);
		return bxfi();
	}

	/// <summary>
	/// Static: searches the given stream with a 24-byte window, scanning at most 1024 bytes with a
	/// 1024-byte buffer, and reports only whether it matched and where.
	/// </summary>
	internal static bool TryFindStartXref(Stream stream, bool looseSyntax, out long offset)
	{
		Regex regex = (looseSyntax ? looseHeaderPattern : headerPattern);
		return StreamExtensions3.FindMatch(stream, regex, 24, 1024L, 1024, out offset).Success;
	}

	/// <summary>
	/// Searches the first 1024 bytes for the header pattern and throws when nothing matches. The
	/// match text without its first character is kept, and the first character of two named groups
	/// becomes a digit, so '1' and '7' give 1 and 7. The rest of the line is kept only when
	/// RangeInfo accepts it, and the length hint then runs from the match to after that line,
	/// otherwise to where the line began.
	/// </summary>
	internal RangeInfo ReadXrefStreamHeaderWith(Regex regex)
	{
		long offset;
		Match match = FindMatchFromPosition(regex, 0L, SeekOrigin.Begin, 24, 1024L, 1024, out offset);
		if (!match.Success)
		{
			throw new DuplicateException(ResourceStrings.GetString(-1864731723), 47);
		}
		RangeInfo rangeInfo = new RangeInfo();
		rangeInfo.SetText(match.Value.Substring(1));
		rangeInfo.SetPrimaryValue(match.Groups[ResourceStrings.GetString(-1864731692)].Value[0] - 48);
		rangeInfo.SetSecondaryValue(match.Groups[ResourceStrings.GetString(-1864731688)].Value[0] - 48);
		bxed(offset + match.Length);
		bxek();
		string text;
		long position = bxdz();
		text = __n118724340e8a1c95ef4ee0a7();
		if (RangeInfo.IsValidFallbackText(text))
		{
			rangeInfo.SetFallbackText(text);
			rangeInfo.SetLengthHint(bxdz() - offset);
		}
		else
		{
			rangeInfo.SetFallbackText(string.Empty);
			rangeInfo.SetLengthHint(position - offset);
		}
		rangeInfo.Seal(offset);
		return rangeInfo;
	}

	internal RangeInfo ReadXrefStreamHeader()
	{
		return ReadXrefStreamHeaderWith(GetReaderOptions().allowReuse ? looseHeaderPattern : headerPattern);
	}

	/// <summary>
	/// Returns null without consuming anything past whitespace unless the next byte is 's'. With
	/// allowReuse, spaces and line breaks around the number are skipped; otherwise exactly one
	/// break is consumed.
	/// </summary>
	internal long? ReadOptionalOffset(bool suppressErrors)
	{
		bxel();
		if (bxee() != 115)
		{
			return null;
		}
		try
		{
			bxem(ResourceStrings.GetString(-1864731700), 50);
			if (GetReaderOptions().allowReuse)
			{
				bool skipping;
				do
				{
					switch (bxee())
					{
					case 10:
					case 13:
						skipping = true;
						bxek();
						break;
					case 32:
						skipping = true;
						bxej();
						break;
					default:
						skipping = false;
						break;
					}
				}
				while (skipping);
			}
			else
			{
				bxek();
			}
			long offset = bxex(GetReaderOptions().allowReuse ? ResourceStrings.GetString(-1864731851) : ResourceStrings.GetString(-1865297230), ResourceStrings.GetString(-1864722906), 50);
			if (GetReaderOptions().allowReuse)
			{
				bxej();
			}
			bxek();
			if (GetReaderOptions().allowReuse)
			{
				while (bxee() == 13 || bxee() == 10)
				{
					bxek();
				}
			}
			__n118724340e8a1c95ef4ee0a7();
			return offset;
		}
		catch
		{
			if (!GetReaderOptions().allowReuse || !suppressErrors)
			{
				throw;
			}
			return null;
		}
	}

	/// <summary>
	/// Scans backward from the end of the stream with the RightToLeft pattern, at most 1057 bytes
	/// in strict mode and the whole stream with allowReuse. The named group is parsed with
	/// NumberStyles.None, so only plain digits are accepted; -1 means no match.
	/// </summary>
	internal long FindStartXrefOffset()
	{
		long offset;
		Match match = FindMatchFromPosition(GetReaderOptions().allowReuse ? looseOffsetPattern : offsetPattern, 0L, SeekOrigin.End, 40, GetReaderOptions().allowReuse ? long.MaxValue : 1057L, 1057, out offset);
		if (!match.Success)
		{
			return -1L;
		}
		return long.Parse(match.Groups[ResourceStrings.GetString(-1865284908)].Value, NumberStyles.None, NumberFormatInfo.InvariantInfo);
	}

	/// <summary>
	/// Throwing variant of FindStartXrefOffset for callers that cannot continue without the offset.
	/// </summary>
	internal long GetStartXrefOffset()
	{
		long offset = FindStartXrefOffset();
		if (offset < 0)
		{
			throw new DuplicateException(ResourceStrings.GetString(-1864732100), 50);
		}
		return offset;
	}

	/// <summary>
	/// Runs inside a position scope opened on the current position, then seeks the underlying
	/// stream to the requested origin and offset before matching.
	/// </summary>
	private Match FindMatchFromPosition(Regex regex, long seekOffset, SeekOrigin seekOrigin, int windowSize, long maxLength, int bufferSize, out long matchOffset)
	{
		using (BeginPosition(bxdz()))
		{
			Stream stream = bxdx();
			stream.Seek(-1L, SeekOrigin.Current);
			stream.Seek(seekOffset, seekOrigin);
			return StreamExtensions3.FindMatch(stream, regex, windowSize, maxLength, bufferSize, out matchOffset);
		}
	}

	internal sealed partial class PendingFilterScope : IDisposable
	{
		/// <summary>
		/// Belongs to PendingFilterScope, which remembers dictionaries whose filter ran in raw mode
		/// and, on Dispose, applies the filter again at the remembered offset for each one never
		/// marked done.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly CrossReferenceParser parser;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly Utf8Sequence[] filters;

		public PendingFilterScope(CrossReferenceParser parser, Utf8Sequence[] filters)
		{
			afmb = new Dictionary<PdfDictionary, PendingFilterEntry>();
			this.parser = parser;
			this.filters = filters;
		}

		/// <summary>
		/// Linear search by Equals; the filter list is expected to be short.
		/// </summary>
		internal bool MatchesFilter(Utf8Sequence filter)
		{
			for (int i = 0; i < filters.Length; i++)
			{
				if (filter.Equals(filters[i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A second record for the same dictionary replaces the first, so only the latest filter
		/// and offset are kept.
		/// </summary>
		internal void RecordPending(PdfDictionary dictionary, Utf8Sequence filter, long offset)
		{
			afmb[dictionary] = new PendingFilterEntry(filter, offset);
		}

		/// <summary>
		/// Only marks the entry when the filter also matches the one recorded; a null dictionary or
		/// unknown entry is ignored.
		/// </summary>
		public void MarkPendingDone(PdfDictionary dictionary, Utf8Sequence filter)
		{
			PendingFilterEntry entry;
			if (dictionary != null && afmb.TryGetValue(dictionary, out entry) && entry.Filter.Equals(filter))
			{
				entry.IsDone = true;
			}
		}

		/// <summary>
		/// The parser's field is cleared first, so the ApplyFilter calls below take the plain path
		/// and do not record again. For each unfinished entry the parser is put back at the saved
		/// offset, under the dictionary's parent key and object scope, and the result is stored in
		/// the dictionary under its identifier.
		/// </summary>
		public void Dispose()
		{
			parser.pendingFilterScope = null;
			foreach (KeyValuePair<PdfDictionary, PendingFilterEntry> pair in afmb)
			{
				PendingFilterEntry entry = pair.Value;
				if (!entry.IsDone)
				{
					PdfDictionary dictionary = pair.Key;
					IndirectObject reference = dictionary.cpti();
					using (dictionary.cptl())
					{
						using (parser.BeginPosition(entry.Offset))
						{
							using (parser.BeginKeyScope(reference.GetParentDataOrEmpty()))
							{
								using (parser.BeginScope(reference))
								{
									ObjectReference result = parser.ApplyFilter(dictionary, entry.Filter);
									dictionary[result.GetIdentifier()] = result.GetOwner();
								}
							}
						}
					}
				}
			}
		}

		internal sealed class PendingFilterEntry
		{
			public readonly Utf8Sequence Filter;

			public readonly long Offset;

			public bool IsDone;

			public PendingFilterEntry(Utf8Sequence filter, long offset)
			{
				Filter = filter;
				Offset = offset;
			}
		}
	}

	/// <summary>
	/// Saves currentKey when created and puts it back on Dispose; a default-constructed instance
	/// has no parser, so it must come from BeginKeyScope.
	/// </summary>
	internal readonly struct KeyScope : IDisposable
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly CrossReferenceParser parser;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly ContentToken previousKey;

		public KeyScope(CrossReferenceParser parser)
		{
			this.parser = parser;
			previousKey = parser.currentKey;
		}

		public void Dispose()
		{
			parser.currentKey = previousKey;
		}
	}

	/// <summary>
	/// Same save-and-restore pattern as KeyScope, for the raw flag.
	/// </summary>
	internal readonly struct RawScope : IDisposable
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly CrossReferenceParser parser;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly bool previousRaw;

		public RawScope(CrossReferenceParser parser)
		{
			this.parser = parser;
			previousRaw = parser.isRaw;
		}

		public void Dispose()
		{
			parser.isRaw = previousRaw;
		}
	}
}
/// <summary>
/// Base for content-transfer encoders; subclasses implement Encode and Decode and the overloads
/// here add a wrapper around the output for the duration of the call.
/// </summary>
internal abstract class ContentEncoder
{
	public abstract ContentTransferEncoding GetEncoding();

	public abstract void Encode(DisposableResource output, Stream input);

	public abstract int Decode(DisposableResource output, Stream input);

	protected ContentEncoder()
	{
	}

	/// <summary>
	/// The counting wrapper is built over output and disposed after Encode, while Encode itself is
	/// still given output.
	/// </summary>
	public void Encode(DisposableResource output, Stream input, int numberOfRedirectedBytes)
	{
		using (new CountedEnumerator(output, true, numberOfRedirectedBytes))
		{
			Encode(output, input);
		}
	}

	/// <summary>
	/// Here the delimiter reader itself is passed to Encode as the output.
	/// </summary>
	public void Encode(DisposableResource output, Stream input, string delimiter)
	{
		using (DelimiterMatchReader reader = new DelimiterMatchReader(output, true, delimiter, false))
		{
			Encode(reader, input);
		}
	}

	public int Decode(DisposableResource output, Stream input, int numberOfRedirectedBytes)
	{
		using (new CountedEnumerator(output, true, numberOfRedirectedBytes))
		{
			return Decode(output, input);
		}
	}

	/// <summary>
	/// Upper-cases the value with the invariant culture before comparing, so matching ignores case;
	/// any unmatched value, including an empty string, gives Unknown.
	/// </summary>
	public static ContentTransferEncoding ParseEncoding(string value)
	{
		string text = value.ToUpperInvariant();
		if (text == ResourceStrings.GetString(-1865058529))
		{
			return ContentTransferEncoding.Base64;
		}
		if (text == ResourceStrings.GetString(-1865058558))
		{
			return ContentTransferEncoding.QuotedPrintable;
		}
		if (text == ResourceStrings.GetString(-1865058437))
		{
			return ContentTransferEncoding.SevenBit;
		}
		if (text == ResourceStrings.GetString(-1865058464))
		{
			return ContentTransferEncoding.EightBit;
		}
		if (text == ResourceStrings.GetString(-1865058475))
		{
			return ContentTransferEncoding.Binary;
		}
		return ContentTransferEncoding.Unknown;
	}

	/// <summary>
	/// Unknown, or any value outside the five listed encodings, throws NotSupportedException.
	/// </summary>
	public static string EncodingName(ContentTransferEncoding encoding)
	{
		switch (encoding)
		{
		case ContentTransferEncoding.Base64:
			return ResourceStrings.GetString(-1865294751);
		case ContentTransferEncoding.QuotedPrintable:
			return ResourceStrings.GetString(-1865058472);
		case ContentTransferEncoding.SevenBit:
			return ResourceStrings.GetString(-1865058383);
		case ContentTransferEncoding.EightBit:
			return ResourceStrings.GetString(-1865058394);
		case ContentTransferEncoding.Binary:
			return ResourceStrings.GetString(-1865060315);
		default:
			throw new NotSupportedException();
		}
	}

	public static ContentEncoder Create(string contentTransferEncoding)
	{
		return Create(ParseEncoding(contentTransferEncoding));
	}

	/// <summary>
	/// Unknown and Binary both fall through to BinaryEncoding, so Create(string) never fails on an
	/// unrecognised name.
	/// </summary>
	public static ContentEncoder Create(ContentTransferEncoding contentTransferEncoding)
	{
		switch (contentTransferEncoding)
		{
		case ContentTransferEncoding.Base64:
			return new Base64Encoder();
		case ContentTransferEncoding.QuotedPrintable:
			return new QuotedPrintableEncoder();
		case ContentTransferEncoding.SevenBit:
			return new SevenBitEncoder(false);
		case ContentTransferEncoding.EightBit:
			return new NullTerminatedCodec();
		default:
			return new BinaryEncoding();
		}
	}
}
/// <summary>
/// Wraps a DataSource2 and reads or writes a few optional inheritable keys on it. When the source
/// is not a dictionary, GetDictionary reads and writes DefaultDictionary's source instead.
/// </summary>
internal sealed class DictionaryWrapper : PdfContentFilter
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly DataSource2 sourceDict;

	/// <summary>
	/// The back-link stored in cyty is what lets Wrap return this same wrapper for the source
	/// later; the owner constructor below does not set it.
	/// </summary>
	private DictionaryWrapper(DataSource2 source)
	{
		sourceDict = source;
		sourceDict.cyty = this;
	}

	internal DictionaryWrapper(PdfBaseObject owner)
	{
		sourceDict = owner.GetPdfObject();
	}

	/// <summary>
	/// Static initializers run in textual order, so the key descriptor fields declared below are
	/// still null while this instance is built by CreateDefault.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly DictionaryWrapper DefaultDictionary = CreateDefault(true);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor numberKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864699162), PdfObjectType2.Number, 568, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor firstValueKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864699157), PdfObjectType2.String, 619, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor firstTextKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864699184), PdfObjectType2.String, 622, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor secondTextKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864699194), PdfObjectType2.String, 623, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor thirdTextKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865223686), PdfObjectType2.String, 624, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor flagKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864699595), PdfObjectType2.Name, 586, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly Utf8Sequence flagValue = Utf8Sequence.Intern(ResourceStrings.GetString(-1864699612));

	internal override DataSource2 Source => sourceDict;

	[System.Runtime.CompilerServices.SpecialName]
	internal override PdfDictionary GetPdfObject()
	{
		return GetDictionary();
	}

	private PdfDictionary GetDictionary()
	{
		return (PdfDictionary)(sourceDict.GetObjectType() == PdfObjectType.Dictionary ? sourceDict : DefaultDictionary.sourceDict);
	}

	internal static DictionaryWrapper CreateDefault(bool registerProcSetsResource)
	{
		DictionaryWrapper wrapper = new DictionaryWrapper((DataSource2)PdfDictionary.Create());
		wrapper.__n261a26a857acbe9fc60148c4();
		if (registerProcSetsResource)
		{
			wrapper.__nae5d38f95c9c9bfb84367037();
		}
		return wrapper;
	}

	/// <summary>
	/// Reuses an existing wrapper when the source already links to one or to an owner object, or
	/// when an owner can be found for a dictionary; only otherwise is a new wrapper created, which
	/// links itself to the source.
	/// </summary>
	internal static DictionaryWrapper Wrap(DataSource2 source)
	{
		ConvertedValue converted = source.cyty;
		if (converted is DictionaryWrapper wrapper)
		{
			return wrapper;
		}
		if (converted is PdfBaseObject owner)
		{
			return owner.ccif();
		}
		if (source is PdfDictionary dictionary && PdfBaseObject.ccie(dictionary, out PdfBaseObject found))
		{
			return found.ccif();
		}
		return new DictionaryWrapper(source);
	}

	public static DictionaryWrapper Of(PdfDictionary value)
	{
		ArgumentValidator.NotNull(value, ResourceStrings.GetString(-1864699627));
		return Wrap(value);
	}

	/// <summary>
	/// True only when the source links back to this wrapper, is a dictionary and bnmi returns
	/// false; Compact uses it to keep the wrapper as it is.
	/// </summary>
	internal bool IsTrivialDictionary()
	{
		return (object)sourceDict.cyty == this && sourceDict.GetObjectType() == PdfObjectType.Dictionary && !sourceDict.bnmi();
	}

	internal PdfBaseObject GetParent()
	{
		return sourceDict.cyty as PdfBaseObject;
	}

	/// <summary>
	/// A non-dictionary source is never reported empty, even though reads then fall back to the
	/// default dictionary.
	/// </summary>
	internal bool IsEmpty()
	{
		return sourceDict.GetObjectType() == PdfObjectType.Dictionary && sourceDict.Count == 0;
	}

	internal void SetNumber(int? value)
	{
		GetDictionary().SetInheritableValue(numberKey, CachedNumber.FromNullableInt32(value));
	}

	internal CaseInsensitiveName? GetFirstValue()
	{
		ByteSequence sequence = (ByteSequence)GetDictionary().GetInheritableValue(firstValueKey);
		if (sequence == null)
		{
			return null;
		}
		return new CaseInsensitiveName(sequence);
	}

	internal void SetFirstValue(CaseInsensitiveName? value)
	{
		GetDictionary().SetInheritableValue(firstValueKey, value.HasValue ? value.GetValueOrDefault().GetValue() : null);
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal string FirstText
	{
		get
		{
			return ((ByteSequence)GetDictionary().GetInheritableValue(firstTextKey))?.ToString();
		}
		set
		{
			GetDictionary().SetInheritableValue(firstTextKey, ByteSequence.FromNullable(value));
		}
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal string SecondText
	{
		get
		{
			return ((ByteSequence)GetDictionary().GetInheritableValue(secondTextKey))?.ToString();
		}
		set
		{
			GetDictionary().SetInheritableValue(secondTextKey, ByteSequence.FromNullable(value));
		}
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal string ThirdText
	{
		get
		{
			return ((ByteSequence)GetDictionary().GetInheritableValue(thirdTextKey))?.ToString();
		}
		set
		{
			GetDictionary().SetInheritableValue(thirdTextKey, ByteSequence.FromNullable(value));
		}
	}

	/// <summary>
	/// True only when the stored value equals the interned flag name; SetFlag(false) passes null
	/// rather than another name.
	/// </summary>
	internal bool GetFlag()
	{
		return ((object)flagValue).Equals(GetDictionary().GetInheritableValue(flagKey));
	}

	internal void SetFlag(bool value)
	{
		GetDictionary().SetInheritableValue(flagKey, value ? flagValue : null);
	}

	private protected sealed override PdfContentFilter Normalize(PdfDocument2 document)
	{
		return Compact(document);
	}

	/// <summary>
	/// An empty source returns null, a read-only one returns this unchanged. Otherwise, if bzln
	/// finds an owner in the document for the dictionary, the wrapper for that owner's dictionary
	/// is returned instead of this one.
	/// </summary>
	internal DictionaryWrapper Compact(PdfDocument2 document)
	{
		if (sourceDict.Count == 0)
		{
			return null;
		}
		if (sourceDict.IsReadOnly)
		{
			return this;
		}
		if (!sourceDict.cptg() && IsTrivialDictionary())
		{
			__nae5d38f95c9c9bfb84367037();
			return this;
		}
		if (PdfContentFilter.bzln(sourceDict, document, true, out ContainerObject owner))
		{
			return Wrap((PdfDictionary)owner);
		}
		return this;
	}

	/// <summary>
	/// The copy from cpuh gets its own wrapper through the private constructor, which links the
	/// copy back to it.
	/// </summary>
	internal DictionaryWrapper Clone()
	{
		return new DictionaryWrapper((DataSource2)sourceDict.cpuh(true));
	}
}
