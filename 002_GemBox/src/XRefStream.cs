internal sealed partial class XRefStream : PdfBasicNode, IPdfObjectSource
{
	/// <summary>
	/// Set only when this stream owns its table; the table-only constructor leaves it null, so
	/// IsDirectValue is false and GetReference falls back to DocumentContext.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly IndirectObjectTable ownTable;

	/// <summary>
	/// Filled by LoadEntries or SetTable; TryGetEntry and SaveEntries dereference it, so one of
	/// those must run first.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ObjectRangeList ranges;

	/// <summary>
	/// Holds the packed entry bytes; TryGetEntry decodes from it lazily and drops it once every
	/// entry has been read, and SaveEntries drops it after writing.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private EntryWriter entryWriter;

	/// <summary>
	/// Both counters stay -1 until LoadEntries assigns them (SetTable also assigns entryCount).
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int entryCount = -1;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int entryWidth = -1;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor SizeEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898285010), PdfObjectType2.Number, 58, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Indirect, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor IndexEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898165793), PdfObjectType2.Array, 58, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Direct, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor LengthEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898121617), PdfObjectType2.Number, 58, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Direct, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor WidthsEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417297), PdfObjectType2.Array, 58, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Indirect, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly ArrayElementInfo IndexElement = new ArrayElementInfo(PdfObjectType2.Number, 58, PdfRequirement.Indirect, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly ArrayElementInfo WidthElement = new ArrayElementInfo(PdfObjectType2.Number, 58, PdfRequirement.Indirect, null);

	/// <summary>
	/// Built from every descriptor that GetEntryDescriptors yields; Release resets the dictionary's
	/// entries against this set.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly System.Collections.Generic.ICollection<GemBox.Pdf.Objects.PdfName> KnownEntryNames = new System.Collections.Generic.HashSet<GemBox.Pdf.Objects.PdfName>(System.Linq.Enumerable.Select(GetEntryDescriptors(), descriptor => descriptor.GetPdfName()));

	internal override GemBox.Pdf.Objects.PdfBasicCollection Source => aypv;

	internal override GemBox.Pdf.Objects.PdfDictionary GetDictionary()
	{
		return aypv;
	}

	private protected override bool IsDirectValue()
	{
		return ownTable != null;
	}

	internal override IndirectObjectTable GetReference()
	{
		return ownTable ?? base.DocumentContext;
	}

	internal ObjectRangeList XRefTable()
	{
		return ranges;
	}

	/// <summary>
	/// Wraps an existing dictionary; when a table is given, this stream becomes that table's
	/// trailer and is treated as its owner.
	/// </summary>
	internal XRefStream(GemBox.Pdf.Objects.PdfDictionary dictionary, IndirectObjectTable table)
	{
		aypv = dictionary;
		// The dictionary's State points back to this wrapper.
		aypv.State = this;
		ownTable = table;
		if (ownTable != null)
		{
			ownTable.SetTrailer(aypv);
		}
	}

	/// <summary>
	/// Creates a new stream with its own table built from the section, and registers the stream
	/// both as that table's trailer and as one of its objects.
	/// </summary>
	internal XRefStream(XrefSection section)
	{
		aypv = GemBox.Pdf.Objects.PdfStream.Create().Dictionary;
		aypv.State = this;
		ownTable = new IndirectObjectTable(section);
		ownTable.SetTrailer(aypv);
		ownTable.AddObject(aypv.AsStream());
	}

	/// <summary>
	/// Adds a new stream to an existing table without owning it, so no trailer is set here.
	/// </summary>
	internal XRefStream(IndirectObjectTable table)
	{
		aypv = GemBox.Pdf.Objects.PdfStream.Create().Dictionary;
		aypv.State = this;
		table.AddObject(aypv.AsStream());
	}

	internal override PdfObjectType GetState2()
	{
		return GemBox.Pdf.Objects.PdfObjectExtensions.GetFlagValue(this, true, PdfObjectType.XRef);
	}

	internal override void __n28bd4dca05f872c2869eefa6(PdfObjectType value)
	{
		GemBox.Pdf.Objects.PdfObjectExtensions.SetFlagValue(this, value, true, PdfObjectType.XRef);
	}

	internal void SetEntryCount(int count)
	{
		if (count < 0)
		{
			throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898121604), count, ResourceStrings.ResolveString(1898171492));
		}
		aypv.SetEntry(SizeEntry, GemBox.Pdf.Objects.PdfInteger.Create(count));
	}

	public GemBox.Pdf.Objects.PdfArray GetIndexArray()
	{
		return ValidateIndexArray((GemBox.Pdf.Objects.PdfArray)aypv.GetEntry(IndexEntry), aypv);
	}

	internal void SetIndexArray(GemBox.Pdf.Objects.PdfArray array)
	{
		aypv.SetEntry(IndexEntry, ValidateIndexArray(array, aypv));
	}

	internal void SetLength(long? length)
	{
		// A null length passes this check, because a lifted comparison with null is false, and
		// null is then stored for the entry.
		if (length < 0L)
		{
			throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898121663), length, ResourceStrings.ResolveString(1898171492));
		}
		aypv.SetEntry(LengthEntry, length.HasValue ? GemBox.Pdf.Objects.PdfInteger.bosi(length.Value) : null);
	}

	public GemBox.Pdf.Objects.PdfArray GetWidths()
	{
		return ValidateWidths((GemBox.Pdf.Objects.PdfArray)aypv.GetEntry(WidthsEntry), aypv);
	}

	internal void SetWidths(GemBox.Pdf.Objects.PdfArray array)
	{
		aypv.SetEntry(WidthsEntry, ValidateWidths(array, aypv));
	}

	private static System.Collections.Generic.IEnumerable<PdfEntryDescriptor> GetEntryDescriptors()
	{
		yield return GemBox.Pdf.Objects.PdfDictionary.TypeRule;
		yield return SizeEntry;
		yield return IndexEntry;
		yield return LengthEntry;
		yield return WidthsEntry;
		yield return PageTreeNode.ParentKey;
		yield return PageTreeNode.BoxArrayKey;
		foreach (PdfEntryDescriptor descriptor in GemBox.Pdf.Objects.PdfStream.boui())
		{
			yield return descriptor;
		}
	}

	internal GemBox.Pdf.Objects.PdfDictionary GetExtraDictionary()
	{
		return (GemBox.Pdf.Objects.PdfDictionary)aypv.GetEntry(PageTreeNode.ResourcesKey);
	}

	internal GemBox.Pdf.Objects.PdfDictionary GetFilterDictionary()
	{
		return PageTreeNode.GetParent(aypv);
	}

	internal GemBox.Pdf.Objects.PdfDictionary GetSubDictionary()
	{
		return (GemBox.Pdf.Objects.PdfDictionary)aypv.GetEntry(PageTreeNode.ChildNodesKey);
	}

	internal GemBox.Pdf.Objects.PdfArray GetDictionaryArray()
	{
		return PageTreeNode.GetBox(this, aypv);
	}

	/// <summary>
	/// Turns the widths and index arrays into object ranges and reads the whole decoded stream into
	/// one buffer; the entries themselves are decoded later by TryGetEntry. For example, widths [1,
	/// 3, 2] give 6-byte entries, and Index [0 5 10 3] gives ranges (0, 5, offset 0) and (10, 3,
	/// offset 30), 8 entries in all, so a 48-byte buffer.
	/// </summary>
	internal void LoadEntries(bool flag)
	{
		int[] widths = System.Linq.Enumerable.ToArray(new IntegerArray(GetWidths(), WidthElement));
		// EntryWriter reads widths[0] to widths[2], so fewer than three widths is rejected, and a
		// negative width would misplace every later field.
		if (widths.Length < 3)
		{
			throw new System.IO.InvalidDataException();
		}
		foreach (int width in widths)
		{
			if (width < 0)
			{
				throw new System.IO.InvalidDataException();
			}
		}
		entryWidth = System.Linq.Enumerable.Sum(widths);
		entryCount = __ne50c5428b8499488721baab8();
		int total = 0;
		GemBox.Pdf.Objects.PdfArray indexArray = GetIndexArray();
		System.Collections.Generic.List<ObjectRange> rangeList = new System.Collections.Generic.List<ObjectRange>();
		if (indexArray != null)
		{
			IntegerArray index = new IntegerArray(indexArray, IndexElement);
			// Index holds first/count pairs, so an odd length cannot be split into pairs.
			if (index.Count % 2 != 0)
			{
				throw new System.IO.InvalidDataException();
			}
			long offset = 0L;
			for (int i = 0; i < index.Count; i += 2)
			{
				int first = index[i];
				int count = index[i + 1];
				if (first < 0 || count < 0)
				{
					throw new System.IO.InvalidDataException();
				}
				// checked turns an overflowing total into an OverflowException instead of a
				// wrapped negative count.
				total = checked(total + count);
				rangeList.Add(new ObjectRange(first, count, offset));
				// Each range's data starts right after the previous range's entries in the buffer.
				offset += (long)entryWidth * count;
			}
		}
		else
		{
			// Without Index, one range from object 0 spans entryCount entries, and that count must
			// not be negative.
			if (entryCount < 0)
			{
				throw new System.IO.InvalidDataException();
			}
			total = entryCount;
			rangeList.Add(new ObjectRange(0, entryCount, 0L));
		}
		// EntryWriter sizes its buffer as an int product, so a byte total beyond int.MaxValue is
		// rejected before allocation.
		if ((long)entryWidth * total > int.MaxValue)
		{
			throw new System.IO.InvalidDataException();
		}
		ranges = new ObjectRangeList(rangeList, flag, entryWidth);
		entryWriter = new EntryWriter(widths, entryWidth, total);
		using System.IO.Stream stream = aypv.AsStream().Open(GemBox.Pdf.Objects.PdfStreamDataMode.Read, GemBox.Pdf.Objects.PdfStreamDataState.Decoded, GemBox.Pdf.Objects.PdfStreamDataOptions.Default);
		entryWriter.ReadFrom(stream);
	}

	/// <summary>
	/// Rebuilds W, Size and, when needed, Index from ranges, packs every entry into a buffer and
	/// writes it as Flate-compressed stream data; entryCount must already have been set through
	/// SetTable.
	/// </summary>
	internal void SaveEntries()
	{
		__n28bd4dca05f872c2869eefa6(PdfObjectType.XRef);
		// Three field widths come from the ranges; their sum is the byte size of one entry.
		int[] widths = ranges.ComputeStatistics();
		entryWidth = System.Linq.Enumerable.Sum(widths);
		IntegerArray widthArray = new IntegerArray(GemBox.Pdf.Objects.PdfArray.Create(3), WidthElement);
		widthArray.Add(widths[0]);
		widthArray.Add(widths[1]);
		widthArray.Add(widths[2]);
		SetWidths(widthArray.GetArray());
		SetEntryCount(entryCount);
		int total = 0;
		// Index is written only for several ranges or for one range not starting at object 0; a
		// single range from 0 is what a reader assumes when Index is absent.
		if (ranges.Count > 1 || ranges[0].FirstObjectNumber != 0)
		{
			IntegerArray indexArray = new IntegerArray(GemBox.Pdf.Objects.PdfArray.Create(ranges.Count * 2), IndexElement);
			long offset = 0L;
			foreach (ObjectRange range in ranges)
			{
				indexArray.Add(range.FirstObjectNumber);
				int count = range.Count;
				total += count;
				indexArray.Add(count);
				// Each range records its byte offset in the packed data, matching the order in
				// which the loop below writes the entries.
				range.agyn(offset);
				offset += entryWidth * count;
			}
			SetIndexArray(indexArray.GetArray());
		}
		else
		{
			total = ranges.GetTotalObjectCount();
		}
		entryWriter = new EntryWriter(widths, entryWidth, total);
		foreach (ObjectRange range in ranges)
		{
			for (int i = 0; i < range.Count; i++)
			{
				entryWriter.WriteEntry(range[i]);
			}
		}
		GemBox.Pdf.Objects.PdfStream pdfStream = aypv.AsStream();
		GemBox.Pdf.Filters.PdfFlateDecodeFilter pdfFlateDecodeFilter = (GemBox.Pdf.Filters.PdfFlateDecodeFilter)pdfStream.Filters.AddFilter(GemBox.Pdf.Filters.PdfFilterType.FlateDecode);
		// Predictor 12 is the PNG Up predictor; with Columns equal to the entry width, each row is
		// one entry, so similar neighbouring entries compress well.
		pdfFlateDecodeFilter.Predictor = 12;
		pdfFlateDecodeFilter.Columns = entryWidth;
		using (System.IO.Stream stream = pdfStream.Open(GemBox.Pdf.Objects.PdfStreamDataMode.Write, GemBox.Pdf.Objects.PdfStreamDataState.Decoded, GemBox.Pdf.Objects.PdfStreamDataOptions.Default))
		{
			entryWriter.WriteTo(stream);
		}
		pdfStream.bovb();
		// The buffer is no longer needed once the stream holds the data.
		entryWriter = null;
	}

	internal void SetTable(ObjectRangeList table, int size)
	{
		ranges = table;
		// A negative size takes the Size value from the total object count of the ranges.
		entryCount = ((size >= 0) ? size : ranges.GetTotalObjectCount());
	}

	/// <summary>
	/// An entry not yet decoded is read from the buffer at the range offset plus index times entry
	/// width, then stored back into the range, so each entry is decoded once. For example, with
	/// 6-byte entries, index 2 in a range at offset 30 reads bytes 42 to 47.
	/// </summary>
	internal bool TryGetEntry(int objectNumber, out PackedCode entry)
	{
		if (ranges.TryFindRange(objectNumber, out var range, out var index))
		{
			entry = range[index];
			if (!entry.HasTag())
			{
				PackedCode obj = (entry = entryWriter.ReadEntry(range.agym() + (long)index * (long)entryWidth));
				range.agyp(index, obj);
				// Once every entry has been decoded the buffer is released, and later lookups use
				// only the cached entries.
				if (entryWriter.IsComplete())
				{
					entryWriter = null;
				}
			}
			return true;
		}
		// An object number outside every range yields false and a default entry.
		entry = default(PackedCode);
		return false;
	}

	internal override void Release()
	{
		// With an own table or a resources entry, the indirect object's children are made shallow
		// and the entries are reset against KnownEntryNames; otherwise the whole indirect object
		// is made deep.
		if (ownTable != null || aypv.ContainsKey(PageTreeNode.ResourcesKey.GetPdfName()))
		{
			aypv.AsStream().GetIndirect().SetChildrenShallow();
			aypv.ResetEntries(KnownEntryNames);
		}
		else
		{
			aypv.AsStream().GetIndirect().MakeDeep();
		}
	}

	public override string ToString()
	{
		return FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898121650), GetState2(), __ne50c5428b8499488721baab8());
	}

	private static GemBox.Pdf.Objects.PdfArray ValidateIndexArray(GemBox.Pdf.Objects.PdfArray array, GemBox.Pdf.Objects.PdfDictionary owner)
	{
		return array;
	}

	private static GemBox.Pdf.Objects.PdfArray ValidateWidths(GemBox.Pdf.Objects.PdfArray array, GemBox.Pdf.Objects.PdfDictionary owner)
	{
		return array;
	}

	GemBox.Pdf.Objects.PdfDictionary IPdfObjectSource.GetResources()
	{
		return GetExtraDictionary();
	}

	GemBox.Pdf.Objects.PdfDictionary IPdfObjectSource.GetParentDictionary()
	{
		return GetFilterDictionary();
	}

	GemBox.Pdf.Objects.PdfDictionary IPdfObjectSource.GetChildNodes()
	{
		return GetSubDictionary();
	}

	GemBox.Pdf.Objects.PdfArray IPdfObjectSource.GetArray()
	{
		return GetDictionaryArray();
	}

	GemBox.Pdf.Objects.PdfDictionary IPdfObjectSource.__n2a5275d552407d10342adf28()
	{
		return aypv;
	}

	IndirectObjectTable IPdfObjectSource.GetReference()
	{
		return ownTable ?? base.DocumentContext;
	}

	void IPdfObjectSource.Release()
	{
		Release();
	}

	private sealed partial class EntryWriter
	{
		/// <summary>
		/// Holds all entries packed back to back; position is the cursor that every read and write
		/// shares, and processedCount counts handled entries for IsComplete.
		/// </summary>
		private readonly byte[] buffer;

		private readonly int[] widths;

		private readonly int entryCount;

		private int processedCount;

		private long position;

		public EntryWriter(int[] widths, int entryWidth, int entryCount)
		{
			this.widths = widths;
			this.entryCount = entryCount;
			// LoadEntries has already checked that this product fits in an int.
			buffer = new byte[entryWidth * this.entryCount];
		}

		public bool IsComplete()
		{
			return processedCount == entryCount;
		}

		public PackedCode ReadEntry(long offset)
		{
			position = offset;
			// The stored type byte is shifted up by one into XrefEntryType: a stored 0 gives value
			// 1 and a stored 2 gives 3, and WriteEntry subtracts one again.
			PackedCode entry = new PackedCode((XrefEntryType)(byte)(ReadTypeByte(widths[0]) + 1), ayri(widths[1]), ReadUInt16(widths[2]));
			processedCount++;
			return entry;
		}

		private byte ReadTypeByte(int width)
		{
			// A zero-width type field is not stored, so 1 is used as the type byte, which gives
			// enum value 2.
			if (width <= 0)
			{
				return 1;
			}
			return buffer[position++];
		}

		private ushort ReadUInt16(int width)
		{
			int value = 0;
			while (width > 0)
			{
				width--;
				// Big-endian: width 2 with bytes 0x01 0x02 yields 0x0102 = 258, and anything above
				// 16 bits is lost in the ushort cast.
				value |= buffer[position++] << width * 8;
			}
			return (ushort)value;
		}

		public void WriteEntry(PackedCode entry)
		{
			WriteTypeByte((byte)((byte)entry.GetKind() - 1), widths[0]);
			WriteNumber(entry.GetValue(), widths[1]);
			WriteUInt16(entry.iph, widths[2]);
			processedCount++;
		}

		private void WriteTypeByte(byte value, int width)
		{
			// With zero width nothing is written, matching the default that ReadTypeByte supplies
			// on read.
			if (width > 0)
			{
				buffer[position++] = value;
			}
		}

		private void WriteNumber(long value, int width)
		{
			while (width > 0)
			{
				width--;
				// Writes the low width bytes, most significant first: 0x1234 with width 3 becomes
				// 00 12 34, and higher bytes are dropped.
				buffer[position++] = (byte)(value >> width * 8);
			}
		}

		private void WriteUInt16(ushort value, int width)
		{
			while (width > 0)
			{
				width--;
				buffer[position++] = (byte)(value >> width * 8);
			}
		}

		public void ReadFrom(System.IO.Stream stream)
		{
			// Fills the entire buffer from the decoded stream; ReadEntry later indexes into it by
			// offset.
			StreamExtensions2.ReadBlock(stream, buffer);
		}

		public void WriteTo(System.IO.Stream stream)
		{
			stream.Write(buffer, 0, buffer.Length);
		}
	}
}
