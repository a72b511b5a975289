/*
 * Manages a classic PDF cross-reference table section, holding the read entries as an
 * ObjectRangeList and the trailer as a DictionaryObject. ReadEntries chooses its source by the
 * next character. A '%' rebuilds the list by scanning indirect objects, and an 'x' reads the table
 * directly. It then loads the trailer and sets the trailer's object number to the total object
 * count. FindEntry resolves an object number lazily, reading each 20-byte table entry on first use
 * and caching it, and ReadHeader writes the table and then the trailer.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal sealed class CrossReferenceTableWriter : XrefSection {
	private ObjectRangeList readableTable;
	private DictionaryObject writableTable;
	private readonly bool copyTrailerDictionary;

	internal CrossReferenceTableWriter(DocumentContext document, PdfWriteMode mode, bool copyTrailer)
		: base(document, mode) {
		// Outside writing mode the trailer dictionary stays null until ReadEntries fills it, and
		// copyTrailerDictionary stays false.
		if (mode == PdfWriteMode.Writing) {
			writableTable = new DictionaryObject(this);
			copyTrailerDictionary = copyTrailer;
		}
	}

	[SpecialName]
	public override PdfCrossReferenceType CrossReferenceType() {
		return PdfCrossReferenceType.Table;
	}

	[SpecialName]
	public override ObjectRangeList GetTrailer() {
		return readableTable;
	}

	protected override IPdfObjectSource EntriesCore => GetTable();

	public DictionaryObject GetTable() {
		return writableTable;
	}

	[SpecialName]
	internal override ICollection<PdfName> GetKeys() {
		// Traditional CRT sections only hold offsets.
		return System.Array.Empty<PdfName>();
	}

	[SpecialName]
	internal override XrefSection GetNewestSection() {
		return null;
	}

	[SpecialName]
	protected override PdfDictionary GetTrailerDictionary() {
		return null;
	}

	protected override XrefSection __n78e08201dace0e59a6be17f6() {
		throw new System.NotSupportedException();
	}

	protected override void ReadEntries() {
		var trace = new IndirectObjectTable(this);

		switch ((char)this.GetDocument().GetContext().ahoh()) {
			case '%':
				// If the file's cross-reference table is missing, rebuild it.
				readableTable = RebuildTable(this, trace);
				break;
			case 'x':
				readableTable = this.GetDocument().GetContext().ReadXrefTable();
				break;
			default:
				// Any other leading character is rejected.
				throw new System.NotSupportedException();
		}

		using (this.GetDocument().GetContext().CreateObjectReader(trace)) {
			writableTable = new(this.GetDocument().GetContext().ReadTrailer(), trace);
		}

		// Runs after either branch above has assigned readableTable.
		writableTable.SetObjectNumber(readableTable.GetTotalObjectCount());
	}

	// Builds a cross-reference table by reading all indirect objects of the file.
	private static ObjectRangeList RebuildTable(
		XrefSection section,
		IndirectObjectTable trace
	) {
		section.GetDocument().Initialize(null, null);

		PdfDocumentParser current;
		List<XrefEntry> entries = new();
		{
			current = section.GetDocument().GetContext();
			using var _ = current.CreateObjectReader(trace);
			// Each pass records one object's offset and identifier. The loop ends at the first
			// position whose character is 't'.
			while (true) {
				current.ahoo();
				if ((char)current.ahoh() == 't')
					break;

				long offset = current.ahoc();
				var id = current.ReadObjectIdentifier();

				var indirectObject = trace[id];
				entries.Add(trace.OpenAt(indirectObject, offset));

				current.WriteObjectAtOffsetAdjusted(offset, indirectObject, true);
			}
		}

		var result = new ObjectRangeList(entries);

		return result;
	}

	protected override long ReadHeader(PdfWriter writer) {
		// With copyTrailerDictionary set, the table is written from readableTable. Otherwise the
		// offset comes from bicx on the document info.
		long result = copyTrailerDictionary ? writer.WriteCrossReferenceTable(readableTable) : this.GetDocument().GetInfo().bicx();

		writableTable.Release();

		// Write table's trailer dictionary.
		writer.WriteTrailer(writableTable.GetBaseDictionary());

		return result;
	}

	internal void SetObjectStream(ObjectRangeList entries) {
		readableTable = entries;
		// Keeps the section's entry count in step with the new list.
		SetEntryCount(entries.GetTotalObjectCount());
	}

	protected override XrefEntry2 FindEntry(int objectNumber) {
		if (readableTable.TryFindRange(objectNumber, out var entriesSource, out var entriesIndex)) {
			var entry = entriesSource[entriesIndex];
			if (!entry.HasTag()) {
				// An entry without a tag is read from the file at the range's base offset plus 20
				// bytes per index (index 3 reads at base + 60). It is stored back so later lookups
				// skip the read.
				entriesSource.agyp(entriesIndex, entry = this.GetDocument().GetContext().ReadXrefEntryAt(entriesSource.agym() + entriesIndex * 20));
			}

			return new(this, objectNumber, entry);
		}

		// Null when the object number falls in no range.
		return null;
	}

	internal override PdfWriterCore Load(PdfDocument document, DocumentContext context) {
		throw new System.NotSupportedException();
	}
}
